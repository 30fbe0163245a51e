namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The screen a minigame is played on; its timer counts the session's time.
    /// </summary>
    public class MinigameHud : HudController
    {
        #region Properties
        public Timer GameTimer { get; private set; } = new Timer(0f);
        #endregion
    }
}
