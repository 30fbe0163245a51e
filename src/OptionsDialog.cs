namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the settings offered during the tutorial, one <see cref="ToggleButton"/>
    /// (with its <see cref="OnOffToggle"/>) under "Content" for each option <see cref="Prefs"/>
    /// keeps. It shows the stored state, and a toggle stores its change and applies it.
    /// </summary>
    public class OptionsDialog : Dialog
    {
        #region Methods
        protected override void Start()
        {
            base.Start();
            // Audio's toggles take a mute flag, so a toggle shows the opposite of muted.
            SetToggle("BtnMusic", !PrefabSingleton<Audio>.Instance.IsMusicMuted());
            SetToggle("BtnSfx", !PrefabSingleton<Audio>.Instance.IsSfxMuted());
            SetToggle("BtnNotify", Prefs.AllowNotify);
        }

        public void OnBtnMusic(Interaction eventData)
        {
            // Prefs keeps music and sfx as Audio's mute flag, the opposite of the toggle.
            bool mute = !IsOn(eventData);
            Prefs.SetMusicState(mute);
            PrefabSingleton<Audio>.Instance.ToggleMusic(mute);
        }

        public void OnBtnSfx(Interaction eventData)
        {
            bool mute = !IsOn(eventData);
            Prefs.SetSfxState(mute);
            PrefabSingleton<Audio>.Instance.ToggleSfx(mute);
        }

        public void OnBtnNotify(Interaction eventData)
        {
            Prefs.SetNotifyState(IsOn(eventData));
        }

        private void SetToggle(string path, bool state)
        {
            var toggle = m_RectContent.FindComponent<ToggleButton>(path);
            if (toggle != null)
                toggle.SetToggle(state, false);
        }

        private static bool IsOn(Interaction eventData)
        {
            return ((ToggleButton)eventData.Button).Active;
        }
        #endregion
    }
}
