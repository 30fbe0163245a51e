// Plain stand-in of Prime31's Facebook plugin: sign-in answers from the local test identity of the
// setting MMAF_TEST_IDENTITY ("id,name;friendId,friendName;..."), and fails when none is set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class Facebook
    {
        static readonly Facebook s_Instance = new Facebook();

        public static Facebook instance
        {
            get { return s_Instance; }
        }

        /// <summary>The signed-in user, then their friends; null with no session.</summary>
        internal List<KeyValuePair<string, string>> Session { get; set; }

        public void graphRequest(string graphPath, Action<string, object> completionHandler)
        {
            var session = Session;
            StandIn.Later(() =>
            {
                if (session == null)
                {
                    completionHandler("No open session", null);
                }
                else if (graphPath != "me")
                {
                    completionHandler("Unsupported graph path: " + graphPath, null);
                }
                else
                {
                    completionHandler(null, new JsonObject { { "id", session[0].Key }, { "name", session[0].Value } });
                }
            });
        }

        public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
        {
            var session = Session;
            StandIn.Later(() =>
            {
                if (session == null)
                {
                    completionHandler("No open session", null);
                    return;
                }
                var result = new FacebookFriendsResult { data = new List<FacebookFriend>() };
                for (int i = 1; i < session.Count; i++)
                {
                    result.data.Add(new FacebookFriend { id = session[i].Key, name = session[i].Value });
                }
                completionHandler(null, result);
            });
        }

        /// <summary>Answers a blank picture.</summary>
        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            StandIn.Later(() => completionHandler(new Texture2D(50, 50) { name = userId }));
        }
    }

    public static class FacebookCombo
    {
        /// <summary>
        /// Empty in this stub, unlike Prime31's init, which starts the Facebook SDK.
        /// </summary>
        public static void init()
        {
        }

        public static bool isSessionValid()
        {
            return Facebook.instance.Session != null;
        }

        public static void logout()
        {
            Facebook.instance.Session = null;
        }

        /// <summary>
        /// The permissions are ignored: the session comes straight from the test identity with no
        /// Facebook dialog, while Prime31's plugin asks the user to grant them.
        /// </summary>
        public static void loginWithReadPermissions(string[] permissions)
        {
            StandIn.Later(() =>
            {
                Facebook.instance.Session = StandIn.Identity();
                FacebookManager.RaiseLogin(Facebook.instance.Session != null);
            });
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;

        internal static void RaiseLogin(bool opened)
        {
            if (opened)
            {
                sessionOpenedEvent?.Invoke();
            }
            else
            {
                loginFailedEvent?.Invoke(new P31Error("No test identity: the setting " + StandIn.IdentitySetting + " is not set"));
            }
        }
    }

    public class FacebookFriendsResult
    {
        public List<FacebookFriend> data;
    }

    public class FacebookFriend
    {
        public string id;
        public string name;
    }

    /// <summary>A JSON object as Prime31 parses it.</summary>
    public class JsonObject : Dictionary<string, object>
    {
    }

    public class P31Error
    {
        public P31Error(string message)
        {
            this.message = message;
        }

        public string message { get; private set; }
    }
}
