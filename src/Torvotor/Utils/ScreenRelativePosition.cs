using UnityEngine;

namespace Torvotor.Utils
{
    /// <summary>
    /// Keeps its object at a horizontal screen edge of the main camera, in main-camera units: at
    /// the distance from that edge it has in the scene, and verticalMargin units along the edge
    /// from the screen's centre line. Applied every frame, so a new margin shows on the next frame.
    /// </summary>
    public class ScreenRelativePosition : MonoBehaviour
    {
        public enum HorizontalEdge { TOP, BOTTOM }

        public HorizontalEdge horizontalEdge;
        /// <summary>
        /// Place along the edge, from the centre line: -4.5 is 4.5 units left of it.
        /// </summary>
        public float verticalMargin;

        /// <summary>
        /// Distance from the edge into the screen, taken from the scene position on Awake.
        /// </summary>
        private float edgeDistance;

        /// <summary>
        /// -1 from the top edge down into the screen, +1 from the bottom edge up.
        /// </summary>
        private float Inward
        {
            get { return horizontalEdge == HorizontalEdge.TOP ? -1f : 1f; }
        }

        private float EdgeY
        {
            get { return Camera.main.transform.position.y - Inward * Camera.main.orthographicSize; }
        }

        void Awake()
        {
            edgeDistance = (transform.position.y - EdgeY) * Inward;
        }

        void Update()
        {
            TransformPosition();
        }

        protected virtual void TransformPosition()
        {
            transform.position = new Vector3(Camera.main.transform.position.x + verticalMargin, EdgeY + edgeDistance * Inward, transform.position.z);
        }
    }
}
