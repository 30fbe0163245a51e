/*
 * Implements the Facebook base class on devices through the Prime31 plugin. Login runs as a chain
 * of events: AttemptLogin asks for read permissions, the session-opened event triggers a graph
 * request for "me", and that reply registers the Base64-encoded Facebook id with Kimura. Each
 * failing step ends the chain with its own FacebookLoginStatus through InvokeLoginCallback.
 * Loading friends fetches the friend list and loads each profile image. It then searches Kimura
 * for game users by the encoded ids and attaches their user ids before handing the list to the
 * caller.
 */
namespace LanbeTia.Unity.Mmaf
{
    using System.Collections.Generic;
    using Prime31;
    using LanbeTia.Unity.Json;
    using UnityEngine;

    public class DeviceFacebook : Facebook
    {
        public DeviceFacebook()
        {
            // These event subscriptions drive the rest of the login chain.
            Prime31.FacebookManager.sessionOpenedEvent += OnSessionOpened;
            Prime31.FacebookManager.loginFailedEvent += OnLoginFailed;
        }

        #region Overrides
        ////Functions////
        public override void Initialise()
        {
            FacebookCombo.init();
        }

        public override bool IsSessionValid()
        {
            return FacebookCombo.isSessionValid();
        }

        public override void Logout()
        {
            FacebookCombo.logout();
        }

        ////Requests////

        protected override void AttemptLogin()
        {
            string[] readPermissions = { "email", "user_friends" };
            FacebookCombo.loginWithReadPermissions(readPermissions);
        }
        protected override void AttemptLoadFriends(FacebookFriendHandler callback)
        {
            Prime31.Facebook.instance.getFriends((error, result) => OnFacebookFriendsRetrieved(error, result, callback));
        }

        protected override void AttemptLoadProfileImage(string facebookId, System.Action<Texture2D> callback)
        {
            Prime31.Facebook.instance.fetchProfileImageForUserId(facebookId, callback);
        }

        #endregion

        #region Login

        private void OnSessionOpened()
        {
            Debug.Log("Login Attempted");
            // An open session alone does not finish the login; the reply to the "me" request does.
            Prime31.Facebook.instance.graphRequest("me", OnGraphMeReceived);
        }

        private void OnLoginFailed(P31Error error)
        {
            Debug.Log("Login Failed : " + error.message);
            InvokeLoginCallback(FacebookLoginStatus.LoginFail, null);
        }

        private void OnGraphMeReceived(string error, object result)
        {
            if (string.IsNullOrEmpty(error))
            {
                // Without a logged-in game user there is nothing to attach the Facebook id to, so
                // this case is reported as MergeFail.
                if (GameState.User != null)
                {
                    var jsonObject = result as Prime31.JsonObject;
                    // The graph id is Base64-encoded, matching Friend.EncodedId, and this encoded
                    // form is what Success reports to the login callback.
                    string id = (((Dictionary<string, object>)(jsonObject))["id"]).ToString().EncodeStringToBase64();

                    MonoSingleton<Kimura>.Instance.AddSocial(id, "facebook", () => OnMergeSuccess(id), OnMergeFail);
                }
                else
                {
                    OnMergeFail();
                }
            }
            else
            {
                Debug.LogError(error);

                InvokeLoginCallback(FacebookLoginStatus.GraphFail, null);
            }
        }

        private void OnMergeSuccess(string id)
        {
            InvokeLoginCallback(FacebookLoginStatus.Success, id);
        }

        private void OnMergeFail()
        {
            InvokeLoginCallback(FacebookLoginStatus.MergeFail, null);
        }

        #endregion

        #region Friends

        private void OnFacebookFriendsRetrieved(string error, object result, FacebookFriendHandler callback)
        {
            if (string.IsNullOrEmpty(error))
            {
                var friendResults = result as FacebookFriendsResult;

                List<Friend> friends = new List<Friend>();

                if (friendResults != null)
                {
                    // Friends are built with encodeUsername false, so EncodedId is the Base64 form
                    // of the Facebook id used in the later search.
                    friends = friendResults.data.Extract(d => new Friend(d.id, d.name, false));
                }

                // The task is created with the friend count and the Kimura search step; each image
                // load below calls Increment once.
                Task task = new Task(friends.Count, () =>
                {
                    var encodedFacebookIds = friends.Extract(f => f.EncodedId);

                    MonoSingleton<Kimura>.Instance.SearchUsersPlatform("facebook", encodedFacebookIds, (users) => OnMmaFriendsRetrieved(friends, users, callback), () => OnFacebookFriendsFailed(callback));
                });

                for (int i = 0; i < friends.Count; ++i)
                {
                    Friend friend = friends[i];

                    DependantSingleton<Facebook>.Instance.LoadProfileImage(friend.Id, (tex) =>
                    {
                        // Increment runs whether or not a texture came back.
                        if (tex != null)
                        {
                            friend.SetTexture(tex);
                        }

                        task.Increment();
                    });
                }
            }
            else
            {
                Debug.LogError(error);
                OnFacebookFriendsFailed(callback);
            }
        }

        private void OnMmaFriendsRetrieved(List<Friend> friends, LanbeTia.Unity.Json.JsonObject users, FacebookFriendHandler callback)
        {
            for (int i = 0; i < users.Count; i++)
            {
                LanbeTia.Unity.Json.JsonObject user = users[i];

                string userId = user["_id"].String;


                // Kimura returns the encoded id, so it is decoded back to the raw Facebook id to
                // match Friend.Id.
                string facebookId = user["facebookID"].String.DecodeStringFromBase64();

                Friend friend = friends.Find(f => f.Id == facebookId);

                if (friend != null)
                {
                    friend.SetUserId(userId);
                }
                else
                {
                    // A friend with no match keeps a null UserId but is still passed to the
                    // callback.
                    Debug.LogWarning("Could not find friend with Facebook id: " + facebookId);
                }
            }

            // The whole list is returned, including friends who are not game users.
            callback(friends);
        }

        private void OnFacebookFriendsFailed(FacebookFriendHandler callback)
        {
            // A failure reports an empty list, so to the caller an error and a friend list with no
            // entries look the same.
            callback(new List<Friend>());
        }
        #endregion
    }
}
