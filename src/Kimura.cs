using System;
using System.Collections.Generic;
using BestHTTP;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The game's client of the Kimura.360 server: each call goes out through the
    /// <see cref="Server"/>, and its answer ({ status, message, data }) is turned into the game's
    /// state and callbacks. The text of the last answer, or of the failure, is kept in
    /// <see cref="Message"/>.
    /// </summary>
    public partial class Kimura : MonoSingleton<Kimura>
    {
        #region Properties
        /// <summary>Whether play may use the server; off while it is in maintenance.</summary>
        public static bool Allow { get; set; } = true;

        /// <summary>Whether requests and answers are logged.</summary>
        public static bool AllowLogs { get; set; }

        /// <summary>The text of the last answer or failure, for display.</summary>
        public static string Message { get; private set; } = string.Empty;

        /// <summary>The player's name on the social platform used to sign in.</summary>
        public static string SocialId { get; set; }

        /// <summary>Seconds between two polls of a match.</summary>
        public static float FightPollTime { get; set; } = 2f;

        /// <summary>Whether the next login may load the server's save into the game; taken back once it is checked.</summary>
        public bool AllowDeserialise { get; set; }

        private static Server Server { get { return CanvasSingleton<Server>.Instance; } }
        #endregion

        #region Logging
        /// <summary>
        /// Logs a text at a level (0 info, 1 warning, 2 error): localised first when localise is
        /// set, printed when print is set, and kept as the <see cref="Message"/> when message is set.
        /// </summary>
        public void Log(int level, string text, bool print, bool localise, bool message)
        {
            if (localise)
            {
                text = Singleton<Localiser>.Instance.Localise(text);
            }
            if (message)
            {
                Message = text;
            }
            if (print)
            {
                if (level >= 2) { Debug.LogError(text); }
                else if (level == 1) { Debug.LogWarning(text); }
                else { Debug.Log(text); }
            }
        }
        #endregion

        #region Answers
        /// <summary>
        /// Reads an answer: keeps its message, then runs ok with its data when the status is 200 or
        /// 201, else refused with the status.
        /// </summary>
        private static Action<HTTPResponse> OnStatus(Action<JsonObject> ok, Action<StatusCode> refused)
        {
            return (response) =>
            {
                string text = response.DataAsText;
                JsonObject body = string.IsNullOrEmpty(text) ? new JsonObject() : text.ParseJson();
                body.Try("message", (m) => Message = m.String);
                StatusCode status = response.StatusCode.ToEnum<StatusCode>();
                if (status == StatusCode.Ok || status == StatusCode.Created)
                {
                    ok.AttemptInvoke(body["data"] ?? new JsonObject());
                }
                else
                {
                    refused.AttemptInvoke(status);
                }
            };
        }

        private static Action<HTTPResponse> On(Action<JsonObject> ok, Action refused)
        {
            return OnStatus(ok, (status) => refused.AttemptInvoke());
        }

        /// <summary>What runs when no answer came: the timeout text becomes the message.</summary>
        private Action Lost(Action fail)
        {
            return () =>
            {
                Log(1, "server-timeout", false, true, true);
                fail.AttemptInvoke();
            };
        }
        #endregion

        #region Account
        /// <summary>
        /// Logs in; the callback gets the account's save from the server, fail runs when the server
        /// refuses (no such account, wrong password) and timeout when no answer came.
        /// </summary>
        public void Login(string email, string password, Action<UserProfile> callback, Action fail, Action timeout)
        {
            Message = string.Empty;
            Server.Login(email, password, On((data) =>
            {
                UserProfile user = GameState.Load(data);
                user.Network.SetToken(data["token"].String);
                callback.AttemptInvoke(user);
            }, fail), Lost(timeout));
        }

        /// <summary>
        /// Makes the logged-in account the game's. The server's save is taken when the local one
        /// has no fighter, and the player chooses between them when both have fighters and differ;
        /// otherwise, or when the login may not load the server's save, the local save goes on
        /// under the account. The account is then stored on the server.
        /// </summary>
        public void CheckLogin(UserProfile user, Action callback, Action fail)
        {
            UserProfile local = GameState.User;
            bool load = AllowDeserialise;
            AllowDeserialise = false;
            // A guest's save has no id yet: the account made from it holds its fighter.
            bool same = local.Id == user.Id || (string.IsNullOrEmpty(local.Id) && local.ActiveFighter != null && user.Fighters.Exists((f) => f.Id == local.ActiveFighter.Id));
            bool differ = !same || local.Steps != user.Steps;
            if (load && differ && local.FighterIdCount > 0 && user.FighterIdCount > 0)
            {
                AccountMergeDialog dialog = CanvasSingleton<Dialogger>.Instance.AccountMerge();
                dialog.Initialise(user, (next) =>
                {
                    LoggedIn(user);
                    next.AttemptInvoke();
                }, callback);
                return;
            }
            if (load && local.FighterIdCount == 0)
            {
                MonoSingleton<GameState>.Instance.SetUser(user);
            }
            else
            {
                local.Network.SetTokens(user.Network);
            }
            LoggedIn(user);
            UpdateUserData(GameState.Document(), callback, fail);
        }

        /// <summary>The game's save, whichever it is, goes on as the account: its fighters are the account's, and the push id is asked for again to be sent with it.</summary>
        private void LoggedIn(UserProfile account)
        {
            GameState.User.Initialise(account.Id, account.Name);
            GameState.User.Fighters.ForEach((f) => f.Initialise(GameState.User));
            GameState.User.Network.SetState(AccountState.Active);
            Device.OnUserCreated();
        }

        /// <summary>The callback gets the question and id of the account when the name is taken; fail runs when it is free.</summary>
        public void CheckUsername(string username, Action<string, string> callback, Action fail, Action timeout)
        {
            Message = string.Empty;
            Server.CheckUsername(username, On((data) => callback.AttemptInvoke(data["question"].String ?? string.Empty, data["id"].String), fail), Lost(timeout));
        }

        /// <summary>Creates an account holding the local save.</summary>
        public void CreateAccount(string username, string email, string password, string question, string answer, Action callback, Action fail)
        {
            Message = string.Empty;
            Server.CreateAccount(GameState.Document(), username, email, password, question, answer, On((data) => callback.AttemptInvoke(), fail), Lost(fail));
        }

        /// <summary>Lets this platform's password into an account, given the answer to its question.</summary>
        public void MergeAccount(string userId, string password, string answer, Action callback, Action fail)
        {
            Message = string.Empty;
            Server.MergeAccount(userId, password, answer, On((data) => callback.AttemptInvoke(), fail), Lost(fail));
        }

        /// <summary>Links a social platform's id to the user's account.</summary>
        public void AddSocial(string socialId, string platform, Action callback, Action fail)
        {
            Server.AddSocial(GameState.User.Id, platform, socialId, On((data) => callback.AttemptInvoke(), fail), Lost(fail));
        }

        /// <summary>The callback gets the accounts linked to those ids of the platform.</summary>
        public void SearchUsersPlatform(string platform, List<string> ids, Action<JsonObject> callback, Action fail)
        {
            Server.SearchUsersPlatform(platform, ids, On(callback, fail), Lost(fail));
        }

        /// <summary>Stores the user document on the server while logged in.</summary>
        public void UpdateUserData(JsonObject document, Action callback, Action fail = null)
        {
            if (GameState.User.Network.LoggedIn)
            {
                Server.UpdateUserData(GameState.User.Id, document, On((data) => callback.AttemptInvoke(), fail), Lost(fail));
            }
        }
        #endregion
    }
}
