/*
 * Extends the standard top bar with the fighter's profile: avatar mugshot, level and experience
 * bar, user name, fighter nickname and a VIP or non-VIP block. Awake wires up the profile children
 * and an optional side menu, and once the tutorial is complete the options button opens that menu.
 * The mugshot is cached in a static field shared by all instances, so a new bar shows the last
 * loaded picture at once while a fresh load runs. Screenshotter.MugshotReady triggers that reload
 * while the object is enabled. SetTitle is overridden to do nothing, so this bar never shows a
 * title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity.Mmaf {
    public class FighterTopBar : StandardTopBar {

        #region Mugshot
        /// <summary>
        /// Shared across every instance of this bar and only ever replaced with a non-null sprite.
        /// </summary>
        private static Sprite s_Mugshot;
        #endregion
        #region Components
        private SideMenu m_SideMenu;
        #endregion
        #region Buttons
        private RectButton m_BtnProfile;
        #endregion
        #region UI
        private ProgressBar m_LevelBar;
        private RectTransform m_RectUip;
        private RectTransform m_RectVip;
        private Image m_ImgAvatar;
        private Image m_ImgVip;
        private List<Text> m_TxtUsername;
        private Text m_TxtNickname;
        private Text m_TxtLevel;
        #endregion

        #region Unity
        protected override void Awake() {
            base.Awake();
            // Replaces the alternative back button that TopBar found at "Left/Mmaf" with the one
            // at "Left/BtnSwitch", so TopBar's visibility and toggling logic now drives the switch
            // button.
            m_BtnBackAlt = m_RectRoot.FindComponent<RectButton>("Left/BtnSwitch");
            //  Profile
            var profile = m_RectRoot.FindRect("Left/Profile");
            m_BtnProfile = profile.GetComponent<RectButton>();
            m_LevelBar = profile.FindComponent<ProgressBar>("ExpBar");
            m_RectUip = profile.FindRect("Uip");
            m_RectVip = profile.FindRect("Vip");
            var avatar = profile.FindRect("Avatar");
            m_ImgAvatar = avatar.FindComponent<Image>("ImgBg");
            m_ImgVip = avatar.FindComponent<Image>("ImgFrame");
            // There is one label per block, and both get the name, so whichever block is active
            // shows it.
            m_TxtUsername = new List<Text>() {
                m_RectUip.FindComponent<Text>("TxtUsername"),
                m_RectVip.FindComponent<Text>("TxtUsername")
            };
            m_TxtNickname = profile.FindComponent<Text>("TxtNickname");
            m_TxtLevel = avatar.FindComponent<Text>("Level/Txt");
            //  Side Menu
            m_SideMenu = GetComponentInChildren<SideMenu>();
            if (m_SideMenu != null) {
                // Side menu choices are passed to OnSideMenuPressed, which raises TopBar's
                // SideMenu event.
                m_SideMenu.BtnPressed += OnSideMenuPressed;
            }
            // Empties m_SubPanels, inherited from the base panel, after base.Awake has run.
            m_SubPanels.Clear();
        }

        protected override void Start() {
            base.Start();
            // Calls the handler directly, so the avatar is filled in at start without waiting for
            // the event; the id argument is not used by the handler.
            OnMugshotReady(GameState.Fighter.Id);
        }

        void OnEnable() {
            Screenshotter.MugshotReady += OnMugshotReady;
        }

        void OnDisable() {
            Screenshotter.MugshotReady -= OnMugshotReady;
        }
        #endregion

        #region Methods/Public
        public override void SetTitle(string titleKey, string subtitleKey) {
            //  Leave blank, not used
        }

        public override void UpdateFields() {
            base.UpdateFields();
            var fighter = GameState.Fighter;
            var user = GameState.User;
            // Exactly one of the UIP and VIP blocks is active, and the VIP frame image follows the
            // VIP flag.
            m_RectUip.SetActive(!user.IsVip);
            m_RectVip.SetActive(user.IsVip);
            m_ImgVip.SetActive(user.IsVip);
            var currentLvl = fighter.State.Level;
            // The bar's maximum is the experience of the next level. For example, at level 4 the
            // maximum comes from level 5's info and the fill goes to the current Exp. When no
            // next-level info exists, 1 of 1 is shown as a full bar.
            var maxInfo = Data.Instance.Fighter.GetLevelInfo(currentLvl + 1);
            if (maxInfo != null) {
                m_LevelBar.SetMax(maxInfo.Exp);
                m_LevelBar.IncreaseTo(fighter.State.Exp);
            } else {
                m_LevelBar.SetMax(1);
                m_LevelBar.IncreaseTo(1);
            }

            //  Profile
            m_TxtUsername.ForEach(t => t.text = user.Name);
            m_TxtLevel.text = currentLvl.ToString(2);
            m_TxtNickname.text = fighter.Name;
        }

        public override void ToggleButtons(bool state) {
            base.ToggleButtons(state);
            m_BtnProfile.ToggleInteractable(state);
        }

        public override void DisableSideMenu() {
            base.DisableSideMenu();
            // Dropping the reference makes OnBtnOptions fall back to the base behaviour from then
            // on.
            m_SideMenu = null;
        }
        #endregion
        #region Methods/Callbacks

        public override void OnBtnOptions(Interaction eventData) {
            // With the tutorial done and a side menu present, the menu opens. Otherwise the base
            // runs, which raises the settings choice after the tutorial or TutorialOptions before
            // it.
            if (PrefabSingleton<TutorialManager>.Instance.IsComplete() && m_SideMenu != null) {
                m_SideMenu.OnBtnOpen(eventData);
            } else {
                base.OnBtnOptions(eventData);
            }
        }

        public void OnBtnProfile(Interaction eventData) {
            OnGoToProfile();
        }

        public void OnBtnSwitch(Interaction eventData) {
            //  To the user side
            OnBtnBack(eventData);
        }

        private void OnMugshotReady(string fighterId) {
            UpdateMugshotFromStatic();
            // The cached sprite is shown first, then a fresh load is requested. A null result
            // keeps the current picture, and a loaded one updates the shared cache for every bar.
            PrefabSingleton<Screenshotter>.Instance.LoadMugshot(sprite => {
                if (sprite != null) {
                    s_Mugshot = sprite;
                    UpdateMugshotFromStatic();
                }
            });
        }
        #endregion
        #region Private
        void UpdateMugshotFromStatic() {
            if (s_Mugshot != null) {
                m_ImgAvatar.sprite = s_Mugshot;
            }
        }
        #endregion
    }
}
