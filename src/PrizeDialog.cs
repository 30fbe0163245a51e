/*
 * Base for prize screens. Button input is blocked from Awake until an opening Task has received
 * its increments. That Task is built with TaskCount. Begin adds one increment once the enter
 * animation ends, and subclasses that raise TaskCount add their own. The Task callback re-enables
 * input and calls OnOpenedAndLoaded. The HUD is hidden while the dialog is open. The primary
 * button plays a "PreExit" animation and may change the music before the base primary behaviour
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class PrizeDialog : Dialog
    {
        [SerializeField]
        private RewardLocationSprites m_TitleSprites;

        protected RectTransform m_RectButtons;

        private AnimationEffect m_FxTitle;

        protected Task m_OpenedAndLoadedTask;

        protected virtual int TaskCount { get { return 1; } }

        /// <summary>
        /// When false, the primary button skips the music change after PreExit.
        /// </summary>
        public bool AllowMusicReset = true;

        protected override void Awake()
        {
            base.Awake();

            m_RectButtons = m_RectRoot.FindRect("Buttons");
            m_FxTitle = m_RectRoot.FindComponent<AnimationEffect>("FxTitle");
            // Replaces the base title lookup with a TxtTitle child of the root.
            m_TxtTitle = m_RectRoot.FindComponent<Text>("TxtTitle");

            // Replaces the base primary button with the one in the root's Buttons row, so that row
            // must exist.
            m_BtnPrimary = m_RectButtons.FindComponent<RectButton>("BtnPrimary");

            // Kept off until the opening Task completes.
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

            m_OpenedAndLoadedTask = new Task(TaskCount, () =>
            {
                PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                OnOpenedAndLoaded();
            });
        }

        protected void SetFxTitle(RewardLocation location)
        {
            SetFxTitle(m_TitleSprites.GetImage(location));
        }

        protected void SetFxTitle(Sprite sprite)
        {
            m_FxTitle.ReplaceSprite(sprite);
        }

        public override void Begin()
        {
            base.Begin();

            MonoSingleton<SceneController>.Instance.ToggleHud(false);
            PrefabSingleton<MusicMan>.Instance.RewardsHud(null);

            // Counts the finished enter animation, because Show calls Begin only after that
            // animation.
            m_OpenedAndLoadedTask.Increment();
        }

        protected virtual void OnOpenedAndLoaded() { }

        public override void Close()
        {
            // The HUD is restored before the base exit animation starts.
            MonoSingleton<SceneController>.Instance.ToggleHud(true);
            base.Close();
        }

        public override void OnBtnPrimary(Interaction eventData)
        {
            // Input stays off through PreExit and any music change. Both branches turn it back on
            // just before the base primary handler runs.
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

            m_Animation.Play("PreExit", () =>
            {
                if (AllowMusicReset)
                {
                    PrefabSingleton<MusicMan>.Instance.ToScreen(null, () =>
                    {
                        PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                        base.OnBtnPrimary(eventData);
                    });
                }
                else
                {
                    PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                    base.OnBtnPrimary(eventData);
                }
            });
        }

        public void OnTitleEnter()
        {
            m_FxTitle.Transition(TransitionType.Enter, TransitionDirection.Forward, null);
        }

        public void OnTitleExit()
        {
            m_FxTitle.Transition(TransitionType.Exit, TransitionDirection.Forward, null);
        }
    }
}
