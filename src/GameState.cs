using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Holds the player's account and its active fighter. The user document, laid out as the
    /// server stores it ({ "user": {...}, "fighters": [ { "&lt;id&gt;": {...} } ] }), is kept in
    /// the PlayerPrefs and read back on the next start.
    /// </summary>
    public class GameState : MonoSingleton<GameState>
    {
        #region Constants
        private const string CacheKey = "user-cache";
        #endregion

        #region Properties
        public static UserProfile User { get; private set; }

        /// <summary>The user's active fighter, or null while there is none.</summary>
        public static FighterProfile Fighter { get { return User == null ? null : User.ActiveFighter; } }

        /// <summary>Whether the reward messages have been checked for auto-claims this session.</summary>
        public static bool AttemptedReward { get; set; }
        #endregion

        #region Methods
        /// <summary>Loads the cached user, or starts a new one when nothing is cached.</summary>
        public void Initialise()
        {
            var text = PlayerPrefs.GetString(CacheKey, string.Empty);
            SetUser(string.IsNullOrEmpty(text) ? new UserProfile() : Load(text.ParseJson()));
        }

        /// <summary>Makes the user the game's own and activates its saved fighter.</summary>
        public void SetUser(UserProfile user)
        {
            User = user;
            if (user.Fighters.Count > 0)
            {
                user.SetActiveFighter();
            }
            Device.OnUserCreated();
        }

        /// <summary>Builds a user from a user document, with its fighters.</summary>
        public static UserProfile Load(JsonObject document)
        {
            var user = document["user"].To<UserProfile>();
            user.DeserialiseFighters(document["fighters"]);
            user.OnDeserialised();
            return user;
        }

        /// <summary>The user document of the current user and all its fighters.</summary>
        public static JsonObject Document()
        {
            return new Dictionary<string, JsonObject>
            {
                { "user", User.Serialise() },
                { "fighters", User.Fighters.Extract(f => f.Serialise()).ToJson() },
            }.ToJson();
        }

        /// <summary>
        /// Writes the user document to the PlayerPrefs; with replace the stored file is rewritten
        /// at once rather than when the application quits.
        /// </summary>
        public static void SaveToCache(bool replace)
        {
            if (User != null)
            {
                PlayerPrefs.SetString(CacheKey, Document().ToString());
                if (replace)
                {
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>Sends the user document to the server; the callback runs once it is stored.</summary>
        public static void SaveToServer(Action callback = null)
        {
            if (User != null)
            {
                Kimura.Instance.UpdateUserData(Document(), callback);
            }
        }
        #endregion
    }
}
