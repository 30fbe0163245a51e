/*
 * Drives one tappable zone of the tap-to-fill minigame: a countdown timer, a fill image that grows
 * with each tap, and colour states for success and failure. Initialise sets the timer length and
 * the scaled centre, and then Enable and Disable reset the visuals for each round. In the last two
 * seconds the highlight pulses with a warning sound. When the timer runs out, the zone shows
 * failure and then raises TimerComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class TargetZone : MonoBehaviour
    {
        #region Constants

        // Alpha transparency
        const float AlphaOut = 0.2f;
        const float AlphaFull = 1f;

        // The number of seconds to show a urgent warning
        const float WarningTime = 2f;

        #endregion Constants
        
        #region Private Members

        [SerializeField]
        UiEffect m_FxComplete;

        AnimationPlayer m_Animation;

        RectTransform m_Transform;
        GameObject m_Highlight;

        Timer m_Timer;

        Image m_ImgTarget;
        Image m_ImgFillPulse;
        Image m_ImgFill;

        /// <summary>
        /// Makes sure the warning sound and pulse start only once per timer run; Enable clears it
        /// for the next run.
        /// </summary>
        bool m_IsPulsing;

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// The event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action TimerComplete = () => { };

        /// <summary>
        /// This is the Button rect's centre multiplied by the scale passed to Initialise, so it can
        /// be compared with tap positions scaled by the same factor.
        /// </summary>
        public Vector2 Centre { get; private set; }

        #endregion Public Members

        #region Unity Methods

        private void Awake()
        {
            m_Transform = transform.FindRect("Button");
            m_Animation = GetComponent<AnimationPlayer>();

            // Children
            m_Highlight = m_Transform.FindGameObject("ImgHighlight");
            m_ImgFillPulse = m_Transform.FindComponent<Image>("Fill/ImgPulse");
            m_ImgFill = m_Transform.FindComponent<Image>("Fill/ImgBg");
            m_ImgTarget = m_Transform.FindComponent<Image>("ImgBg");

            // The timer calls OnTimerComplete when it runs out.
            m_Timer = new Timer(OnTimerComplete);

            // Default
            ResetZone();
            ResetFill();
            
            m_ImgFillPulse.SetActive(false);
            // The zone starts hidden, with its timer off, until Enable is called.
            Disable();
        }

        private void Update()
        {
            // The timer is fed frame time only while it is enabled, so toggling it off pauses the
            // countdown.
            if (m_Timer.IsEnabled)
            {
                m_Timer.Update(Time.deltaTime);

                // Pulse highlight if the time left is <= 2s
                if (m_Timer.GetTimeLeft() <= WarningTime && !m_IsPulsing)
                {
                    // This runs once, when the time left first drops to WarningTime. For example,
                    // a 3.1 s zone starts its warning after about 1.1 s.
                    SFXManager.Instance.CircleTimer();
                    m_Highlight.SetActive(true);
                    m_IsPulsing = true;
                    m_Animation.StopAnimations();
                    m_Animation.Play("HighlightPulse");
                }
            }
        }

        public void Initialise(float length, float scale)
        {
            m_Timer.Initialise(length);
            // For example, a centre of (400, 300) with a scale of 0.5 is stored as (200, 150).
            Centre = m_Transform.GetCentre(false) * scale;
        }

        public void ToggleTimer(bool state) => m_Timer.Toggle(state);

        public void ToggleFillPulse(bool state)
        {
            if (state)
            {
                m_ImgFillPulse.SetActive(true);
                m_ImgFill.SetActive(false);
                m_Animation.Play("FillPulse");
            }
            else
            {
                m_Animation.StopAnimations();
                m_ImgFillPulse.SetActive(false);
                m_ImgFill.SetActive(true);
                // Zeroing the scale hides the fill again when the pulse stops.
                m_ImgFill.transform.localScale = Vector2.zero;
            }
        }

        #endregion Unity Methods

        #region Gameplay

        void OnTimerComplete()
        {
            // The timer is stopped first so that Update no longer ticks it after expiry. Listeners
            // to TimerComplete are called after the zone already shows failure.
            m_Timer.Toggle(false);

            SFXManager.Instance.IncorrectBig();
            Fail();
            TimerComplete();
        }

        /// <summary>
        /// Stops the countdown after a missed tap without changing any colours.
        /// </summary>
        public void TapFail()
        {
            m_Timer.Toggle(false);
            m_ImgFillPulse.SetActive(false);
        }

        public void Enable()
        {
            m_Transform.SetActive(true);

            ResetZone();
            ResetFill();

            // Each call to Enable restarts the countdown from its full length, and clearing
            // m_IsPulsing re-arms the warning.
            m_Timer.Reset();
            m_Timer.Toggle(true);
            m_IsPulsing = false;
        }

        public void Disable()
        {
            ResetZone();
            ResetFill();
            ResetHighlight();
            m_Timer.Toggle(false);
            // Only the Button child is hidden. This component keeps receiving Update, which does
            // nothing while the timer is off.
            m_Transform.SetActive(false);
        }

        #endregion Gameplay

        #region Appearance

        void ResetHighlight() => m_Highlight.SetActive(false);

        void ResetZone()
        {
            m_ImgTarget.color = Color.white;
            m_ImgTarget.SetAlpha(AlphaFull);
        }

        void ResetFill()
        {
            m_ImgFill.color = Color.white;
            m_ImgFill.transform.localScale = Vector2.zero;
            m_ImgFill.SetAlpha(AlphaFull);
        }

        public void Success()
        {
            m_Timer.Toggle(false);
            ResetHighlight();
            m_ImgFill.color = Color.green;
            m_ImgTarget.SetAlpha(AlphaOut);
            // Both images drop to AlphaOut, which leaves a faded green fill.
            m_ImgFill.SetAlpha(AlphaOut);
        }

        public void Fail()
        {
            m_ImgTarget.color = Color.red;
            // Resetting the fill to zero scale removes the tap progress, and the target turns red.
            ResetFill();
            ResetHighlight();
        }

        public void IncreaseFill(float increment)
        {
            var scaleIncrement = new Vector3(increment, increment, 0);
            // The scale grows on both x and y. With 4 goal taps, each tap adds 0.25, so the fill
            // reaches 1 on the fourth tap.
            m_ImgFill.transform.localScale += scaleIncrement;
        }

        #endregion Appearance

        #region FX

        public void PlayFxComplete() => m_FxComplete.Play();

        #endregion FX
    }
}
