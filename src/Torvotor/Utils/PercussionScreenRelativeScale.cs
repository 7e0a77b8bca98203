/*
 * Rescales the object once in Awake by the main camera's aspect times orthographic size over
 * 10.24, times 1.2.
 */
using UnityEngine;
using Torvotor.Utils;
using Torvotor.Percussion.Utils;

namespace Torvotor.Utils
{
    public class PercussionScreenRelativeScale : MonoBehaviour
    {
        void Awake()
        {
            TransformObject();
        }

        void TransformObject()
        {
            Vector3 scale = transform.localScale * ((Camera.main.aspect * Camera.main.orthographicSize) / 10.24f)*1.2f;

            // z is fixed at 1 whatever the computed factor.
            scale.z = 1;

            if (transform.localScale != scale)
            {
                transform.localScale = scale;              
            }
        }
    }
}
