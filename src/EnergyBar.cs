/*
 * Shows the fighter's energy as a bar, with a cooldown countdown, a low-energy effect and an
 * optional popout that offers free energy. Awake subscribes to TimerManager's HudEvent, so the bar
 * also refreshes when an energy cooldown is reported, and Update redraws the timer text every
 * frame. UpdateFields does the full refresh. The popout needs four things at once:
 * TogglePopout(true), a finished tutorial, permission to watch video ads, and energy at or below
 * LowEnergy. Every path except OnEnergyUpdated is skipped while GameState.Fighter is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {

    public class EnergyBar : MonoBehaviour, ITopBar {

        /// <summary>
        /// The comparison is inclusive: with 2 energy or less the empty effect shows and the popout
        /// can appear, with 3 neither happens.
        /// </summary>
        private const int LowEnergy = 2;
        #region Prefabs
        [SerializeField] private UiEffect m_FxEnergyEmpty;
        #endregion
        #region Components
        private ProgressMaxBar m_EnergyBar;
        private RectTransform m_Transform;
        private RectTransform m_RectPopout;
        #endregion
        #region Buttons
        private RectButton m_Button;
        #endregion
        #region Texts
        private Text m_TxtEnergyTimer;
        #endregion
        #region Vars
        /// <summary>
        /// Written only by TogglePopout and false by default, so the popout stays hidden until a
        /// parent bar allows it.
        /// </summary>
        private bool m_AllowEnergyPopout;
        #endregion
        #region Callbacks/Delegates
        public event Action Pressed = () => {};
        #endregion
        #region Unity
        private void Awake() {
            m_EnergyBar = GetComponentInChildren<ProgressMaxBar>();
            m_Transform = transform.FindRect("Button");
            m_RectPopout = m_Transform.FindRect("BtnPopout");
            m_Button = m_Transform.GetComponent<RectButton>();
            m_TxtEnergyTimer = m_Transform.FindComponent<Text>("TxtTimer");

            // This lets the bar follow energy cooldown events between explicit UpdateFields calls.
            TimerManager.Instance.HudEvent += OnEnergyUpdated;
        }

        private void Update() {
            UpdateEnergyTimerText();
        }
        #endregion

        #region Methods/Public
        public void UpdateFields() {
            if (GameState.Fighter != null) {
                // The starting energy is read once, and that value drives both the empty effect
                // and the popout check below.
                int fromEnergy = GameState.Fighter.Energy.Current;
                m_EnergyBar.UpdateToCurrent(GameState.Fighter.Energy);
                m_FxEnergyEmpty.SetActive(fromEnergy <= LowEnergy);
                // Null-checked so a prefab without a "BtnPopout" child still refreshes.
                if (m_RectPopout != null) {
                    m_RectPopout.SetActive(ShouldShowEnergyPopout(fromEnergy));
                }
                UpdateEnergyTimerText();
            }
        }
        
        public void EnableTutorialMode() {
            m_Button.ToggleInteractable(false);
        }

        public void TogglePopout(bool state) {
            m_AllowEnergyPopout = state;
        }

        public void ToggleInteractable(bool state) {
            m_Button.ToggleInteractable(state);
        }

        public void ToggleButton(bool state) {
            m_Button.Toggle(state);
        }
        #endregion
        #region Methods/Callbacks
        public void OnBtnEnergyPopout(Interaction eventData) {
            IncentiveManager.UsedEnergyPopout = true;
            // Sets the popout flag first, then passes UpdateFields as the callback, so the bar can
            // redraw after the free energy request.
            IncentiveManager.OnFreeCurrency(CurrencyType.Energy, UpdateFields);
        }

        public void OnBtnEnergy(Interaction eventData) {
            Pressed.AttemptInvoke();
        }
        #endregion
        #region Methods/Private

        private void UpdateEnergyTimerText() {
            if (GameState.Fighter != null) {
                var cooldown = GameState.Fighter.State.EnergyCooldown;
                // If the cooldown is complete but TimerManager holds no timer with its id, the
                // fighter's cooldowns are re-added and an error is logged. This check runs every
                // frame for as long as the condition holds.
                if (cooldown != null && cooldown.IsComplete() && MonoSingleton<TimerManager>.Instance.FindById(cooldown.Id) == null) {
                    GameState.Fighter.AddCooldownsToManager();
                    Debug.LogError("Timers gone out of sync");
                }
                // The timer label is visible only while an energy cooldown exists.
                m_TxtEnergyTimer.SetActive(cooldown != null);
                if (cooldown != null) {
                    // The remaining time is formatted as minutes and seconds. For example, 90
                    // seconds left gives "01:30", which goes into the localised "energy-countdown"
                    // text and is then upper-cased.
                    var timeLeft = cooldown.Expire.TimeRemaining().ToString(@"mm\:ss");
                    m_TxtEnergyTimer.LocaliseText("energy-countdown", timeLeft);
                    m_TxtEnergyTimer.ToUpper();
                } else {
                    m_TxtEnergyTimer.text = string.Empty;
                }
            }
        }

        private bool ShouldShowEnergyPopout(int energy) {
            var user = GameState.User;
            var isLowEnergy = energy <= LowEnergy;
            var allowed = user.CanWatchVideoAds();
            var tutorialEnded = PrefabSingleton<TutorialManager>.Instance.IsComplete();
            // All four conditions must hold. For example, low energy alone does not show the
            // popout while the tutorial is still running.
            return m_AllowEnergyPopout && tutorialEnded && allowed && isLowEnergy;
        }

        private void OnEnergyUpdated(Cooldown cd) {
            // Cooldowns of any other type are ignored; only the bar is redrawn here, not the
            // effect or the popout.
            if (cd.Type == CooldownType.Energy) {
                m_EnergyBar.UpdateToCurrent(GameState.Fighter.Energy);
            }
        }
        #endregion
    }
}
