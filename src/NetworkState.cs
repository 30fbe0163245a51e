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
            this.AccessToken = string.Empty;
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
            this.State = state;
            this.Save();
        }

        /// <summary>Starts a session with the token the server gave at login.</summary>
        public void SetToken(string accessToken)
        {
            this.AccessToken = accessToken;
            this.LoggedIn = !string.IsNullOrEmpty(accessToken);
            this.Save();
        }

        /// <summary>Takes over the session of another copy of the account.</summary>
        public void SetTokens(NetworkState other)
        {
            this.AccessToken = other.AccessToken;
            this.LoggedIn = other.LoggedIn;
            this.State = other.State;
            this.Save();
        }

        /// <summary>Ends the session here; the account stays as it is.</summary>
        public void Logout()
        {
            this.AccessToken = string.Empty;
            this.LoggedIn = false;
            this.Save();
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
                { "s", ((int)this.State).ToJson() },
                { "t", this.AccessToken.ToJson() },
                { "l", this.LoggedIn.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("s", obj => this.State = obj.ToEnum<AccountState>());
            json.Try("t", obj => this.AccessToken = obj.String);
            json.Try("l", obj => this.LoggedIn = obj.Boolean);
        }
        #endregion
    }
}
