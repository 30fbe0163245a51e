using System;
using System.IO;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Keeps the fighters' mugshots, images saved as "mugshots/&lt;fighter id&gt;.png" in
    /// the persistent data, and loads them as sprites.
    /// </summary>
    public class Screenshotter : PrefabSingleton<Screenshotter>
    {
        #region Events
        /// <summary>Raised with the fighter's id when a new mugshot of the fighter is saved.</summary>
        public static event Action<string> MugshotReady = arg => { };
        #endregion

        #region Methods
        /// <summary>Loads the mugshot of the current fighter.</summary>
        public void LoadMugshot(Action<Sprite> callback)
        {
            LoadMugshot(GameState.Fighter.Id, callback);
        }

        /// <summary>Loads the fighter's mugshot; null when there is none.</summary>
        public void LoadMugshot(string fighterId, Action<Sprite> callback)
        {
            string path = Path.Combine(Application.persistentDataPath, "mugshots", fighterId + ".png");
            Sprite sprite = null;

            if (File.Exists(path))
            {
                var texture = new Texture2D(2, 2);
                if (texture.LoadImage(File.ReadAllBytes(path)))
                {
                    sprite = texture.ToSprite();
                    sprite.name = fighterId;
                }
            }

            callback.AttemptInvoke(sprite);
        }
        #endregion
    }
}
