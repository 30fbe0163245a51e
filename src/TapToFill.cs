using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Tap To Fill is a minigame in which you must tap a zone on the screen
    /// a certain amount of times within a given time frame. If you fail a
    /// target you lose the multiplier.
    /// 
    /// Parameter1:     The minimum number of taps per zone
    /// Parameter2:     The maximum number of taps per zone
    /// Parameter3:     The amount of time given per target (i.e. 3.1 seconds)
    /// InitialDelay:   The delay before the minigame starts
    /// ScoreIncrement: The value to *increment* the score by
    /// Multiplier:     The minimum multiplier
    /// MaxMultiplier:  The maximum multiplier
    /// Success Emote:  The emote to play on success
    /// Fail Emote:     The emote to play on fail
    /// Session Time:   The full allotted time for the game
    /// </summary>
    public class TapToFill : Minigame
    {
        #region Constants

        // Max target distance in pixels
        const float MaxDistance = 100f;

        // This is to deal with fast taps
        const float FailWaitTime = 0.5f;

        #endregion Constants

        List<TargetZone> m_Targets;

        MultiTapButton m_MultiButton;
        TargetZone m_CurrentTarget;

        float m_Scale;

        #region Parameters

        // How often does the target zone switch
        float m_ZoneTime;

        int m_CurrentTargetIndex;
        int m_CurrentTaps;
        int m_GoalTaps;
        int m_MinTaps;
        int m_MaxTaps;

        #endregion Parameters

        protected override void Awake()
        {
            base.Awake();
            m_Targets = transform.FindComponents<TargetZone>("Targets");

            m_MultiButton = GetComponent<MultiTapButton>();
            // Taps landing on a zone's child are mapped to the owning TargetZone.
            m_MultiButton.Hit += (hitTransform, position) => OnTargetTap(hitTransform.GetComponentInParent<TargetZone>(), position);
            // A tap that hits no zone counts as a miss.
            m_MultiButton.Miss += OnBtnInput;
        }

        #region Minigame Methods

        public override void Initialise(MinigameHud hud, MinigameSession session)
        {
            base.Initialise(hud, session);
            m_MultiButton.Initialise(hud.GameTimer);
            // Converts screen positions to the same scaled space as the zones' Centre values.
            m_Scale = 1f / (float)Game.Instance.Scale;
            Setup();
        }

        void Setup()
        {
            m_Targets.ForEach(t =>
            { 
                t.Initialise(m_ZoneTime, m_Scale);
                t.TimerComplete += OnZoneTimerComplete;
            });

            // Each round starts at the minimum taps; ResetTaps raises it by one per filled zone up
            // to the maximum.
            m_GoalTaps = m_MinTaps;
            // -1 matches no index, so the first random pick is never rejected.
            m_CurrentTargetIndex = -1;
            GetRandomTarget(false);
            // The first zone waits with its timer off and fill pulsing until StartMinigame.
            m_CurrentTarget.ToggleTimer(false);
            m_CurrentTarget.ToggleFillPulse(true);
        }

        protected override void AssignParameters()
        {
            base.AssignParameters();
            m_MinTaps = m_Session.GetIntParam(1, 0);
            m_MaxTaps = m_Session.GetIntParam(2, 0);
            m_ZoneTime = m_Session.GetFloatParam(3, 0);
        }

        protected override void CompletePattern()
        {
            base.CompletePattern();
            
            m_CurrentTarget.Success();

            PlayTextFeedback(MinigameSuccess.Success);
            IncreaseMultiplier();

            SFXManager.Instance.StopCircleTimer();
            SFXManager.Instance.CorrectBig();
            SFXManager.Instance.PunchBag();
        }

        public override void StartMinigame()
        {
            base.StartMinigame();
            m_CurrentTarget.ToggleTimer(true);
            m_CurrentTarget.ToggleFillPulse(false);
        }

        public override void EndMinigame()
        {
            base.EndMinigame();
            m_Targets.ForEach(t => t.Disable());
            SFXManager.Instance.StopCircleTimer();
        }

        #endregion Minigame Methods
        
        #region Gameplay

        /// <summary>
        /// Retrieves a random target on the screen to be tapped
        /// </summary>
        void GetRandomTarget(bool startTimer = true)
        {
            // Picks among zone indices 0 to 2 (upper bound exclusive), so m_Targets needs at least
            // three entries.
            int index = Utilities.GetRandom(0, 3);

            // The same zone shouldn't come up in a row, so recurse
            if (m_CurrentTargetIndex == index)
            {
                GetRandomTarget(true);
                return;
            }
            else
            {
                if (m_CurrentTarget != null)
                {
                    m_CurrentTarget.Disable();
                }

                m_CurrentTarget = m_Targets[index];
                m_CurrentTargetIndex = index;
                m_CurrentTarget.Enable();

                Pressable = true;
            }
        }

        /// <summary>
        /// Increases the number of taps to 'fill' a zone
        /// </summary>
        /// <param name="dist">The distance from the tap to the target's centre</param>
        void IncreaseTaps(float dist)
        {
            m_CurrentTaps++;

            // The amount to increase the image fill by
            float value = 1f / m_GoalTaps;
            m_CurrentTarget.IncreaseFill(value);

            if (!IsDaily)
            {
                // Increase the score as normal
                IncreaseScore();
            }
            else
            {
                // Get the distance as a percentage of the max distance
                // then multiply it against the standard increment
                // (i.e. the closer you are, the more you score)

                float percent = dist / MaxDistance;
                // A tap 25 units from the centre with increment 100 and multiplier 2 scores
                // 100*2*0.75 = 150. Taps farther than MaxDistance give a negative value.
                int score = (int)(m_Session.ScoreIncrement * Multiplier * (1f - percent));
                IncreaseScore(score, false);
            }

            SFXManager.Instance.TapFill();
        }

        /// <summary>
        /// Resets the tapping progress
        /// </summary>
        void ResetTaps()
        {
            m_CurrentTaps = 0;
            if (m_GoalTaps < m_MaxTaps)
            {
                m_GoalTaps++;
            }
        }

        /// <summary>
        /// Disables input, loses multipliers and selects a new zone
        /// </summary>
        void LoseMultiplier()
        {
            DisableInput();
            DecreaseMultiplier(Multiplier);

            m_CurrentTaps = 0;
            m_GoalTaps = m_MinTaps;

            m_CurrentTarget.Fail();
            Pressable = false;

            m_CurrentTarget.StopAllCoroutines();

            // The next zone appears after a short pause and only if over a second of game time
            // remains.
            m_CurrentTarget.WaitFor(FailWaitTime, () =>
            {
                if (m_Hud.GameTimer.GetTimeLeft() > 1f)
                {
                    GetRandomTarget(true);
                    Pressable = true;
                }
            });
        }

        void DisableInput()
        {
            Pressable = false;
            this.WaitFor(FailWaitTime, () => Pressable = true);
        }

        void OnBtnInput()
        {
            if (m_Hud.GameTimer.IsEnabled && Pressable)
            {
                SFXManager.Instance.IncorrectBig();

                LoseMultiplier();
                m_CurrentTarget.TapFail();
                PlayTextFeedback(MinigameSuccess.Fail);
            }
        }

        void OnTargetTap(TargetZone zone, Vector3 position)
        {
            if (m_Hud.GameTimer.IsEnabled && Pressable)
            {
                var pos = position * m_Scale;
                var dist = Vector2.Distance(zone.Centre, pos);

                // Further taps on a filled zone add nothing and complete nothing.
                if (m_CurrentTaps >= m_GoalTaps)
                {
                    return;
                }
                IncreaseTaps(dist);

                if (m_CurrentTaps >= m_GoalTaps)
                {
                    zone.PlayFxComplete();
                    CompletePattern();

                    m_PlayerController.PlaySuccess(() =>
                    {
                        // No new zone is started in the final second.
                        if (m_Hud.GameTimer.GetTimeLeft() > 1f)
                        {
                            ResetTaps();
                            GetRandomTarget(true);
                        }
                    });
                }
            }
        }

        void OnZoneTimerComplete()
        {
            LoseMultiplier();
            PlayTextFeedback(MinigameSuccess.Fail);
        }

        #endregion Gameplay

    }
}
