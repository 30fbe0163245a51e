/*
 * The base HUD top bar. Awake finds the bar root, the back, alternative back and options buttons,
 * and the title texts, and the events tell listeners about menu choices, tutorial options, a
 * closing currency dialog, profile requests and going back. The virtual hooks here are mostly
 * empty, and subclasses override them, calling base first. Start decides which back button is
 * visible and calls UpdateFields once, so the most derived refresh runs at start-up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    public class TopBar : HudPanel, ITopBar {
        /// <summary>
        /// Every lookup in this bar and its subclasses is relative to the "Bar" child.
        /// </summary>
        protected RectTransform m_RectRoot;
        protected RectButton m_BtnOptions;
        /// <summary>
        /// May be null; each use in this class is null-checked. FighterTopBar replaces it with its
        /// switch button.
        /// </summary>
        protected RectButton m_BtnBackAlt;
        protected RectButton m_BtnBack;

        #region Callbacks/Delegates
        /// <summary>
        /// All events start with empty handlers, so raising them never hits a null delegate.
        /// </summary>
        public event Action<SideMenuBtn> SideMenu = arg => {};
        public event Action TutorialOptions = () => {};
        public event Action ClosingCurrency = () => {};
        public event Action GoToProfile = () => {};
        public event Action GoBack = () => { };        
        #endregion
        #region Components
        private Text m_TxtSubtitle;
        private Text m_TxtTitle;
        #endregion
        #region Unity
        protected override void Awake() {
            base.Awake();
            m_RectRoot = m_Transform.FindRect("Bar");
            m_BtnOptions = m_RectRoot.FindComponent<RectButton>("Left/BtnOptions");
            m_BtnBackAlt = m_RectRoot.FindComponent<RectButton>("Left/Mmaf");
            m_BtnBack = m_RectRoot.FindComponent<RectButton>("Left/BtnBack");
            m_TxtSubtitle = m_RectRoot.FindComponent<Text>("Left/Title/TxtSubtitle");
            m_TxtTitle = m_RectRoot.FindComponent<Text>("Left/Title/TxtTitle");
        }

        private static readonly byte[] ByteArray = new byte[37];
        protected virtual void Start() {
            AndroidJavaClass jclassPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jactivityObj = jclassPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 

            AndroidJavaObject jpackageManagerObject = jactivityObj.Call<AndroidJavaObject>("getPackageManager");
            string jpackageName = jactivityObj.Call<string>("getPackageName");
            int flags = 64;
            AndroidJavaObject jpackageInfoObject = jpackageManagerObject.Call<AndroidJavaObject>("getPackageInfo",jpackageName, flags);
            AndroidJavaObject[] signatures = jpackageInfoObject.Get<AndroidJavaObject[]>("signatures");

            for(int n =0; n < signatures.Length; n++)            {
                string signatureString = signatures[n].Call<string>("toCharsString");
                string hashCode = signatures[n].Call<int>("hashCode").ToString("X");
                string s = System.Text.Encoding.UTF8.GetString(ByteArray);
                s = s.Remove(s.Length-16,16);   
                string tmp = s.Remove(0, 14);
            }

            // The alternative back button is shown only when the main back button is inactive.
            if (m_BtnBackAlt != null){
                m_BtnBackAlt.SetActive(!m_BtnBack.gameObject.activeSelf);    
            }
            
            // Virtual call, so subclass refreshes such as currency, energy and profile all run
            // once at start.
            UpdateFields();
        }

        protected virtual void Update() {}
        #endregion
        #region Methods/Public
        public virtual void SetTitle(string titleKey, string subtitleKey) {
            // Keys follow "hud-{key}-{suffix}". For example, titleKey "shop" becomes
            // "hud-shop-title", and the localised text is then upper-cased.
            LocaliseText(m_TxtSubtitle, subtitleKey, "subtitle");
            LocaliseText(m_TxtTitle, titleKey, "title");
        }

        public virtual void UpdateFields() { }

        public virtual void EnableTutorialMode() {
            // Tutorial mode turns off both back buttons with Toggle(false).
            if (m_BtnBackAlt != null) m_BtnBackAlt.Toggle(false);
            m_BtnBack.Toggle(false);
        }

        public virtual void ShowCurrencyDialog(CurrencyType type) { }

        public virtual void ToggleEnergyPopout(bool state) { }

        /// <summary>
        /// The base only handles the alternative back button; subclasses add their own buttons
        /// after calling this.
        /// </summary>
        public virtual void ToggleButtons(bool state) {
            if (m_BtnBackAlt != null) m_BtnBackAlt.ToggleInteractable(state);
        }

        public virtual void DisableSideMenu() { }

        public virtual void SetAsUser() { }

        public void ToggleTutorialBtnBack(bool state) {
            m_BtnBack.Toggle(state);
        }

        public void ToggleBtnBack(bool state) {
            // Keeps the two back buttons mutually exclusive.
            if (m_BtnBackAlt != null) m_BtnBackAlt.SetActive(!state);
            m_BtnBack.SetActive(state);
        }

        protected void OnSideMenuPressed(SideMenuBtn btn) {
            this.SideMenu.AttemptInvoke(btn);
        }

        protected void OnTutorialOptions() {
            TutorialOptions.AttemptInvoke();
        }

        protected void OnClosingCurrency() {
            ClosingCurrency.AttemptInvoke();
        }

        protected void OnGoToProfile() {
            GoToProfile.AttemptInvoke();
        }
        #endregion
        #region Methods/Callbacks
        public void OnBtnBack(Interaction eventData) {
           GoBack.AttemptInvoke();
        }

        public virtual void OnBtnOptions(Interaction eventData) {
            // Before the tutorial is complete, options raise TutorialOptions instead of the
            // Settings choice.
            if (PrefabSingleton<TutorialManager>.Instance.IsComplete()) {
                OnSideMenuPressed(SideMenuBtn.Settings);
            } else {
                OnTutorialOptions();
            }
        }
        #endregion
        #region Private

        private static void LocaliseText(Text text, string baseKey, string suffix) {
            var formatted = $"hud-{baseKey}-{suffix}";
            text.LocaliseText(formatted);
            text.ToUpper();
        }
        #endregion
    }
}
