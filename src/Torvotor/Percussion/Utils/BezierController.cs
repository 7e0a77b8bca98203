using UnityEngine;

namespace Torvotor.Percussion.Utils
{
    /// <summary>
    /// Moves its object along the Bézier curve of its control points, from the first point to the
    /// last, speed world units per second, and stops exactly on the last point.
    /// </summary>
    public class BezierController : MonoBehaviour
    {
        /// <summary>
        /// The curve is cut into this many straight pieces to move a distance along it.
        /// </summary>
        private const int PATH_SEGMENTS = 100;

        public Vector3[] controlPoints;
        protected float speed = 1f;

        private Vector3[] path;
        /// <summary>
        /// Index in path of the point the object moves to next; path.Length once it has arrived.
        /// </summary>
        private int nextPoint;

        protected void Update()
        {
            if (path == null)
            {
                BuildPath();
            }

            float step = speed * Time.deltaTime;
            while (step > 0 && nextPoint < path.Length)
            {
                Vector3 toNext = path[nextPoint] - transform.position;
                float distance = Length(toNext);
                if (distance <= step)
                {
                    transform.position = path[nextPoint];
                    nextPoint++;
                    step -= distance;
                }
                else
                {
                    transform.position += toNext * (step / distance);
                    step = 0;
                }
            }
        }

        /// <summary>
        /// Starts the object on the first control point. The last path point is the last control
        /// point itself, so the object stops exactly on it.
        /// </summary>
        private void BuildPath()
        {
            path = new Vector3[PATH_SEGMENTS + 1];
            for (int i = 0; i < PATH_SEGMENTS; i++)
            {
                path[i] = PointOnCurve((float)i / PATH_SEGMENTS);
            }
            path[PATH_SEGMENTS] = controlPoints[controlPoints.Length - 1];
            transform.position = path[0];
            nextPoint = 1;
        }

        /// <summary>
        /// De Casteljau: the control polygon is cut at t again and again until one point is left.
        /// </summary>
        private Vector3 PointOnCurve(float t)
        {
            Vector3[] points = (Vector3[])controlPoints.Clone();
            for (int n = points.Length - 1; n > 0; n--)
            {
                for (int i = 0; i < n; i++)
                {
                    points[i] = points[i] + (points[i + 1] - points[i]) * t;
                }
            }
            return points[0];
        }

        private static float Length(Vector3 v)
        {
            return (float)System.Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }
}
