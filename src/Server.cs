/*
 * Sends requests to the game's backend through a single Server component and shows a network icon
 * while they run. Each public wrapper builds a TempNugget with a CallType, a success callback and
 * a fail action. It gives the nugget a request from one of the nugget's Get, Post, Put, Delete,
 * Head or Lock builders, then hands it to SendMessage. SendMessage refuses the call when
 * Kimura.Allow is false and the user is not logged in. It runs CheckNetwork first when
 * HasConnection is false, and otherwise applies the master lock before SpawnNugget records the
 * nugget in Nuggets and sends it. StartMaintenance disallows sending and re-checks the server
 * until it answers with an OK status.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using BestHTTP;

using LanbeTia.Unity.Components;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;

namespace LanbeTia.Unity.Mmaf
{
    public class Server : CanvasSingleton<Server>
    {
        /// <summary>
        /// Sent as the platform form field by Login, CreateAccount and MergeAccount, and passed to
        /// the Config path builder by GetConfig.
        /// </summary>
        private const string Platform = "google";

        #region Fields
        /// <summary>
        /// Icon found under the child named Standard in Awake; ToggleIconStyle activates it
        /// whenever combat is false.
        /// </summary>
        private NetworkIcon m_NetworkIcon = null;
        /// <summary>
        /// Icon found under the child named Combat in Awake; ToggleIconStyle activates it only when
        /// combat is true.
        /// </summary>
        private NetworkIcon m_CombatIcon = null;
        /// <summary>
        /// Master lock: while true, SendMessage rejects every request whose ignoreLock is false. A
        /// locking send sets it, and nothing in this class clears it when that request ends; only
        /// Awake, RemoveAllNuggets and direct ToggleMasterLock(false) calls clear it.
        /// </summary>
        private bool m_MasterLock = false;
        #endregion  // Fields

        #region Properties
        protected override int Order { get { return 100; } }
        /// <summary>
        /// Every nugget passed to SpawnNugget is appended here. GetNugget, GetNuggets and
        /// CheckForNuggetType search it by CallType, and RemoveAllNuggets stops matches without
        /// taking them out of the list.
        /// </summary>
        public List<TempNugget> Nuggets { get; private set; }
        public string ServerName { get; private set; }
        /// <summary>
        /// Set true only by a successful CheckNetwork, and false by a failed one or by Start;
        /// SendMessage runs CheckNetwork first whenever it is false.
        /// </summary>
        public bool HasConnection { get; private set; }
        #endregion  // Properties

        // Methods

        #region MonoBehaviour Methods
        public void Awake()
        {
            // Clears the lock before anything can send, so Start sees it set only if a locking
            // request went out between Awake and Start.
            this.ToggleMasterLock(false);
            // Created here so the list exists before Start and before any SpawnNugget call that
            // follows Awake.
            this.Nuggets = new List<TempNugget>();
            // Both icons are looked up by child name; every icon method below works on these two
            // fields together.
            this.m_NetworkIcon = this.transform.FindComponent<NetworkIcon>("Standard");
            this.m_CombatIcon = this.transform.FindComponent<NetworkIcon>("Combat");
        }

        private void Start()
        {
            // Start resets the connection flag, so the first request that passes the Kimura.Allow
            // test goes through CheckNetwork before it is sent.
            this.SetServerName("Kimura.360");
            this.ToggleConnection(false);
            // Icons are hidden only when no locking request has set the lock since Awake, so an
            // icon shown by such a request stays visible.
            if (this.m_MasterLock == false)
            {
                this.m_NetworkIcon.Toggle(false);
                this.m_CombatIcon.Toggle(false);
            }
        }
        #endregion  // MonoBehaviour Methods

        #region Setters
        /// <summary>
        /// Passes the same allowed state to both icons; NetworkIcon decides what that flag does.
        /// </summary>
        public void ToggleIconAllowed(bool state)
        {
            this.m_NetworkIcon.ToggleAllowed(state);
            this.m_CombatIcon.ToggleAllowed(state);
        }

        /// <summary>
        /// Exactly one icon is activated: Combat when combat is true, Standard otherwise.
        /// </summary>
        public void ToggleIconStyle(bool combat)
        {
            this.m_NetworkIcon.ToggleActivated(combat == false);
            this.m_CombatIcon.ToggleActivated(combat);
        }

        /// <summary>
        /// Calls Toggle with the same state on both icons, whatever their activated or allowed
        /// flags are.
        /// </summary>
        public void ToggleNetworkIcon(bool state)
        {
            this.m_NetworkIcon.Toggle(state);
            this.m_CombatIcon.Toggle(state);
        }

        public void ToggleMasterLock(bool state)
        {
            this.m_MasterLock = state;
        }

        /// <summary>
        /// Plain setter; within this class, Start and the two CheckNetwork outcomes are its
        /// callers.
        /// </summary>
        public void ToggleConnection(bool state)
        {
            this.HasConnection = state;
        }

        public void SetServerName(string name)
        {
            this.ServerName = name;
        }
        #endregion  // Setters

        /// <summary>
        /// Probes the server with a HEAD request of CallType.Connection and reports through
        /// callback or fail. A probe is started only when no Connection nugget is listed in
        /// Nuggets. When one is listed, a call fails at once if HasConnection is false, and does
        /// nothing if it is true, calling neither action.
        /// </summary>
        public void CheckNetwork(Action callback = null, Action fail = null)
        {
            if (this.CheckForNuggetType(CallType.Connection) == false)
            {
                // The icon is shown for the probe and hidden again in both outcomes before the
                // caller's action runs.
                this.ToggleNetworkIcon(true);
                TempNugget nugget = new TempNugget
                (
                    CallType.Connection,
                    (resp) =>
                    {
                        this.ToggleNetworkIcon(false);
                        // HasConnection is set before callback runs, so requests made from inside
                        // callback skip a second probe.
                        this.ToggleConnection(true);
                        callback.AttemptInvoke();
                    },
                    () =>
                    {
                        this.ToggleNetworkIcon(false);
                        this.ToggleConnection(false);
                        fail.AttemptInvoke();
                    },
                    true
                );
                // Head gets the Connection path and a literal 15f timeout, the only request here
                // whose timeout is not taken from KimuraProtocol.
                nugget.SetRequest(nugget.Head(Protocol.KimuraProtocol.Connection, 15f));
                this.SpawnNugget(nugget);
            }
            else if (this.HasConnection == false)
            {
                // A probe is already listed and the last known state is disconnected, so the call
                // fails without sending another probe. SendMessage reaches this branch whenever it
                // is called while a probe is still in flight.
                fail.AttemptInvoke();
            }
        }

        #region Functions
        /// <summary>
        /// True when any listed nugget has this type, whether or not it has finished or been
        /// stopped, because nothing in this class removes entries from Nuggets.
        /// </summary>
        private bool CheckForNuggetType(CallType type)
        {
            TempNugget nugget = this.GetNugget(type);
            return nugget != null;
        }

        /// <summary>
        /// Returns the first listed nugget of the type in the order they were spawned, or null when
        /// none matches.
        /// </summary>
        public TempNugget GetNugget(CallType type)
        {
            return this.Nuggets.Find((n) => n.Type == type);
        }

        /// <summary>
        /// Returns a new list of all matches, which is empty rather than null when nothing matches.
        /// </summary>
        public List<TempNugget> GetNuggets(CallType type)
        {
            return this.Nuggets.FindAll((n) => n.Type == type);
        }

        /// <summary>
        /// Stops every listed nugget of the given type. It clears the master lock first, even when
        /// no nugget matches, so a call for one type also frees a lock taken by a request of
        /// another type. With stopIcon set the icons are hidden too; by default they are left as
        /// they are.
        /// </summary>
        public void RemoveAllNuggets(CallType type, bool stopIcon = false)
        {
            this.ToggleMasterLock(false);
            var nuggets = this.GetNuggets(type);
            for (int n = 0; n < nuggets.Count; n++)
            {
                if (nuggets[n] != null)
                {
                    nuggets[n].Stop();
                }
            }
            if (stopIcon == true)
            {
                this.ToggleNetworkIcon(false);
            }
        }

        /// <summary>
        /// Adds the nugget before sending, so GetNugget and CheckForNuggetType can find it as soon
        /// as it goes out.
        /// </summary>
        private void SpawnNugget(TempNugget nugget)
        {
            this.Nuggets.Add(nugget);
            nugget.Send();
        }

        /// <summary>
        /// Gate for all wrappers. ignoreLock lets a request pass while the lock is set and also
        /// keeps it from taking the lock. showIcon only controls whether the icons are shown for
        /// this request.
        /// </summary>
        private void SendMessage(TempNugget nugget, Action fail, bool ignoreLock = false, bool showIcon = true)
        {
            // The lock test is wrapped in an action so that, when CheckNetwork runs first, the
            // lock is read when the probe succeeds rather than when SendMessage was called.
            Action action = () =>
                {
                    // Example: Login uses default flags and sets the lock. A later GetReplays,
                    // also locking, then fails here with the warning, while PollLobby, which
                    // passes ignoreLock true, still goes out.
                    if (this.m_MasterLock == false || ignoreLock == true)
                    {
                        if (ignoreLock == false)
                        {
                            // Only locking requests take the lock, so a request that ignores it
                            // never blocks others.
                            this.ToggleMasterLock(true);
                        }
                        if (showIcon == true)
                        {
                            this.ToggleNetworkIcon(true);
                        }
                        this.SpawnNugget(nugget);
                    }
                    else
                    {
                        if (Kimura.AllowLogs == true)
                        {
                            // The warning carries the request URI and is written only when
                            // Kimura.AllowLogs is true; fail runs either way.
                            UnityEngine.Debug.LogWarning("Server is Locked : " + nugget.RequestToSend.Uri + "\n");
                        }
                        fail.AttemptInvoke();
                    }
                };
            // Checked before the connection state. While Kimura.Allow is false, as
            // StartMaintenance sets it, only a logged-in user may send; others fail without a
            // probe.
            if (Kimura.Allow == false && GameState.User.Network.LoggedIn == false)
            {
                fail.AttemptInvoke();
            }
            else if (this.HasConnection == false)
            {
                // No known connection: action becomes the probe's success callback and fail its
                // failure action, so the request is sent only after the probe succeeds.
                this.CheckNetwork(action, fail);
            }
            else
            {
                action.AttemptInvoke();
            }
        }

        /// <summary>
        /// Stops listed nuggets of the same CallType, which also clears the master lock, then sends
        /// as SendMessage does. A locking request sent this way is therefore not blocked by a lock
        /// held before the call.
        /// </summary>
        private void SendUniqueMessage(TempNugget nugget, Action fail, bool ignoreLock = false, bool showIcon = true)
        {
            this.RemoveAllNuggets(nugget.Type);
            this.SendMessage(nugget, fail, ignoreLock, showIcon);
        }

        /// <summary>
        /// Sets Kimura.Allow to false, then after WaitFor(30, ...) asks the server again. If the
        /// response status maps to StatusCode.Ok it sets Allow back to true and stops; a different
        /// status or a failed request starts the wait over.
        /// </summary>
        public void StartMaintenance()
        {
            Kimura.Allow = false;
            this.WaitFor(30, () =>
                {
                    this.CheckServer((resp) =>
                        {
                            // ToEnum maps the numeric status onto StatusCode; any value other than
                            // Ok leads to another round of waiting.
                            if (resp.StatusCode.ToEnum<StatusCode>() == StatusCode.Ok)
                            {
                                Debug.Log("Server Out of maintenance");
                                Kimura.Allow = true;
                            }
                            else
                            {
                                this.StartMaintenance();
                            }
                        },
                        this.StartMaintenance);
                });
        }

        // Kimura.360 Server Function Wrappers
        public void CheckServer(Action<HTTPResponse> callback, Action fail)
        {
            // Passes ignoreLock true and showIcon false, so the check neither waits for nor takes
            // the master lock and shows no icon. It is still subject to SendMessage's Kimura.Allow
            // test.
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.Path, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void SwitchFighter(string userId, string fighterId, Action<HTTPResponse> callback, Action fail)
        {
            // A locking Login-type request with the long timeout; this Post overload gets no form
            // data.
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.SwitchFighter(userId, fighterId),
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail);
        }

        // Standard Kimura.360 Functions
        public void Login(string email, string password, Action<HTTPResponse> callback, Action fail)
        {
            // The credentials and the Platform constant go as form fields. With default flags the
            // call takes the master lock and fails while another locking request holds it.
            WWWForm data = new WWWForm();
            data.AddField("email", email);
            data.AddField("password", password);
            data.AddField("platform", Server.Platform);
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.Login, data, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void CheckUsername(string username, Action<HTTPResponse> callback, Action fail)
        {
            // Only the username is posted; this is a locking Login-type request like Login itself.
            WWWForm data = new WWWForm();
            data.AddField("username", username);
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.CheckUsername, data, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void CreateAccount(JsonObject data, string username, string email, string password, string question, string answer, Action<HTTPResponse> callback, Action fail, bool isBot = false)
        {
            // Besides the credentials, the form carries data serialized with ToString, the
            // Platform constant and Device.DeviceId. isbot is added only when isBot is true, so an
            // ordinary account sends no isbot field.
            WWWForm post = new WWWForm();
            post.AddField("data", data.ToString());
            post.AddField("username", username);
            post.AddField("email", email);
            post.AddField("password", password);
            post.AddField("question", question);
            post.AddField("answer", answer);
            post.AddField("platform", Server.Platform);
            post.AddField("udid", Device.DeviceId);
            if (isBot == true)
            {
                post.AddField("isbot", "true");
            }
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.CreateAccount, post,
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void MergeAccount(string id, string password, string answer, Action<HTTPResponse> callback, Action fail)
        {
            // id is used only in the MergeAccount path and is not put in the form; the request is
            // a Put.
            WWWForm data = new WWWForm();
            data.AddField("password", password);
            data.AddField("platform", Server.Platform);
            data.AddField("answer", answer);
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Put(Protocol.KimuraProtocol.MergeAccount(id), data, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void UpdateUserData(string userId, JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            // The only Save-type request here. It ignores the lock, so it is sent even while a
            // locking request holds it, and it uses the long timeout.
            TempNugget nugget = new TempNugget(CallType.Save, callback, fail, true);
            nugget.SetRequest(nugget.Put(Protocol.KimuraProtocol.UpdateUser(userId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetUserData(string userId, Action<HTTPResponse> callback, Action fail)
        {
            // Fetches the user with no key list, unlike GetFighter and GetOfflineFighter, which
            // narrow the result by keys.
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void Logout(string userId, Action<HTTPResponse> callback, Action fail)
        {
            // A Post with no form data and the long timeout; with default flags it takes the
            // master lock.
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.Logout(userId), Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail);
        }

        public void GetOfflineFighter(string userId, string fighterId, Action<HTTPResponse> callback, Action fail)
        {
            // Typed None rather than Login, unlike GetFighter, so only
            // RemoveAllNuggets(CallType.None) would stop it.
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // Example: fighterId f7 gives keys such as fighters.f7.state.lvl and fighters.f7.deck,
            // alongside the three user.* keys.
            string prefix = "fighters." + fighterId + ".";
            List<string> keys = new List<string>
            {
                "user.ldb",
                "user.vip",
                "user.ib",
                prefix + "nickname.name",
                prefix + "nickname.n",
                prefix + "state.di",
                prefix + "state.id",
                prefix + "state.user",
                prefix + "state.i",
                prefix + "state.h",
                prefix + "state.s",
                prefix + "state.lvl",
                prefix + "customise",
                prefix + "team",
                prefix + "deck",
                prefix + "skills"
            };
            // Uses the Get overload that takes a key list, so only these paths are requested.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), keys, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void GetFighter(string userId, string fighterId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            List<string> keys = new List<string>();
            // A single key for the fighter's whole subtree, where GetOfflineFighter asks for
            // selected paths under the same prefix.
            keys.Add("fighters." + fighterId);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), keys, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void GetReplays(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetReplays, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void GetSpectateMatch(string matchId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetMatchReplay(matchId), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PollMatch(string matchId, string userId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollMatch(matchId, userId), Protocol.KimuraProtocol.Timeout, true));
            // Ignores the lock, unlike GetReplays and GetSpectateMatch, so match polling continues
            // while a locking request is outstanding.
            this.SendMessage(nugget, fail, true);
        }

        public void PostMessage(string recipientId, JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostMessage(recipientId), data, Protocol.KimuraProtocol.LongTimeout, true));
            // Ignores the lock and uses the long timeout, like the other message and challenge
            // posts.
            this.SendMessage(nugget, fail, true);
        }

        public void PollMessage(string userId, Action<HTTPResponse> callback, Action fail)
        {
            // Stops earlier Messages-type nuggets before starting a new poll. Because
            // RemoveAllNuggets clears the master lock, every poll also frees a lock held by any
            // other request.
            this.RemoveAllNuggets(CallType.Messages);
            TempNugget nugget = new TempNugget(CallType.Messages, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollMessage(userId),
                Protocol.KimuraProtocol.Timeout, true));
            // No icon and ignores the lock, so repeated polling is neither blocked nor visible.
            this.SendMessage(nugget, fail, true, false);
        }

        /// <summary>
        /// PostInit, PostChosen and PostKoas ignore the lock. The matching PollInit, PollChosen and
        /// PollKoas use default flags and therefore take it.
        /// </summary>
        public void PostInit(string userId, string matchId, int round, int turn, JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostInit(userId, matchId, round, turn), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PollInit(string userId, string matchId, int round, int turn, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Login, callback, fail, true);
            // PollInit is typed Login while its sibling polls are None; the type only decides
            // which RemoveAllNuggets calls stop it.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollInit(userId, matchId, round, turn), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PostChosen(string userId, string matchId, int round, int turn, JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostChosen(userId, matchId, round, turn), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PollChosen(string userId, string matchId, int round, int turn, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollChosen(userId, matchId, round, turn), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        /// <summary>
        /// Both IBR calls use default flags, so the post and the poll each take the master lock.
        /// </summary>
        public void PostIBR(string userId, int round, string match, JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostIBR(userId, round, match), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PollIBR(string userId, int round, string match, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollIBR(userId, round, match),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PostKoas(int resultIndex, int round, int turn, string fighterId, string matchId,
            JsonObject json, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", json.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // resultIndex is this method's first parameter but the fourth argument to the path
            // builder; keep the order when editing.
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostKoas(fighterId, round, turn, resultIndex,
                matchId), data, Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PollKoas(int resultIndex, int round, int turn, string fighterId, string matchId,
            Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollKoas(fighterId, round, turn, resultIndex,
                matchId), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PollAttackState(string matchId, int index, int round, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // The path builder takes matchId, index and round in the same order as this method.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollAttackState(matchId, index, round), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail);
        }

        public void PostEndMatch(string matchId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // The request comes from nugget.Lock rather than Post, with the long timeout, and
            // ignores the master lock.
            nugget.SetRequest(nugget.Lock(Protocol.KimuraProtocol.PostEndMatch(matchId), Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void QuitMatch(string matchId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            // The form field here is named message, not data.
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.QuitMatch(matchId), data, Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void ForceQuitMatch(string matchId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // A Delete request that ignores the lock and shows no icon, so it goes out even while
            // a locking request is pending.
            nugget.SetRequest(nugget.Delete(Protocol.KimuraProtocol.ForceQuitMatch(matchId), Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void PostChallenge(JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            // Challenge calls all post with the long timeout and ignore the lock; only
            // PostChallenge names its field data, the others use message.
            data.AddField("data", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostChallenge, data, Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostChallengeReject(string matchId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostChallengeReject(matchId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostChallengeAccept(string matchId, JsonObject message, JsonObject fighter,
            Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            // Accept and Join also send the fighter JSON as a second field next to message.
            data.AddField("fighter", fighter.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostChallengeAccept(matchId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostChallengeCancel(string matchId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.CancelChallenge(matchId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostChallengeJoin(string matchId, JsonObject message, JsonObject fighter,
            Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            data.AddField("fighter", fighter.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostChallengeJoin(matchId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetFriendInfo(string userId, string friendIds, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // This overload, with friendIds, is typed None and asks for nine user.* keys for the
            // listed friends. The overload without friendIds is typed FriendsFighters and adds
            // user.ib.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), new List<string>
                {
                    "user.id",
                    "user.username",
                    "user.active",
                    "user.status",
                    "user.visible",
                    "user.client.version",
                    "user.fb",
                    "user.ldb",
                    "user.vip"
                },
                friendIds, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetFriendInfo(string userId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.FriendsFighters, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), new List<string>
                {
                    "user.id",
                    "user.username",
                    "user.active",
                    "user.status",
                    "user.visible",
                    "user.client.version",
                    "user.fb",
                    "user.ldb",
                    "user.ib",
                    "user.vip"
                },
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetFighterInfo(string userId, List<string> fighterIds, string userIds,
            Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.FriendsFighters, callback, fail, true);
            List<string> keys = new List<string>();
            keys.Add("user.id");
            // Four keys per fighter follow user.id. Example: two ids give 1 + 2 × 4 = 9 keys, and
            // an empty list asks for user.id alone.
            for (int i = 0; i < fighterIds.Count; i++)
            {
                keys.Add("fighters." + fighterIds[i] + ".nickname.name");
                keys.Add("fighters." + fighterIds[i] + ".nickname.n");
                keys.Add("fighters." + fighterIds[i] + ".state.lvl");
                keys.Add("fighters." + fighterIds[i] + ".deck.n");
            }
            // userIds goes to the same Get overload the friend lookups use, after the key list.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), keys, userIds,
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetFighterStory(string userId, string fighterId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.FriendsFighters, callback, fail, true);
            string keyString = "fighters." + fighterId;
            // Asks only for the fighter's current story keys under the fighters.<fighterId>
            // prefix.
            List<string> keys = new List<string>
            {
                keyString + ".story.current",
                keyString + ".story.c"
            };
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), keys, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void SearchUsers(string userId, string search, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.FriendsFighters, callback, fail, true);
            // The search text is passed after a three-key list that limits the returned fields.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.SearchUsers(userId), new List<string>
                {
                    "user.username",
                    "user.active",
                    "user.id"
                },
                search, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostFriendRequest(string userId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostFriendRequest(userId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostFriendAccept(string userId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostFriendAccept(userId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostFriendReject(string userId, JsonObject message, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("message", message.ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostFriendReject(userId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void SearchUsersPlatform(string type, List<string> fbIds, Action<HTTPResponse> callback, Action fail)
        {
            // Joins the ids with commas and no trailing separator: a, b, c gives a,b,c, a single
            // id gives itself, and an empty list leaves the empty string.
            string keys = string.Empty;
            for (int i = 0; i < fbIds.Count; i++)
            {
                keys += fbIds[i];
                if (i + 1 < fbIds.Count)
                {
                    keys += ",";
                }
            }
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // Uses the Get overload that takes a name and a value, here X-Search with the joined
            // ids, instead of a key list.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.SearchUsersPlatform(type), "X-Search", keys,
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void AddSocial(string userId, string platform, string socialId, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            // The social id travels in the password field, and platform comes from the caller
            // rather than the Platform constant.
            data.AddField("password", socialId);
            data.AddField("platform", platform);
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Put(Protocol.KimuraProtocol.AddSocial(userId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetLeaderboardFriendInfos(string userId, string friendIds, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetUser(userId), new List<string>
                {
                    "user.id",
                    "user.username"
                }, friendIds, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void PostLeaderboardScore(string userId, string username, string league, int rank, int score,
            bool isBot, Action<HTTPResponse> callback, Action fail)
        {
            Dictionary<string, JsonObject> jsonData = new Dictionary<string, JsonObject>();
            // score and rank become strings before ToJson, while bot goes from the bool directly.
            // PostMinigameScore instead passes its int score straight to ToJson.
            jsonData.Add("score", score.ToString().ToJson());
            jsonData.Add("rank", rank.ToString().ToJson());
            jsonData.Add("bot", isBot.ToJson());
            WWWForm data = new WWWForm();
            // The dictionary becomes one JSON object string in the data field.
            data.AddField("data", jsonData.ToJson().ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostLeaderboard(userId, username, league), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetLeaderboardUsers(string userId, string username, string league, Action<HTTPResponse> callback,
            Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetLeaderboard(userId, username, league),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetLeaderboardFriends(string userId, string username, string league, string friends,
            Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // An empty key list plus the friends string, using the same Get overload as the friend
            // lookups.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetLeaderboard(userId, username, league),
                new List<string>(), friends, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetLeaderboardLeagues(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetLeaderboardLeagues, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetTournaments(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetTournaments, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void JoinTournament(string userId, string username, string name, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            // data is posted as an empty string; the tournament is named only in the path. The
            // explicit false and true are SendMessage's defaults, so this call takes the master
            // lock.
            data.AddField("data", string.Empty);
            TempNugget nugget = new TempNugget(CallType.Lobby, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.JoinTournament(userId, username, name), data,
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, false, true);
        }

        public void PostMinigameScore(string userId, int minigameType, string username, int score,
            Action<HTTPResponse> callback, Action fail)
        {
            Dictionary<string, JsonObject> dict = new Dictionary<string, JsonObject>()
            {
                { "username", username.ToJson() },
                { "points", score.ToJson() },
            };
            WWWForm data = new WWWForm();
            data.AddField("data", dict.ToJson().ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.PostMinigameScore(userId, minigameType), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetMinigameLeaderboard(string userId, int minigameType, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetMinigameLeaderboard(userId, minigameType),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetMinigamePrizes(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetMinigamePrizes, Protocol.KimuraProtocol.Timeout,
                true));
            this.SendMessage(nugget, fail, true);
        }

        public void JoinLobby(string userId, string fighterId, string lobby, Action<HTTPResponse> callback, Action fail)
        {
            WWWForm data = new WWWForm();
            data.AddField("data", string.Empty);
            TempNugget nugget = new TempNugget(CallType.Lobby, callback, fail, true);
            // Game.VersionInt is built into the lobby path next to the user, fighter and lobby
            // names. The call takes the master lock like JoinTournament.
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.JoinLobby(userId, fighterId, Game.VersionInt,
                lobby), data, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, false, true);
        }

        public void PollLobby(string lobbyId, string time, Action<HTTPResponse> callback, Action fail)
        {
            // Ignores the lock that JoinLobby takes, so polling can start while that lock is still
            // set.
            TempNugget nugget = new TempNugget(CallType.Lobby, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.PollLobby(lobbyId, time), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void LeaveAllLobbies(string userId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Lobby, callback, fail, true);
            // A Delete typed Lobby, so RemoveAllNuggets(CallType.Lobby) stops it together with any
            // join or poll.
            nugget.SetRequest(nugget.Delete(Protocol.KimuraProtocol.LeaveAllLobbies(userId), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetDay(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Date, callback, fail, true);
            // The only Date-type request; it ignores the lock and shows the icon.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.Day, Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true);
        }

        public void GetConfig(Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // Platform is passed to the Config path builder. The request shows no icon and ignores
            // the lock.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.Config(Server.Platform), Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void GetRandomNames(string amount, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // amount is passed as a string straight into the path builder.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetRandomNames(amount),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void GetServerCampaigns(string userId, string campaignId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.Campaign, callback, fail, true);
            // Campaign-typed, no icon, and ignores the lock.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetServerCampaigns(userId, campaignId),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void Overtake(string userId, string username, string friendId, string friendUsername, Action<HTTPResponse> callback, Action fail)
        {
            Dictionary<string, JsonObject> jsonData = new Dictionary<string, JsonObject>();
            // Both usernames travel in the JSON data, while userId and friendId are used only in
            // the path.
            jsonData.Add("usernameFrom", username.ToJson());
            jsonData.Add("usernameTo", friendUsername.ToJson());
            WWWForm data = new WWWForm();
            data.AddField("data", jsonData.ToJson().ToString());
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Post(Protocol.KimuraProtocol.Overtake(userId, friendId), data,
                Protocol.KimuraProtocol.LongTimeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void GetAllUnfinishedMatches(string userId, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            // No icon and ignores the lock, like the other calls in this closing group.
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetAllUnfinishedMatches(userId),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }

        public void GetRandomAccount(string rand, Action<HTTPResponse> callback, Action fail)
        {
            TempNugget nugget = new TempNugget(CallType.None, callback, fail, true);
            nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.GetRandAccount(rand),
                Protocol.KimuraProtocol.Timeout, true));
            this.SendMessage(nugget, fail, true, false);
        }
        #endregion  // Functions
    }
}
