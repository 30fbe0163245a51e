using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user's account state and server session: the access token sent with each request while
    /// logged in.
    /// </summary>
    public class NetworkState : UserSaveState
    {
        #region Constructors
        public NetworkState()
        {
            AccessToken = string.Empty;
        }
        #endregion

        #region Properties
        public AccountState State { get; private set; }
        public string AccessToken { get; private set; }
        public bool LoggedIn { get; private set; }
        #endregion

        #region Methods
        public void SetState(AccountState state)
        {
            State = state;
            Save();
        }

        /// <summary>Starts a session with the token the server gave at login.</summary>
        public void SetToken(string accessToken)
        {
            AccessToken = accessToken;
            LoggedIn = !string.IsNullOrEmpty(accessToken);
            Save();
        }

        /// <summary>Takes over the session of another copy of the account.</summary>
        public void SetTokens(NetworkState other)
        {
            AccessToken = other.AccessToken;
            LoggedIn = other.LoggedIn;
            State = other.State;
            Save();
        }

        /// <summary>Ends the session here; the account stays as it is.</summary>
        public void Logout()
        {
            AccessToken = string.Empty;
            LoggedIn = false;
            Save();
        }

        /// <summary>Asks the server whether the session is still accepted.</summary>
        public void IsLoggedIn(Action<bool> callback)
        {
            CanvasSingleton<Server>.Instance.GetUserData(GameState.User.Id, r => callback(r.IsSuccess), () => callback(false));
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "s", ((int)State).ToJson() },
                { "t", AccessToken.ToJson() },
                { "l", LoggedIn.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("s", obj => State = obj.ToEnum<AccountState>());
            json.Try("t", obj => AccessToken = obj.String);
            json.Try("l", obj => LoggedIn = obj.Boolean);
        }
        #endregion
    }
}
