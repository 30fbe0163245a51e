using System;
using LanbeTia.Unity.Mmaf;
using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// The base of an item of game data: an id and a display name.
    /// </summary>
    public class GameData : IGameData
    {
        #region Fields
        protected string m_Id;
        protected string m_Name;
        #endregion

        #region Constructors
        public GameData()
        {
        }

        public GameData(string id, string name)
        {
            m_Id = id;
            m_Name = name;
        }
        #endregion

        #region Properties
        public virtual string Id { get { return m_Id; } }
        public virtual string Name { get { return m_Name; } }

        /// <summary>The name of the item's icon.</summary>
        public virtual string SpriteId { get { return Id; } }
        #endregion

        #region Methods
        /// <summary>Loads the item's icon, "Icons/" + SpriteId + suffix, on the host; a <see cref="SpriteLoader"/>.</summary>
        public void LoadImage(MonoBehaviour host, Action<Sprite> callback, string suffix)
        {
            string path = "Icons/" + SpriteId + (suffix ?? string.Empty);
            Assets.LoadAsset(host, "icons", path, callback);
        }
        #endregion
    }
}
