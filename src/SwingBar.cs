using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The Swing Bar controls an inbound and outbound that must be stopped num_strikes
    /// times within a certain time frame.
    /// 
    /// Parameter1:                     Number Of Strikes Before Multiplier Increasese
    /// Parameter2:                     Target Height
    /// Parameter3:                     Target Pulse Size
    /// Parameter4:                     Target Pulse Speed
    /// Parameter5:                     Target Y-Position Minimum
    /// Parameter6:                     Target Y-Position Maximum
    /// Parameter7:                     Target Random Height Min
    /// Parameter8:                     Target Random Height Max
    /// InitialDelay:                   The delay before the minigame starts
    /// ScoreIncrement:                 The value to *increment* the score by
    /// Multiplier:                     The minimum multiplier
    /// MaxMultiplier:                  The maximum multiplier
    /// Function Parameter 10 (Float):  Default Swing Rate
    /// Function Parameter 11 (Float):  Swing Rate Increment
    /// Function Parameter 12 (Float):  Max Swing Rate
    /// Success Emote:                  The emote to play on success
    /// Fail Emote:                     The emote to play on fail
    /// Session Time:                   The full allotted time for the game
    /// </summary>
    public class SwingBar : Minigame
    {
        [SerializeField]
        UiEffect m_FxSuccess;

        RectTransform m_Bar;
        RectTransform m_Slider;
        RectTransform m_Target;

        Image m_TargetImage;
        Image m_SliderImage;

        float m_BarTimeElapsed;
        float m_BarSize;

        bool m_PingPong;

        #region Parameters

        int m_MultiplierPatterns;

        float m_TargetHeight;
        float m_PulseSize;
        float m_PulseSpeed;

        float m_MinTargetPosition;
        float m_MaxTargetPosition;

        float m_MinTargetHeight;
        float m_MaxTargetHeight;

        float m_BarSpeed;
        float m_InitialBarSpeed;
        float m_BarIncrement;
        float m_BarMaxSpeed;

        float m_SliderScale;
        
        #endregion Parameters

        protected override void Awake()
        {
            base.Awake();

            m_Bar = transform.FindComponent<RectTransform>("Bar");
            m_Slider = m_Bar.FindComponent<RectTransform>("Slider");
            m_Target = m_Bar.FindComponent<RectTransform>("Target");

            m_TargetImage = m_Target.FindComponent<Image>("ImgBg");
            m_SliderImage = m_Slider.GetComponent<Image>();

            // Half the bar height, since the slider moves either side of the bar's centre.
            m_BarSize = m_Bar.sizeDelta.y * 0.5f;

            m_PingPong = true;
        }

        public override void EndMinigame()
        {
            base.EndMinigame();
            // Stops MoveBar and PulseTarget in Update once the game ends.
            m_PingPong = false;
            m_Bar.SetActive(false);
        }

        #region Unity Methods

        protected override void Update()
        {
            base.Update();

            if (m_PingPong)
            {
                MoveBar();
                PulseTarget(Time.time);
            }
        }

        #endregion Unity Methods

        #region Minigame Methods
        
        protected override void AssignParameters()
        {
            base.AssignParameters();

            // Parameters
            m_MultiplierPatterns =                  m_Session.GetIntParam(1, 0);
            m_TargetHeight =                        m_Session.GetFloatParam(2, 0);
            m_PulseSize =                           m_Session.GetFloatParam(3, 0);
            m_PulseSpeed =                          m_Session.GetFloatParam(4, 0);
            m_MinTargetPosition =                   m_Session.GetFloatParam(5, 0);
            m_MaxTargetPosition =                   m_Session.GetFloatParam(6, 0);
            m_MinTargetHeight =                     m_Session.GetFloatParam(7, 0);
            m_MaxTargetHeight =                     m_Session.GetFloatParam(8, 0);

            // Session
            m_BarSpeed =                            m_Session.GetFloatParam(10, 0);
            m_BarIncrement =                        m_Session.GetFloatParam(11, 0);
            m_BarMaxSpeed =                         m_Session.GetFloatParam(12, 0);
            // Parameter 13 sets the slider's vertical scale and is read in addition to those
            // listed in the class summary.
            m_SliderScale =                         m_Session.GetFloatParam(13, 0);

            // Kept so Fail can drop the swing speed back to its starting value.
            m_InitialBarSpeed = m_BarSpeed;

            var scale = m_Slider.localScale;
            scale.y = m_SliderScale;
            m_Slider.localScale = scale;

            RandomiseTarget();
        }

        protected override void CompletePattern()
        {
            base.CompletePattern();

            PlayTextFeedback(MinigameSuccess.Success);

            // Every m_MultiplierPatterns successes in a row raise the multiplier and swing speed;
            // the count then restarts. If the parameter is 0 this never matches after a success.
            if (m_CurrentPattern == m_MultiplierPatterns)
            {
                IncreaseMultiplier();
                m_CurrentPattern = 0;

                // The check runs before adding, so speed can end up to one increment above
                // m_BarMaxSpeed.
                if (m_BarSpeed < m_BarMaxSpeed)
                {
                    m_BarSpeed += m_BarIncrement;
                }
            }
        }

        #endregion Minigame Methods

        #region Gameplay

        void Success()
        {
            m_FxSuccess.Play();
            SFXManager.Instance.CorrectBig();

            IncreaseScore();
            CompletePattern();
            m_PlayerController.PlaySuccess(PatternReset);
        }

        void Fail()
        {
            SFXManager.Instance.IncorrectBig();

            // Passes the current multiplier as the decrease, dropping it by its whole value.
            DecreaseMultiplier(Multiplier);
            PlayTextFeedback(MinigameSuccess.Fail);
            m_CurrentPattern = 0;

            m_BarSpeed = m_InitialBarSpeed;
            m_PlayerController.PlayFail(PatternReset);
        }

        void SetTargetPosition(float yPos)
        {
            var pos = m_Target.anchoredPosition;
            pos.y = yPos;
            m_Target.anchoredPosition = pos;
        }

        void MoveBar()
        {
            // Elapsed phase grows with speed, so a higher m_BarSpeed swings faster without a jump
            // in position.
            m_BarTimeElapsed += (Time.deltaTime * m_BarSpeed);

            float scale = Mathf.Sin(m_BarTimeElapsed);
            // The range is shrunk by the slider's scaled height so it stays inside the bar; with
            // m_BarSize 200 and slider height 40 the slider moves between -160 and 160.
            scale *= m_BarSize - m_Slider.sizeDelta.y * m_SliderScale;

            var pos = m_Slider.anchoredPosition;
            pos.y = scale;
            m_Slider.anchoredPosition = pos;
        }

        void PulseTarget(float time)
        {
            float amplitude = m_PulseSize;

            float mu = 0f;
            float sigma = 1f;
            // t swings between -1 and 1, so the exp factor ranges from 1 at t=0 down to about 0.61
            // at the ends, and the target height pulses between 0.61 and 1 times m_PulseSize times
            // m_TargetHeight.
            float t = Mathf.Sin(time * m_PulseSpeed);

            float gaussFunction = amplitude * (float)Math.Exp(-(Math.Pow(t - mu, 2) / 2) * (sigma * sigma));

            var size = m_Target.sizeDelta;
            size.y = m_TargetHeight * gaussFunction;
            m_Target.sizeDelta = size;
        }

        void RandomiseTarget()
        {
            SetTargetPosition(UnityEngine.Random.Range(m_MinTargetPosition, m_MaxTargetPosition));
            // Only m_TargetHeight is randomised; the visible height is set each frame by
            // PulseTarget.
            m_TargetHeight = Utilities.GetRandom(m_MinTargetHeight, m_MaxTargetHeight);
        }

        void SetAlphas(bool full)
        {
            if (!full)
            {
                m_TargetImage.SetAlpha(AlphaMin);
                m_SliderImage.SetAlpha(AlphaMin);
            }
            else
            {
                m_TargetImage.SetAlpha(1f);
                m_SliderImage.SetAlpha(1f);
            }
        }

        void PatternReset()
        {
            m_TargetImage.SetAlpha(1f);
            RandomiseTarget();
            m_PingPong = true;
            Pressable = true;
        }

        #endregion Gameplay

        #region Input

        public override void OnBtnInput(Interaction eventData)
        {
            // Input is disabled until PatternReset, which runs after the player's success or fail
            // animation.
            if (Pressable)
            {
                float targetHalf = m_Target.sizeDelta.y * 0.5f;
                float targetMax = m_Target.anchoredPosition.y + targetHalf;
                float targetMin = m_Target.anchoredPosition.y - targetHalf;

                float sliderHalf = m_Slider.sizeDelta.y * m_SliderScale * 0.5f;
                float sliderMax = m_Slider.anchoredPosition.y + sliderHalf;
                float sliderMin = m_Slider.anchoredPosition.y - sliderHalf;

                m_PingPong = false;
                Pressable = false;

                // Counts as a hit when the slider overlaps the target: either slider edge lies
                // inside it, or a slider taller than the target covers it entirely.
                if (sliderMin <= targetMax && sliderMax > targetMin)
                {
                    Success();
                }
                else
                {
                    Fail();
                }
            }
        }

        #endregion Input

    }
}
