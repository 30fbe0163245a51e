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
    }
}
