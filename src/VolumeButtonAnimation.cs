/*
 * Swaps the positions of two randomly chosen children among LineI, LineII and LineIII every 0.35
 * to 0.55 seconds, with a new random wait each round, as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VolumeButtonAnimation : MonoBehaviour {

    private Transform line1;
    private Transform line2;
    private Transform line3;

    private Transform tmp1;
    private Transform tmp2;
    private Vector3 tmpPosition;

    List<Transform> lines;

    void Awake()
    {
        line1 = transform.Find("LineI");
        line2 = transform.Find("LineII");
        line3 = transform.Find("LineIII");

        lines = new List<Transform>(); 
        lines.Add(line1);
        lines.Add(line2);
        lines.Add(line3);
    }

    void Start()
    {
        StartCoroutine(Animation());
    }

    private IEnumerator Animation()
    {
        yield return new WaitForSeconds(Random.Range(0.45f - 0.1f, 0.45f + 0.1f));

        tmp1 = GetOneFromThree(lines);
        tmpPosition = tmp1.transform.position;
        // Removing the first pick leaves two lines, so the second pick always differs from it;
        // adding it back restores three entries in a new order.
        lines.Remove(tmp1);

        tmp2 = GetOneFromTwo(lines);
        tmp1.transform.position = tmp2.transform.position;
        tmp2.transform.position = tmpPosition;
        lines.Add(tmp1);

        StartCoroutine(Animation());
    }

    //zabrac linie z listy
    private Transform GetOneFromThree(List<Transform> lines)
    {
        // Integer Random.Range excludes its upper bound, so this yields 0, 1 or 2.
        int randomNumb = Random.Range(0, 3);

        switch (randomNumb)
        {
            case 0:
                return lines[0];

            case 1:
                return lines[1];

            default:
                return lines[2];
        }

    }


    private Transform GetOneFromTwo(List<Transform> lines)
    {
        int randomNumb = Random.Range(0, 2);

        if (randomNumb == 0)
            return lines[0];

        return lines[1];
    }

}
