/*
 * While GameManager allows a banner, this slows the inherited Bezier speed once a second and lets
 * the base Update run.
 */
using UnityEngine;
using Torvotor.Percussion.Utils;
using System.Collections;

public class PercussionBezierController : BezierController
{
    protected float counter = 0.85f;
    protected float minSpeed = 0.5f;

    protected void Start()
    {
        if (GameManager.Instance.AllowToShowBanner)
        {
            StartCoroutine("SlowDown");
        }
    }
    protected void Update()
    {
        if (GameManager.Instance.AllowToShowBanner)
        {
            base.Update();
        }
    }

    /// <summary>
    /// Multiplies speed by counter each second and clamps at minSpeed. From a speed of 1, it goes
    /// 0.85, 0.7225, 0.614, 0.522, then 0.4437 is clamped to 0.5.
    /// </summary>
    IEnumerator SlowDown()
    {
        yield return new WaitForSeconds(1);
        speed *= counter;

        if (speed > minSpeed)
        {
            StartCoroutine("SlowDown");
        }
        else
        {
            speed = minSpeed;
        }
    }
}
