using System.Collections;
using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Small maths helpers.
    /// </summary>
    public static class MathsExtensions
    {
        public static int Min(this int a, int b) { return a < b ? a : b; }
        public static int Max(this int a, int b) { return a > b ? a : b; }
        public static float Min(this float a, float b) { return a < b ? a : b; }
        public static float Max(this float a, float b) { return a > b ? a : b; }

        /// <summary>-1, 0 or 1 as the value is negative, zero or positive.</summary>
        public static int Sign(this int value) { return System.Math.Sign(value); }

        /// <summary>The value kept between min and max, both included.</summary>
        public static int Clamp(this int value, int min, int max) { return value < min ? min : (value > max ? max : value); }

        /// <summary>The value kept between min and max, both included.</summary>
        public static float Clamp(this float value, float min, float max) { return value < min ? min : (value > max ? max : value); }

        /// <summary>The value kept to an index of the list.</summary>
        public static int Clamp(this int value, IList list) { return value.Clamp(0, list.Count - 1); }

        /// <summary>Each axis kept between those of min and max.</summary>
        public static Vector2 Clamp(this Vector2 value, Vector2 min, Vector2 max)
        {
            return new Vector2(value.x.Clamp(min.x, max.x), value.y.Clamp(min.y, max.y));
        }
    }
}
