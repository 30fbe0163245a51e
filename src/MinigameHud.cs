namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The screen a minigame is played on; its timer counts the session's time. While it is up the
    /// event system passes the player's taps to the minigame.
    /// </summary>
    public class MinigameHud : HudController
    {
        #region Properties
        public Timer GameTimer { get; private set; } = new Timer(0f);
        #endregion

        #region Unity
        private void OnDestroy()
        {
            if (MonoSingleton<Game>.IsAlive)
                MonoSingleton<Game>.Instance.ToggleEventSystem(false);
        }
        #endregion

        #region Methods
        public override void BeginHud()
        {
            base.BeginHud();
            MonoSingleton<Game>.Instance.ToggleEventSystem(true);
            BeginScreen();
        }
        #endregion
    }
}
