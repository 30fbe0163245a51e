using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A tile with an icon of its item, loaded when the tile is filled unless the subclass
    /// loads it itself.
    /// </summary>
    public abstract class IconTile<T> : Tile<T> where T : GameData
    {
        #region Fields
        protected Image m_ImgIcon;
        #endregion

        #region Properties
        /// <summary>The path of the icon image below the tile's content.</summary>
        protected virtual string ImgIconPath
        {
            get { return "ImgIcon"; }
        }

        protected virtual bool AutoLoadIcon
        {
            get { return true; }
        }
        #endregion

        #region Methods
        protected override void Awaken()
        {
            base.Awaken();
            m_ImgIcon = m_Transform.FindComponent<Image>(ImgIconPath);
        }

        protected override void PopulateWith(T data)
        {
            if (AutoLoadIcon)
                LoadIcon(data);
        }

        /// <summary>Loads the item's icon (its variant of that suffix) into the icon image.</summary>
        protected void LoadIcon(T data, string suffix = null)
        {
            m_ImgIcon.LoadAndApplyIcon(data.SpriteId, data.LoadImage, null, suffix, this);
        }
        #endregion
    }
}
