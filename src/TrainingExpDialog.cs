/*
 * Shows the result of a training session on top of ExpDialog. Initialise reads the awarded star
 * count. On a win it stores the stars for the session and sends analytics. For non-gatekeeper
 * sessions it fills the objective summary and star bar. It then chooses one display: sparring
 * loss, no stars, or stars. ToggleStars with state false sets m_StarCount to -1. That keeps the
 * objective panel hidden when BeginAnimations runs. After the stars finish, completion is
 * attempted one second later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class TrainingExpDialog : ExpDialog
    {
        /// <summary>
        /// Serialized effect that shows the defeat text; StopAnimations and the title callbacks
        /// drive it.
        /// </summary>
        [SerializeField]
        private AnimationEffect m_FxTxtDefeat;

        private RectTransform m_RectObjective;

        private ProgressBar m_StarBar;

        protected override void Awake()
        {
            base.Awake();

            m_RectObjective = m_RectRoot.FindRect("Objective");
            m_TxtTitle = m_RectRoot.FindComponent<Text>("TxtTitle");
            m_TxtBody = m_RectObjective.FindComponent<Text>("Txt");

            m_StarBar = m_RectObjective.GetComponentInChildren<ProgressBar>();
        }

        public override void Initialise()
        {
            TrainingSession session = Singleton<TrainingInfo>.Instance.Session;
            
            m_StarCount = Singleton<TrainingInfo>.Instance.GetStarsAwarded(true);
            m_IsWinner = m_StarCount > 0;

            // Stars are saved only for a win.
            if (m_IsWinner)
                GameState.Fighter.Training.SetStars(session.Id, m_StarCount);

            // Runs before ToggleStars can overwrite m_StarCount with -1, so analytics get the real
            // count.
            SendAnalytics(session);

            if (!session.IsGatekeeper)
            {
                // The body shows the last objective's summary, and the bar is set straight to the
                // star count.
                m_TxtBody.text = session.Objectives.Last().Summary;
                m_StarBar.IncreaseTo(m_StarCount, 0f, 0f);
            }

            // Hidden here; BeginAnimations shows it only if m_StarCount is still above zero.
            m_RectObjective.SetActive(false);

            // A sparring loss takes priority even when stars were awarded.
            if (Singleton<TrainingInfo>.Instance.IsSparring && !Singleton<CombatInfo>.Instance.JustWon)
            {
                ToggleStars(state: false, text: true);
                m_TxtTitle.LocaliseText("training-fail-lost");
            }
            else if (m_StarCount <= 0)
            {
                ToggleStars(state: false, text: true);
                m_TxtTitle.LocaliseText("training-fail-stars");
            }
            else
            {
                // A winner sees the stars unless the session is a gatekeeper. A gatekeeper winner
                // gets state false with no text, so stars, defeat text and title all stay hidden,
                // and the count becomes -1.
                ToggleStars(!session.IsGatekeeper, text: false);
            }

            Singleton<Data>.Instance.Achievements.UpdateActive(Singleton<TrainingInfo>.Instance.Session);
        }

        protected override void BeginAnimations()
        {
            base.BeginAnimations();
            
            // Every path that hid the stars set the count to -1, so the objective panel appears
            // only when stars are shown.
            m_RectObjective.SetActive(m_StarCount > 0);
        }

        protected override void StopAnimations()
        {
            base.StopAnimations();
            m_FxTxtDefeat.Stop();
        }

        protected override void OnStarsComplete()
        {
            // A one-second pause after the stars finish, before completion is attempted.
            this.WaitFor(1f, AttemptComplete);
        }

        private void ToggleStars(bool state, bool text = true)
        {
            m_Stars.ForEach(s => s.SetActive(state));
            // For example, with 2 stars, state true keeps 2 and state false gives -1.
            m_StarCount = state ? m_StarCount : -1;
            // Defeat text and title appear only when the stars are hidden and text is requested.
            m_FxTxtDefeat.SetActive(!state && text);
            m_TxtTitle.SetActive(!state && text);
        }

        public void OnTitleEnter()
        {
            m_FxTxtDefeat.Transition(TransitionType.Enter, TransitionDirection.Forward, null);
        }

        public void OnTitleExit()
        {
            m_FxTxtDefeat.Transition(TransitionType.Exit, TransitionDirection.Forward, null);
        }
        
        private void ShowDefeatText(float screenDuration, Action callback)
        {
            TransitionDirection direction = TransitionDirection.Forward;

            // The text enters, holds for screenDuration on the effect's own timer, and exits. The
            // callback runs after the exit.
            m_FxTxtDefeat.Transition(TransitionType.Enter, direction, () =>
            {
                m_FxTxtDefeat.WaitFor(screenDuration, () =>
                {
                    m_FxTxtDefeat.Transition(TransitionType.Exit, direction, callback);
                });
            });
        }

        private void SendAnalytics(TrainingSession session)
        {
            // For example, a won session with discipline type X and Id 7 gives "complete:X:7".
            string tag = m_StarCount > 0 ? "complete:" : "fail:";

            string action = tag + session.Discipline.Type + ":" + session.Id;

            // The star count is sent only for a completed session.
            if (m_StarCount > 0)
                Singleton<MMAFAnalytics>.Instance.Training(action, m_StarCount);
            else
                Singleton<MMAFAnalytics>.Instance.Training(action);
        }
    }
}
