using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Helpers of scrolling: the direction of a swipe, and the slowing and pull-back of
    /// content dragged past its limits.
    /// </summary>
    public static class ScrollUtility
    {
        #region Methods
        /// <summary>The main direction of a movement (y grows upward), None when it did not move.</summary>
        public static Direction GetDirection(Vector3 delta)
        {
            if (delta.x == 0f && delta.y == 0f)
                return Direction.None;

            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
                return delta.x > 0f ? Direction.Right : Direction.Left;

            return delta.y > 0f ? Direction.Up : Direction.Down;
        }

        /// <summary>
        /// Per axis, 1 within the limits, falling to 0 over the overflow past them: 25 past a
        /// limit with an overflow of 100 gives 0.75.
        /// </summary>
        public static Vector2 ComputeScale(Vector2 pos, Vector2 min, Vector2 max, Vector2 overflow)
        {
            return new Vector2(Scale(pos.x, min.x, max.x, overflow.x), Scale(pos.y, min.y, max.y, overflow.y));
        }

        /// <summary>Per axis, the velocity that pulls a position past the limits back toward them.</summary>
        public static Vector2 ComputePull(Vector2 pos, Vector2 min, Vector2 max, float force)
        {
            return new Vector2(Mathf.Clamp(pos.x, min.x, max.x) - pos.x, Mathf.Clamp(pos.y, min.y, max.y) - pos.y) * force;
        }

        private static float Scale(float pos, float min, float max, float overflow)
        {
            float past = Mathf.Max(min - pos, pos - max);
            if (past <= 0f)
                return 1f;

            return overflow > 0f ? Mathf.Clamp01(1f - (past / overflow)) : 0f;
        }
        #endregion
    }
}
