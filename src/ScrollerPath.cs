using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A path through the environment for the scene camera: its children, in order, are
    /// the points it passes, each facing where the camera looks there. Positions along it are
    /// distances from the first point.
    /// </summary>
    public class ScrollerPath : MonoBehaviour
    {
        #region Types
        /// <summary>Where the camera is at a point of the path and what it looks at.</summary>
        public struct PathPoint
        {
            public Vector3 Position;
            public Vector3 LookAt;
        }
        #endregion

        #region Methods
        /// <summary>The length of the path.</summary>
        public float GetDuration()
        {
            float length = 0f;
            for (int i = 1; i < transform.childCount; i++)
                length += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
            return length;
        }

        /// <summary>The point at that distance along the path (clamped to its ends).</summary>
        public PathPoint Sample(float t)
        {
            Transform from = transform.GetChild(0);
            Transform to = from;
            float lerp = 0f;

            for (int i = 1; i < transform.childCount; i++)
            {
                to = transform.GetChild(i);
                float length = Vector3.Distance(from.position, to.position);
                if (t <= length || i == transform.childCount - 1)
                {
                    lerp = length > 0f ? Mathf.Clamp01(t / length) : 1f;
                    break;
                }
                t -= length;
                from = to;
            }

            var point = new PathPoint();
            point.Position = Vector3.Lerp(from.position, to.position, lerp);
            point.LookAt = point.Position + Vector3.Lerp(from.forward, to.forward, lerp);
            return point;
        }
        #endregion
    }
}
