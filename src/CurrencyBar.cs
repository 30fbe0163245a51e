/*
 * Shows the user's hard and soft currency amounts on a clickable bar and forwards clicks through
 * the Pressed event. Awake looks up every child by path under "Button", so UpdateFields,
 * ToggleInteractable and EnableTutorialMode only work once Awake has run. Each UpdateFields call
 * reads GameState.User again and rewrites both labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    public class CurrencyBar : MonoBehaviour, ITopBar {

        /// <summary>
        /// Upper limit for the displayed figure: larger balances show as 9999999 and negative
        /// balances show as 0, because Current is clamped before it is formatted.
        /// </summary>
        protected const int MaxCurrencyDisplay = 9999999;
        #region Components
        private RectTransform m_Transform;
        private RectTransform m_RectHard;
        private RectTransform m_RectSoft;
        #endregion
        #region Buttons
        private RectButton m_Button;
        private Image m_ImgOverlay;
        #endregion
        #region Texts
        private Text m_TxtHard;
        private Text m_TxtSoft;
        #endregion

        #region Callbacks/Delegates
        /// <summary>
        /// Starts with an empty handler, so the event has a delegate even when nothing has
        /// subscribed.
        /// </summary>
        public event Action Pressed = () => {};
        #endregion

        #region Unity
        private void Awake() {
            m_Transform = transform.FindRect("Button");
            m_RectHard = m_Transform.FindRect("Hard");
            m_RectSoft = m_Transform.FindRect("Soft");
            m_Button = m_Transform.GetComponent<RectButton>();
            m_ImgOverlay = m_Transform.FindComponent<Image>("Add/ImgOverlay");
            // The overlay starts hidden, and ToggleInteractable is the only code that shows it
            // again.
            m_ImgOverlay.SetActive(false);
            m_TxtHard = m_RectHard.FindComponent<Text>("Txt");
            m_TxtSoft = m_RectSoft.FindComponent<Text>("Txt");
        }
        #endregion
        #region Methods/Public

        public void UpdateFields() {
            SetCurrencyText(m_RectHard, m_TxtHard, GameState.User.Hard);
            SetCurrencyText(m_RectSoft, m_TxtSoft, GameState.User.Soft);
        }

        public void EnableTutorialMode() {
            m_Button.Toggle(false);
        }

        public void ToggleInteractable(bool state) {
            m_Button.ToggleInteractable(state);
            // The overlay is shown exactly when the button is made non-interactable, and hidden
            // when it is enabled.
            m_ImgOverlay.SetActive(!state);
        }
        #endregion
        #region Methods/Callbacks
        public void OnBtnCurrency(Interaction eventData) {
            Pressed.AttemptInvoke();
        }
        #endregion
        #region Methods/Private

        private static void SetCurrencyText(RectTransform parent, Text text, CurrencyState state) {
            // Example: a balance of 12345678 clamps to 9999999 and "N0" prints it with group
            // separators and no decimals, such as "9,999,999" under an English culture.
            text.text = state.Current.Clamp(0, MaxCurrencyDisplay).ToString("N0");
            // The parent is resized after the text changes, so its width follows the new label
            // length.
            parent.StretchToFitWidth(text, 2f);
        }
        #endregion
    }
}
