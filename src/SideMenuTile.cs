/*
 * A tile for one side menu entry, showing an icon taken from the serialized sprite set and the
 * entry's localised name. SideMenuData wraps a SideMenuBtn as GameData: its Id is the lower-cased
 * enum name, for example "achievements", and its Name is the enum's localised string.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {
    public class SideMenuTile : Tile<SideMenuData> {

        #region Prefabs
        [SerializeField] private SideMenuSprites m_Sprites;
        #endregion
        #region Components
        private UnityEngine.UI.Image m_ImgIcon;
        private UnityEngine.UI.Text m_TxtName;
        #endregion
        #region Unity
        /// <summary>
        /// Looks up the child components here so they exist before PopulateWith fills them.
        /// </summary>
        protected override void Awaken() {
            base.Awaken();
            m_ImgIcon = m_Transform.FindComponent<UnityEngine.UI.Image>("ImgIcon");
            m_TxtName = m_Transform.FindComponent<UnityEngine.UI.Text>("Txt");
        }
        #endregion

        #region Methods/Protected
        protected override void PopulateWith(SideMenuData data) {
            // The icon is chosen by the button value itself, not by the tile's index.
            m_ImgIcon.sprite = m_Sprites.GetImage(data.Btn);
            m_TxtName.text = data.Name;
        }
        #endregion
    }

    public class SideMenuData : GameData {

        #region Vars/Public
        public SideMenuBtn Btn { get; private set; }
        #endregion
        #region Vars/Public Overrides
        public override string Id => Btn.ToString().ToLower();
        public override string Name => Btn.ToLocalisedString();
        #endregion

        public SideMenuData(SideMenuBtn btn) {
            Btn = btn;
        }
    }
}
