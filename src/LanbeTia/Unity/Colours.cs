using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Colour helpers.
    /// </summary>
    public static class Colours
    {
        /// <summary>The colour as "#RRGGBBAA", as rich text colour tags take it.</summary>
        public static string ToHex(this Color colour)
        {
            Color32 c = colour;
            return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }
    }
}
