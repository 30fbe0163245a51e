// Plain stand-in of Google Play Games for Unity: Activate makes it Social.Active, and sign-in
// answers from the local test identity of the setting MMAF_TEST_IDENTITY ("id,name;..."),
// failing when none is set.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();
        readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return s_Instance; }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = s_Instance;
            return s_Instance;
        }

        public ILocalUser localUser
        {
            get { return m_LocalUser; }
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            m_LocalUser.Authenticate(callback);
        }

        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            m_LocalUser.Authenticate(callback);
        }

        public void SignOut()
        {
            m_LocalUser.SignOut();
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        string m_Id = string.Empty;
        string m_Name = string.Empty;

        public bool authenticated { get; private set; }
        public string id { get { return m_Id; } }
        public string userName { get { return m_Name; } }
        public bool underage { get { return false; } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
        /// <summary>
        /// In this stub image is always null and friends always empty, whereas the real local user
        /// gives the avatar and the friends loaded by LoadFriends.
        /// </summary>
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((success, error) => callback?.Invoke(success));
        }

        public void Authenticate(Action<bool, string> callback)
        {
            StandIn.Later(() =>
            {
                var identity = StandIn.Identity();
                if (identity == null)
                {
                    callback?.Invoke(false, "No test identity: the setting " + StandIn.IdentitySetting + " is not set");
                    return;
                }
                // Only the first entry of the setting signs in here; later entries are not read.
                m_Id = identity[0].Key;
                m_Name = identity[0].Value;
                authenticated = true;
                callback?.Invoke(true, null);
            });
        }

        public void LoadFriends(Action<bool> callback)
        {
            callback?.Invoke(authenticated);
        }

        internal void SignOut()
        {
            m_Id = m_Name = string.Empty;
            authenticated = false;
        }

        public override string ToString()
        {
            return authenticated ? "[" + m_Id + "] " + m_Name : "Local user (not signed in)";
        }
    }
}
