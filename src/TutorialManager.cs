using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Answers where the user stands in the tutorial and shows the onboarding events that follow
    /// it.
    /// </summary>
    public class TutorialManager : PrefabSingleton<TutorialManager>
    {
        #region Methods
        /// <summary>Whether the game's user has finished the tutorial.</summary>
        public bool IsComplete()
        {
            return IsComplete(GameState.User);
        }

        public bool IsComplete(UserProfile user)
        {
            return user != null && user.Tutorial.IsComplete;
        }

        public TutorialStage GetStage()
        {
            return GameState.User == null ? TutorialStage.None : GameState.User.Tutorial.Persistence;
        }

        /// <summary>
        /// Shows the area's next onboarding event (its text under "tutorial-&lt;id&gt;") in the tutorial
        /// dialog, the callback running when it is closed; returns the event, or null when the area
        /// has none left to show.
        /// </summary>
        public Tutorial Onboarding(TutorialArea area, Action callback = null)
        {
            var id = GameState.User.Tutorial.GetCurrentOnboardingId(area);
            if (id == null)
            {
                return null;
            }
            var tutorial = Data.Instance.Tutorial.FindOnboarding(id);
            var dialog = CanvasSingleton<Dialogger>.Instance.Tutorial(false);
            dialog.SetText("tutorial-" + id);
            dialog.Closed += () => callback.AttemptInvoke();
            return tutorial;
        }
        #endregion
    }
}
