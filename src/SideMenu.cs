/*
 * A slide-in menu with one tile per SideMenuBtn value, except for whichever of Login or Logout
 * does not match the network state. Show turns input off, builds pooled tiles, plays "Show" and
 * turns input back on when the animation finishes. Hide turns input off, plays "Hide", then clears
 * the button tag, turns input on, returns the tiles to the pool and runs its callback. Choosing a
 * tile hides the menu first and raises BtnPressed only after the hide animation; choices made
 * while an animation is playing are dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {

    public class SideMenu : HudPanel {
        /// <summary>
        /// Set as ButtonManager's current tag while the menu opens, and cleared after the hide
        /// animation.
        /// </summary>
        public const string Tag = "SideMenu";

        #region Callbacks/Delegates
        public event Action<SideMenuBtn> BtnPressed = arg => {};
        #endregion
        #region Vars/Private
        private List<SideMenuTile> m_Buttons;
        private RectTransform m_Content;
        private ObjectLayout m_Layout;
        /// <summary>
        /// Tiles are taken from and returned to this pool, keyed by the type of their data.
        /// </summary>
        private Pool m_Pool;
        #endregion

        #region Unity
        protected override void Awake() {
            base.Awake();
            m_Animation = GetComponent<AnimationPlayer>();
            m_Layout = GetComponentInChildren<ObjectLayout>();
            m_Pool = GetComponentInChildren<Pool>();
            m_Buttons = new List<SideMenuTile>();
            m_Content = m_Layout.GetRect();
        }
        #endregion

        #region Methods/Public
        public override void Transition(TransitionType type, TransitionDirection direction, Action callback) {
            base.Transition(type, direction, callback);
        }
        #endregion
        #region Methods/Private

        private void Show() {
            Singleton<MMAFAnalytics>.Instance.Button("sideMenu:opened");
            // Input stays off for the whole show animation, so no tap is handled mid-transition.
            PrefabSingleton<ButtonManager>.Instance.SetCurrentTag(Tag);
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            RefreshButtons();
            m_Animation.Play("Show", () => {
                PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
            });
        }

        private void Hide(Action callback = null) {
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            m_Animation.Play("Hide", () => {
                PrefabSingleton<ButtonManager>.Instance.ClearCurrentTag();
                PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                DestroyButtons();
                callback.AttemptInvoke();
            });
        }

        private void DestroyButtons() {
            // Each tile is returned under its data type, the same key BuildButton used to get it;
            // then a fresh list replaces the old one.
            m_Buttons.ForEach(b => m_Pool.Return(b.gameObject, b.Data.GetType()));
            m_Buttons = new List<SideMenuTile>();
        }

        private void RefreshButtons() {
            DestroyButtons();
            // The layout is sized from the full enum count, 9 values, while GetButtonData returns
            // 8 after removing Login or Logout. Entries 0 to 6 take positions 0 to 6, and the
            // final entry, Credits, takes the layout's last position with data.Count as its index.
            var count = Utilities.GetCount<SideMenuBtn>();
            var layout = m_Layout.GetLayout(count);
            var data = GetButtonData();
            for (var i = 0; i < (data.Count - 1); i++) {
                var position = layout.Positions[i];
                var result = BuildButton(position, data[i], i);
                m_Buttons.Add(result);
            }
            var last = layout.Positions.Last();
            var resultLast = BuildButton(last, data.Last(), data.Count);
            // Only the final tile is re-anchored, with y set to 0.
            resultLast.GetRect().AnchorTo(y: 0);
            m_Buttons.Add(resultLast);
        }
        #endregion
        #region Methods/Callbacks
        public void OnBtnOpen(Interaction eventData) {
            Show();
        }

        public void OnBtnClose(Interaction eventData) {
            Hide();
        }

        private void OnTileSelected(ITile iTile) {
            var tile = iTile as SideMenuTile;
            OnBtnPressed(tile.Item.Btn);
        }

        private void OnBtnPressed(SideMenuBtn btn) {
            // Choices made during an animation, including the menu's own show or hide, are
            // ignored.
            if (!m_Animation.IsPlaying) {
                Hide(() => {
                    BtnPressed(btn);
                });
            }
        }

        private SideMenuTile BuildButton(Rect position, SideMenuData data, int index) {
            var go = m_Pool.GetNext(data.GetType());
            var tile = go.GetComponent<SideMenuTile>();
            tile.SetSelectedHandler(OnTileSelected);
            tile.SetParent(m_Content, position);
            tile.Initialise(data, index);
            return tile;
        }

        private static List<SideMenuData> GetButtonData() {
            var names = Utilities.GetValues<SideMenuBtn>();
            var network = GameState.User.Network;
            // An active, logged-in account hides Login; any other state hides Logout, so exactly
            // one of the two appears.
            if (network.State == AccountState.Active && network.LoggedIn) {
                names.Remove(SideMenuBtn.Login);
            } else {
                names.Remove(SideMenuBtn.Logout);
            }
            return names.Extract(b => new SideMenuData(b));
        }
        #endregion
    }
}
