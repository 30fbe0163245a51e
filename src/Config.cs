namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Settings that the server's config may change.
    /// </summary>
    public static class Config
    {
        #region Fields
        /// <summary>The most reward videos a user may watch in a day.</summary>
        public static int LimEng = 5;
        #endregion
    }
}
