namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Shows the one-off explanations (the nickname, then the weakness) that the user has not seen.
    /// </summary>
    public class OnboardingManager : PrefabSingleton<OnboardingManager>
    {
        #region Methods
        /// <summary>
        /// Shows the first explanation the user has not seen and marks it seen; returns its dialog,
        /// or null when none is left.
        /// </summary>
        public TutorialDialog TrySpawnAny()
        {
            OnboardingState state = GameState.User.Onboarding;
            string key = !state.ShownNickname ? "nickname" : (!state.ShownWeakness ? "weakness" : null);
            if (key == null)
            {
                return null;
            }
            TutorialDialog dialog = CanvasSingleton<Dialogger>.Instance.Tutorial(false);
            dialog.SetText("onboarding-" + key);
            if (key == "nickname")
            {
                state.CompleteNickname();
            }
            else
            {
                state.CompleteWeakness();
            }
            return dialog;
        }
        #endregion
    }
}
