namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// How a <see cref="Match"/> ended: the winning side (null while none) and the way it won.
    /// </summary>
    public class MatchResult
    {
        #region Properties
        public MatchFighter Winner { get; set; }
        public WinType WinMethod { get; set; }
        #endregion
    }
}
