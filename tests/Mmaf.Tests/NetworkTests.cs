using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using BestHTTP;
using GameAnalyticsSDK;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>
    /// The game server stand-in on a free port, the game's Server singleton started (a frame run),
    /// play allowed and a fresh local user.
    /// </summary>
    public abstract class NetworkWorld : TestWorld
    {
        protected NetworkWorld()
        {
            // Play is switched on first because the maintenance tests leave Kimura.Allow false.
            // Game calls made while it is false are refused without a request being sent, so a
            // later test would fail for no reason of its own.
            Kimura.Allow = true;
            // Game data is loaded only while no fighter data is present. Later tests in the same
            // process reuse what an earlier constructor loaded.
            if (LanbeTia.Unity.Mmaf.Data.Instance.Fighter == null)
            {
                // Initialise returns an enumerator of steps. Calling MoveNext until it returns
                // false runs every step on this thread, with no frame loop involved.
                var steps = LanbeTia.Unity.Mmaf.Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            // Installing a new user ensures no login, token or fighters carry over from a previous
            // test.
            MonoSingleton<GameState>.Instance.SetUser(Fresh());
            Assert.NotNull(Server);
            Assert.NotNull(Client);
            // One frame is stepped so the singletons found above get their first update before the
            // test starts.
            Engine.Step();
        }

        /// <summary>Runs frames until the condition holds, allowing a loaded machine a few seconds.</summary>
        protected static bool Until(Func<bool> condition)
        {
            // Callers wrap the result in Assert.True with their own message, so a false result
            // becomes the test's failure.
            return RunUntil(condition, 3000);
        }

        /// <summary>
        /// Returns a new profile with nothing added to it. LogIn and the tests add fighters,
        /// currency and ids themselves.
        /// </summary>
        protected static UserProfile Fresh()
        {
            return new UserProfile();
        }

        protected static Server Client { get { return CanvasSingleton<Server>.Instance; } }

        /// <summary>
        /// This is the game-level entry point. Its refusals leave their text in Kimura.Message, and
        /// the tests check that text.
        /// </summary>
        protected static Kimura Game { get { return MonoSingleton<Kimura>.Instance; } }

        /// <summary>An account made on the stand-in through its own API (password "pw", answer "a"): its id and token.</summary>
        protected string[] NewAccount(string name, JsonObject document = null)
        {
            var fields = new Dictionary<string, string>
            {
                { "username", name }, { "email", name + "@mail.example" }, { "password", "pw" },
                { "question", "q?" }, { "answer", "a" }, { "platform", "google" },
            };
            // The optional save is sent as a serialised string in the "data" field. The login test
            // later loads a game from it.
            if (document != null) fields["data"] = document.ToString();
            using (var http = new HttpClient())
            {
                var answer = http.PostAsync(Server.BaseAddress + "/v3/account/create", new FormUrlEncodedContent(fields)).Result;
                var data = answer.Content.ReadAsStringAsync().Result.ParseJson()["data"];
                // The result has two entries: index 0 is the account id and index 1 is the session
                // token. Callers index into it in that order.
                return new[] { data["id"].String, data["token"].String };
            }
        }

        /// <summary>A new user with one fighter, its account made on the stand-in, logged in as the game's user.</summary>
        protected UserProfile LogIn(string name)
        {
            var account = NewAccount(name);
            var user = Fresh();
            user.Initialise(account[0], name);
            // A fighter is added because several calls (lobby, match, challenge) read
            // ActiveFighter.
            user.AddFighter(new FighterProfile());
            // The token is stored so that later calls for this user are sent with the account's
            // session.
            user.Network.SetToken(account[1]);
            // Each LogIn replaces the game's current user. A test that creates several accounts is
            // therefore acting as the last one, and switches between them with As.
            MonoSingleton<GameState>.Instance.SetUser(user);
            return user;
        }

        protected static void As(UserProfile user)
        {
            // Only the game's current user changes here; no request is sent.
            MonoSingleton<GameState>.Instance.SetUser(user);
        }

        /// <summary>Runs a Server call through the frame loop; its answer (any status), failing the test when the call failed.</summary>
        protected static HTTPResponse Call(Action<Action<HTTPResponse>, Action> call)
        {
            HTTPResponse answer = null;
            bool failed = false;
            // The first delegate records any answer, whatever its status. A 404 from PollLobby
            // therefore comes back here as the answer rather than as a failure.
            call(r => answer = r, () => failed = true);
            // Waiting on either flag means a call whose fail runs is reported as "the call failed"
            // instead of timing out.
            Assert.True(Until(() => answer != null || failed), "no answer");
            Assert.False(failed, "the call failed");
            return answer;
        }

        protected static JsonObject Data(HTTPResponse response)
        {
            // The payload is taken from the "data" member of the parsed body; the callers here
            // read their results from it.
            return response.DataAsText.ParseJson()["data"];
        }

        /// <summary>Runs a Kimura call; true when its callback ran, false when its fail ran.</summary>
        protected static bool Done(Action<Action, Action> call)
        {
            // The value 0 means neither delegate has run yet, 1 means the success callback ran and
            // 2 means fail ran. Until stops as soon as the value leaves 0.
            int result = 0;
            call(() => result = 1, () => result = 2);
            Assert.True(Until(() => result != 0), "no answer");
            return result == 1;
        }

        protected static List<T> Inbox<T>(UserProfile user) where T : IDeserialisable, new()
        {
            // Polling takes the messages away: in the message test, a second Inbox right after a
            // delivery is empty.
            return Data(Call((ok, fail) => Client.PollMessage(user.Id, ok, fail))).ToList<T>();
        }

        /// <summary>No error was logged (a callback that threw inside a frame is logged, not raised).</summary>
        public override void Dispose()
        {
            // m_Errors is checked only after the base teardown has run. A test that expects an
            // error must clear m_Errors itself, as the non-HTTP answer test does.
            base.Dispose();
            Assert.True(m_Errors.Count == 0, string.Join("\n", m_Errors));
        }

        /// <summary>
        /// This is the active state of the "Standard" child of Client. The probe test shows it
        /// switched on while a probe is in flight and off once the probe has answered.
        /// </summary>
        protected static bool IconShown { get { return Client.transform.Find("Standard").gameObject.activeSelf; } }
    }

    public class NetworkConnectionTests : NetworkWorld
    {
        [Fact]
        public void ProbeShowsTheIconSetsHasConnectionAndAnsweredRequestsNameTheServer()
        {
            // The constructor's fresh state knows of no connection, so the first probe must really
            // go out.
            Assert.False(Client.HasConnection);
            int ok = 0, fail = 0, second = 0;
            // The icon check right after this call shows that it is switched on at the moment the
            // probe starts, before any frame has run.
            Client.CheckNetwork(() => ok++, () => fail++);
            Assert.True(IconShown);
            // A second probe while one is in flight, with no known connection, fails at once.
            Client.CheckNetwork(() => second += 10, () => second++);
            // The two callbacks add 10 and 1 respectively, so a value of 1 proves that the fail
            // callback ran, and that it ran at once, during the call.
            Assert.Equal(1, second);
            Assert.True(Until(() => ok + fail > 0));
            Assert.Equal(1, ok);
            Assert.True(Client.HasConnection);
            Assert.False(IconShown);
            // With the probe answered, no requests are left pending. Since second is still 1, the
            // refused probe's callbacks did not run again later.
            Assert.Empty(Client.Nuggets);
            Assert.Equal(1, second);

            // With a connection known, a request goes out at once; its X-Powered-By names the server.
            Client.SetServerName("none");
            // The name was set to "none" just before, so the "Kimura.360" checked below can only
            // have come from this answer's X-Powered-By header.
            var answer = Call((a, f) => Client.GetConfig(a, f));
            Assert.Equal(200, answer.StatusCode);
            Assert.Equal("Kimura.360", Client.ServerName);
        }

        [Fact]
        public void RequestWithoutConnectionWaitsForTheProbeAndFailsWithIt()
        {
            Environment.SetEnvironmentVariable(HTTPRequest.HostMapVariable,
                "api.fight-server.example=127.0.0.1:" + Server.Port + ",www.google.com=127.0.0.1:" + ClosedPort());
            int got = 0;
            // GetDay is held until the probe finishes. The probe fails, so its fail runs, and got
            // staying 0 proves the day callback never ran.
            Assert.False(Done((ok, fail) => Game.GetDay((day, next) => { got++; ok(); }, fail)));
            Assert.Equal(0, got);
            Assert.False(Client.HasConnection);
            Assert.False(IconShown);
            Assert.Empty(Client.Nuggets);
        }
    }

    public class NetworkMaintenanceTests : NetworkWorld
    {
        [Fact]
        public void A403StopsPlayShowsTheDialogAndRetriesUntilTheServerIsBack()
        {
            LogIn("Kim");
            Server.Maintenance = true;
            int fail = 0;
            Game.GetDay((d, n) => { }, () => fail++);
            // The 403 switches play off. This test then waits ten frames for the dialog to open.
            Assert.True(Until(() => !Kimura.Allow));
            Engine.RunFrames(10);
            var dialogs = CanvasSingleton<Dialogger>.Instance;
            Assert.NotNull(dialogs.ActiveDialog);
            // The call's fail has not run yet, because the 403 answer is held until the dialog is
            // closed.
            Assert.Equal(0, fail);

            // Closing the dialog hands the 403 answer to the call: refused.
            Engine.SetMouse(new Vector2(640, 360), true);
            // A press at (640, 360), one frame, then a release closes the dialog. That hands the
            // held answer to the call, which runs its fail and leaves "maintenance" in
            // Kimura.Message.
            Engine.Step();
            Engine.SetMouse(new Vector2(640, 360), false);
            Assert.True(Until(() => fail == 1));
            Assert.Equal("maintenance", Kimura.Message);

            // Every 30 seconds the server is checked again; still 403, play stays off.
            Engine.Step(30f);
            Assert.Single(Client.Nuggets);
            Assert.True(Until(() => Client.Nuggets.Count == 0));
            Assert.False(Kimura.Allow);

            Server.Maintenance = false;
            // After maintenance is switched off, the next 30-second recheck succeeds and turns
            // play back on, and a normal GetDay then succeeds.
            Engine.Step(30f);
            Assert.True(Until(() => Kimura.Allow));
            Assert.True(Done((ok, f) => Game.GetDay((d, n) => ok(), f)));
        }

        [Fact]
        public void WhileNotAllowedALoggedOutUserIsRefusedWithoutARequest()
        {
            // With play off and the fresh logged-out user from the constructor, GetDay fails
            // during the call itself. No request is queued and the connection icon never shows.
            Kimura.Allow = false;
            bool failed = false;
            Game.GetDay((d, n) => { }, () => failed = true);
            Assert.True(failed);
            Assert.Empty(Client.Nuggets);
            Assert.False(IconShown);
        }
    }

    public class NetworkAccountTests : NetworkWorld
    {
        [Fact]
        public void CheckingANameGivesTheQuestionAndIdWhenTakenAndFailsWhenFree()
        {
            // The name is checked in lower case as "kim" against the account "Kim", and the lookup
            // still finds it. The callback gets the question "q?" and the owner's id.
            var id = NewAccount("Kim")[0];
            string question = null, owner = null;
            Assert.True(Done((ok, fail) => Game.CheckUsername("kim", (q, i) => { question = q; owner = i; ok(); }, fail, null)));
            Assert.Equal("q?", question);
            Assert.Equal(id, owner);
            int timeouts = 0;
            // A free name ends in fail and not in the timeout callback, so timeouts stays 0.
            Assert.False(Done((ok, fail) => Game.CheckUsername("Nobody", (q, i) => ok(), fail, () => timeouts++)));
            Assert.Equal(0, timeouts);
        }

        [Fact]
        public void LoggingInLoadsTheServersSaveIntoAGameWithoutFighterAndStoresIt()
        {
            // The save holds one fighter and 75 soft currency. It is made current so that
            // GameState.Document() serialises it and it can be uploaded as the new account's data.
            var saved = Fresh();
            saved.AddFighter(new FighterProfile());
            saved.Soft.Add(75);
            As(saved);
            string fighterId = saved.ActiveFighter.Id;
            var id = NewAccount("Kim", GameState.Document())[0];
            // Switching to a fresh user leaves the local game without a fighter, so the loaded
            // values below can only come from the server's save.
            As(Fresh());

            UserProfile account = null;
            // AllowDeserialise lets this login replace the local user with the server's save. Once
            // the login check has run it is false again.
            Game.AllowDeserialise = true;
            // Both the fail and the timeout callbacks go to fail, so any refusal makes Done return
            // false.
            Assert.True(Done((ok, fail) => Game.Login("Kim@mail.example", "pw", u => { account = u; ok(); }, fail, fail)));
            Assert.Equal(id, account.Id);
            Assert.True(account.Network.LoggedIn);
            Assert.True(Done((ok, fail) => Game.CheckLogin(account, ok, fail)));

            // After the login check, the account object itself is the game's user. Its name,
            // fighter id and 75 soft all come from the uploaded save.
            Assert.Same(account, GameState.User);
            Assert.False(Game.AllowDeserialise);
            Assert.Equal("Kim", GameState.User.Name);
            Assert.Equal(AccountState.Active, GameState.User.Network.State);
            Assert.Equal(fighterId, GameState.Fighter.Id);
            Assert.Equal(75, GameState.User.Soft.Current);
            Assert.Equal(((int)AccountState.Active).ToString(), Server.State.Accounts[id].User["network"]["s"].ToString());
        }

        [Fact]
        public void AnUnknownEmailIsRefusedEvenWithAnAccountsPassword()
        {
            var id = NewAccount("Kim")[0];
            // The password "pw" does belong to an account, but the email is unknown. The login is
            // refused with "unknown e-mail" and the existing account gets no alias.
            Assert.False(Done((ok, fail) => Game.Login("zz@mail.example", "pw", u => ok(), fail, fail)));
            Assert.Equal("unknown e-mail", Kimura.Message);
            Assert.Empty(Server.State.Accounts[id].EmailAliases);
        }

        [Fact]
        public void LoggingInWithTheLocalSaveSendsThePushIdAndMakesTheFightersTheAccounts()
        {
            var refused = new List<string>();
            // Log lines reporting that the push id could not be sent are collected. They must not
            // appear, even though the push id is set asynchronously after login.
            Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Failed to send onesignal id")) refused.Add(text); };
            Application.logMessageReceived += log;
            var local = Fresh();
            local.AddFighter(new FighterProfile());
            As(local);
            var id = NewAccount("Kim")[0];
            var account = Server.State.Accounts[id];
            // The local user starts with no push id, so the later non-null value proves login
            // produced one.
            Assert.Null(local.OneSignalId);

            UserProfile user = null;
            // AllowDeserialise is left off here, so the login keeps the local user (checked with
            // Assert.Same below) instead of loading a save.
            Assert.True(Done((ok, fail) => Game.Login("Kim@mail.example", "pw", u => { user = u; ok(); }, fail, fail)));
            Assert.True(Done((ok, fail) => Game.CheckLogin(user, ok, fail)));
            Assert.Same(local, GameState.User);
            Assert.True(Until(() => local.OneSignalId != null));
            lock (Server.State.Sync)
            {
                Assert.Equal(local.OneSignalId, account.Socials["onesignal"]);
                Assert.Equal(id, account.GetFighter(local.ActiveFighter.Id)["state"]["uid"].ToString());
            }
            // The log handler is removed before the final check, so later tests do not collect
            // into this list.
            Application.logMessageReceived -= log;
            Assert.Empty(refused);
        }

        [Fact]
        public void LoggingOutEndsTheSessionOnBothSides()
        {
            NewAccount("Kim");
            UserProfile user = null;
            Assert.True(Done((ok, fail) => Game.Login("Kim@mail.example", "pw", u => { user = u; ok(); }, fail, fail)));
            As(user);
            Assert.True(Server.State.Accounts[user.Id].Online);
            var answer = Call((ok, fail) => Client.Logout(user.Id, r => { user.Network.Logout(); ok(r); }, fail));
            Assert.Equal(200, answer.StatusCode);
            Assert.False(Server.State.Accounts[user.Id].Online);
            Assert.False(GameState.User.Network.LoggedIn);
        }

        [Fact]
        public void ALockingCallRefusesTheNextUntilItsAnswerWhileOthersGoAlongside()
        {
            var id = NewAccount("Kim")[0];
            // The probe runs first so that the calls below go out at once rather than waiting for
            // a connection check.
            Assert.True(Done((ok, fail) => Client.CheckNetwork(ok, fail)));
            bool loggedIn = false, refused = false, day = false;
            Game.Login("Kim@mail.example", "pw", u => loggedIn = true, null, null);
            // Login holds the lock, so GetUserData is refused during the call itself while the
            // login is in flight.
            Client.GetUserData(id, r => { }, () => refused = true);
            Assert.True(refused);
            // GetDay does not need the lock and goes out alongside the login, giving exactly two
            // pending requests.
            Game.GetDay((d, n) => day = true, null);
            Assert.Equal(2, Client.Nuggets.Count);
            Assert.True(Until(() => loggedIn && day));
            // Once both answers are in, the lock is released and the same GetUserData now gets a
            // 200.
            Assert.Equal(200, Call((ok, fail) => Client.GetUserData(id, ok, fail)).StatusCode);
        }
    }

    public class NetworkUserDataTests : NetworkWorld
    {
        [Fact]
        public void TheSaveIsWrittenAndReadBackWholeOrFiltered()
        {
            var user = LogIn("Kim");
            user.Soft.Add(120);
            string fighterId = user.ActiveFighter.Id;
            bool saved = false;
            // The save is uploaded through GameState. The test then reads it back raw and rebuilds
            // a profile with GameState.Load, expecting the 120 soft and the single fighter.
            GameState.SaveToServer(() => saved = true);
            Assert.True(Until(() => saved));

            var loaded = GameState.Load(Data(Call((ok, fail) => Client.GetUserData(user.Id, ok, fail))));
            Assert.Equal(120, loaded.Soft.Current);
            Assert.Equal(fighterId, loaded.Fighters.Single().Id);

            // X-Filter: only the fighter, or only the user fields a friend's tile needs.
            var fighter = Data(Call((ok, fail) => Client.GetFighter(user.Id, fighterId, ok, fail)));
            // The fighter-only answer may omit "user" entirely, so the soft check first allows for
            // it being absent.
            Assert.False(fighter["user"] != null && fighter["user"].Contains("soft"));
            Assert.True(fighter["fighters"][0].Contains(fighterId));
            JsonObject info = null;
            Assert.True(Done((ok, fail) => Game.GetFriendInfo(user.Id, d => { info = d; ok(); }, fail, fail)));
            Assert.Equal("Kim", info["user"]["username"].String);
            Assert.False(info["user"].Contains("soft"));
            // The friend-tile answer carries the username but no soft currency and no fighters,
            // whether "fighters" is missing or empty.
            Assert.Equal(0, info["fighters"] == null ? 0 : info["fighters"].Count);
        }
    }

    public class NetworkMessageTests : NetworkWorld
    {
        [Fact]
        public void APostedMessageIsPolledOnceAndANewerPollStopsTheOlder()
        {
            // Bo is the recipient. Kim logs in last and so is the sender for PostMessage below.
            var to = LogIn("Bo");
            LogIn("Kim");
            // The probe runs first so that both polls go out at once.
            Assert.True(Done((ok, fail) => Client.CheckNetwork(ok, fail)));
            int firstFail = 0;
            HTTPResponse first = null, second = null;
            // The server cannot answer while its state is held, so the newer poll stops the older one in flight.
            lock (Server.State.Sync)
            {
                // Both polls for the same user are started while the lock is held. The newer poll
                // makes the older one end through its fail, exactly once, with no answer.
                Client.PollMessage(to.Id, r => first = r, () => firstFail++);
                Client.PollMessage(to.Id, r => second = r, null);
            }
            Assert.True(Until(() => firstFail == 1 && second != null));
            Assert.Null(first);
            // The surviving poll answers with an empty inbox.
            Assert.Empty(Data(second).ToList<ServerMessage>());

            Game.PostMessage(to.Id, new ServerMessage(ServerMessageType.Message) { DefaultValue = "hi" });
            Assert.True(Until(() => Client.Nuggets.Count == 0));
            var message = Inbox<ServerMessage>(to).Single();
            Assert.Equal(ServerMessageType.Message, message.Type);
            Assert.Equal("hi", message.DefaultValue);
            // A second poll is empty, so each message is delivered once.
            Assert.Empty(Inbox<ServerMessage>(to));
        }
    }

    public class NetworkChallengeTests : NetworkWorld
    {
        private static ChallengeMessage Message(UserProfile from, ChallengeState state, ChallengeMessage other, string session = "")
        {
            // This builds a message from the sender's user and active fighter, aimed at the other
            // side's user and fighter ids. The session defaults to "" for a new request.
            return new ChallengeMessage(from.Id, from.Name, from.ActiveFighter.Id, from.ActiveFighter.Name, state, other.UserId, other.FighterId, session);
        }

        private static ChallengeMessage Of(UserProfile user)
        {
            // This describes a target only by user id, name and active fighter id. The other
            // fields stay empty, and the state is None.
            return new ChallengeMessage(user.Id, user.Name, user.ActiveFighter.Id, "", ChallengeState.None, "", "");
        }

        [Fact]
        public void AnAnswerToAClosedChallengeLetsItGoWhileOtherRefusalsFail()
        {
            var bo = LogIn("Bo");
            var kim = LogIn("Kim");
            // Kim, the current user, sends the request. Game.Challenge then holds the session id
            // that later messages must carry.
            Assert.True(Done((ok, fail) => Game.SendChallenge(Message(kim, ChallengeState.Request, Of(bo)), ok, fail)));
            string session = Game.Challenge.SessionId;
            // Joining before the other side accepted is a conflict: the challenge is let go.
            int closed = 0;
            Assert.False(Done((ok, fail) => Game.JoinChallenge(Message(kim, ChallengeState.Join, Of(bo), session), ok, fail)));
            Assert.Null(Game.Challenge);

            As(bo);
            // Bo reads Kim's request from his inbox and handles it, which sets Game.Challenge on
            // Bo's side.
            Game.HandleChallengeRequest(Inbox<ChallengeMessage>(bo).Single());
            // The rejection succeeds and lands in Kim's inbox, but it does not clear
            // Game.Challenge.
            Assert.True(Done((ok, fail) => Game.RejectChallenge(Message(bo, ChallengeState.Reject, Of(kim), session), ok, fail, fail)));
            Assert.Equal(ChallengeState.Reject, Inbox<ChallengeMessage>(kim).Single().MessageState);
            Assert.NotNull(Game.Challenge);
            // Accepting a challenge that was already rejected runs the third callback, which
            // counts the "closed" case and then fails. This also clears the challenge.
            Assert.False(Done((ok, fail) => Game.AcceptChallenge(Message(bo, ChallengeState.Accept, Of(kim), session), ok, fail, () => { closed++; fail(); })));
            Assert.Equal(1, closed);
            Assert.Null(Game.Challenge);

            // A refusal that is not about the match (a user not in it) fails and keeps the challenge.
            Game.HandleChallengeRequest(Message(kim, ChallengeState.Request, Of(bo), session));
            // Cy is logged in, which makes Cy the current user, and then tries to cancel Bo's
            // match. This refusal ends in fail, not in the closed callback, so closed stays 1 and
            // the challenge stays.
            var stranger = LogIn("Cy");
            Assert.False(Done((ok, fail) => Game.CancelChallenge(Message(stranger, ChallengeState.Cancelled, Of(bo), session), ok, fail, () => closed++)));
            Assert.Equal(1, closed);
            Assert.NotNull(Game.Challenge);
        }
    }

    public class NetworkFriendTests : NetworkWorld
    {
        [Fact]
        public void AnInviteIsAcceptedAnotherRejectedAndNamesAreSearched()
        {
            var bo = LogIn("Bo");
            var cy = LogIn("Cy");
            var kim = LogIn("Kim");
            Assert.True(Done((ok, fail) => Game.SendFriendRequest(new FriendMessage(kim.Id, kim.Name, bo.Id, FriendRequestState.Request), ok, fail)));
            Assert.Contains(bo.Id, Server.State.Accounts[kim.Id].Outgoing);

            As(bo);
            var invite = Inbox<FriendMessage>(bo).Single();
            Assert.Equal(kim.Id, invite.UserId);
            Assert.Equal(FriendRequestState.Request, invite.MessageState);
            // Bo accepts Kim's invite. The answer lists Bo's friends starting with Kim, Kim's
            // record gains Bo, and Kim receives an Accept message.
            var accepted = Data(Call((ok, fail) => Client.PostFriendAccept(bo.Id, new FriendMessage(bo.Id, bo.Name, invite.UserId, FriendRequestState.Accept).Serialise(), ok, fail)));
            Assert.Equal(kim.Id, accepted["friends"][0].String);
            Assert.Contains(bo.Id, Server.State.Accounts[kim.Id].Friends);
            Assert.Equal(FriendRequestState.Accept, Inbox<FriendMessage>(kim).Single().MessageState);

            As(cy);
            Assert.True(Done((ok, fail) => Game.SendFriendRequest(new FriendMessage(cy.Id, cy.Name, kim.Id, FriendRequestState.Request), ok, fail)));
            As(kim);
            // Kim rejects Cy's request. Kim's incoming list ends empty, and Cy is left with
            // neither an outgoing request nor a friend.
            var rejected = Data(Call((ok, fail) => Client.PostFriendReject(kim.Id, new FriendMessage(kim.Id, kim.Name, cy.Id, FriendRequestState.Reject).Serialise(), ok, fail)));
            Assert.Equal(0, rejected["incoming"].Count);
            Assert.Empty(Server.State.Accounts[cy.Id].Outgoing);
            Assert.Empty(Server.State.Accounts[cy.Id].Friends);

            // Searching "b" as Kim returns only Bo. Neither "Kim" nor "Cy" contains a b.
            var found = Data(Call((ok, fail) => Client.SearchUsers(kim.Id, "b", ok, fail)));
            Assert.Equal(new[] { "Bo" }, found.Array.Select(d => d["user"]["username"].String));
            Assert.Equal(new[] { bo.Id }, found.Array.Select(d => d["user"]["id"].String));
        }
    }

    public class NetworkRankingTests : NetworkWorld
    {
        [Fact]
        public void ScoresArePostedAndTheLeagueBoardsReadIncludingFriendsAndLeagues()
        {
            var bo = LogIn("Bo");
            var cy = LogIn("Cy");
            var kim = LogIn("Kim");
            // Kim's league is set to "c", the same league the scores below are posted to, and Bo
            // becomes Kim's friend.
            kim.Leaderboard.Apply("{\"l\":\"c\"}".ParseJson().To<LeaderboardState>());
            kim.Friends.Add(FriendList.Friend, bo.Id);
            foreach (var (user, score) in new[] { (bo, 300), (cy, 200), (kim, 250) })
            {
                // The posted scores are Bo 300, Cy 200 and Kim 250, so the board reads Bo, Kim,
                // Cy, and Kim, the current user, is rank 2 with 250.
                Assert.Equal(201, Call((ok, fail) => Client.PostLeaderboardScore(user.Id, user.Name, "c", 0, score, false, ok, fail)).StatusCode);
            }

            LeaderboardUser player = null;
            List<LeaderboardUser> users = null;
            Assert.True(Done((ok, fail) => Game.GetLeaderboardUsers((p, u) => { player = p; users = u; ok(); }, fail)));
            Assert.Equal(new[] { "Bo", "Kim", "Cy" }, users.Select(u => u.Username));
            Assert.Equal(2, player.Rank);
            Assert.Equal(250, player.Points);
            // The friends board keeps Kim and Kim's friend Bo and drops Cy, giving Bo, Kim.
            Assert.True(Done((ok, fail) => Game.GetLeaderboardFriends((p, u) => { users = u; ok(); }, fail)));
            Assert.Equal(new[] { "Bo", "Kim" }, users.Select(u => u.Username));

            List<LeaderboardLeague> leagues = null;
            Assert.True(Done((ok, fail) => Game.GetLeaderboardLeagues(l => { leagues = l; ok(); }, fail)));
            Assert.Equal(new[] { "a", "b", "c", "d" }, leagues.Select(l => l.Id));
            Assert.NotEmpty(leagues[0].Prizes);
        }

        [Fact]
        public void TournamentsAreListedAndOnlyARunningOneIsJoined()
        {
            var kim = LogIn("Kim");
            List<Tournament> list = null;
            Assert.True(Done((ok, fail) => Game.GetTournaments(t => { list = t; ok(); }, fail)));
            // Single requires exactly one running and exactly one pending tournament in the list,
            // or the test throws here.
            var running = list.Single(t => t.Status == TournamentStatus.Running);
            var pending = list.Single(t => t.Status == TournamentStatus.Pending);

            // Joining the running tournament records the entry and a non-empty join id. Joining
            // the pending one is refused and records nothing.
            Assert.True(Done((ok, fail) => Game.JoinTournament(running, ok, fail)));
            Assert.True(kim.Tournaments.HasEntered(running.Id));
            Assert.False(string.IsNullOrEmpty(kim.Tournaments.GetState(running.Id).JoinId));
            Assert.False(Done((ok, fail) => Game.JoinTournament(pending, ok, fail)));
            Assert.False(kim.Tournaments.HasEntered(pending.Id));

            LeaderboardUser player = null;
            // Kim is the only player who joined in this test and comes back at rank 1.
            Assert.True(Done((ok, fail) => Game.GetTournamentUsers(running.TournamentId, (p, u) => { player = p; ok(); }, fail)));
            Assert.Equal(1, player.Rank);
        }
    }

    public class NetworkLobbyTests : NetworkWorld
    {
        [Fact]
        public void TwoJoinsOfALobbyArePairedForThePollAndPurgeLeavesIt()
        {
            var bo = LogIn("Bo");
            var kim = LogIn("Kim");
            // Kim's join answers with a lobby id and a time. Both are needed to poll, and the poll
            // answers 202 while no opponent has joined.
            var ticket = Data(Call((ok, fail) => Client.JoinLobby(kim.Id, kim.ActiveFighter.Id, "arena", ok, fail)));
            string id = ticket["lobbyId"].String, time = ticket["time"].Long.ToString();
            Assert.Equal(202, Call((ok, fail) => Client.PollLobby(id, time, ok, fail)).StatusCode);

            As(bo);
            // Bo joins the same "arena" lobby and is paired at once. Kim's next poll answers 200
            // with the same match id and names Bo as the opponent.
            var paired = Data(Call((ok, fail) => Client.JoinLobby(bo.Id, bo.ActiveFighter.Id, "arena", ok, fail)));
            var poll = Call((ok, fail) => Client.PollLobby(id, time, ok, fail));
            Assert.Equal(200, poll.StatusCode);
            Assert.Equal(paired["matchId"].String, Data(poll)["matchId"].String);
            Assert.Equal(bo.Id, Data(poll)["opponent"]["userId"].String);

            // The purge reports one lobby removed. Polling the old ticket then gives 404, which
            // Call returns as the answer.
            Assert.Equal(1, Data(Call((ok, fail) => Client.LeaveAllLobbies(kim.Id, ok, fail)))["removed"].Int);
            Assert.Equal(404, Call((ok, fail) => Client.PollLobby(id, time, ok, fail)).StatusCode);
        }
    }

    public class NetworkMinigameTests : NetworkWorld
    {
        [Fact]
        public void TheBestScoreOfEachPlayerMakesTheBoard()
        {
            var bo = LogIn("Bo");
            var kim = LogIn("Kim");
            // Kim posts 50 and then 30, and Bo posts 70, all in game 2.
            foreach (var (user, score) in new[] { (kim, 50), (kim, 30), (bo, 70) })
            {
                Assert.Equal(201, Call((ok, fail) => Client.PostMinigameScore(user.Id, 2, user.Name, score, ok, fail)).StatusCode);
            }
            var board = Data(Call((ok, fail) => Client.GetMinigameLeaderboard(kim.Id, 2, ok, fail)));
            // The board keeps each player's best score, not the latest. Kim stays at 50, rank 2,
            // behind Bo's 70, and the users list is [70, 50], one entry per player.
            var player = board["player"].To<LeaderboardUser>();
            Assert.Equal(2, player.Rank);
            Assert.Equal(50, player.Points);
            Assert.Equal(new[] { 70, 50 }, board["users"].ToList<LeaderboardUser>().Select(u => u.Points));
            // Game 3 received no scores, so its count is 0.
            Assert.Equal(0, Data(Call((ok, fail) => Client.GetMinigameLeaderboard(kim.Id, 3, ok, fail)))["count"].Int);
        }
    }

    public class NetworkMatchTests : NetworkWorld
    {
        [Fact]
        public void OneMatchRunsItsTurnProtocolToTheEnd()
        {
            var bo = LogIn("Bo");
            var kim = LogIn("Kim");
            Call((ok, fail) => Client.JoinLobby(kim.Id, kim.ActiveFighter.Id, "arena", ok, fail));
            string match = Data(Call((ok, fail) => Client.JoinLobby(bo.Id, bo.ActiveFighter.Id, "arena", ok, fail)))["matchId"].String;
            // Kim joined first, and the attack-state poll names Kim's id.
            var who = Data(Call((ok, fail) => Client.PollAttackState(match, 0, 1, ok, fail)));
            Assert.Equal(kim.Id, who["userId"].String);

            // Builds a JSON payload of the form {"say": text}. The polls echo it back, which shows
            // whose post a poll returned.
            Func<string, JsonObject> says = text => new Dictionary<string, JsonObject> { { "say", text.ToJson() } }.ToJson();
            // Each step: both sides post, each polls the other's; a poll before the other's post is "not yet".
            var steps = new (Action<UserProfile, JsonObject, Action<HTTPResponse>, Action> post, Action<UserProfile, Action<HTTPResponse>, Action> poll)[]
            {
                ((u, d, ok, f) => Client.PostInit(u.Id, match, 1, 1, d, ok, f), (u, ok, f) => Client.PollInit(u.Id, match, 1, 1, ok, f)),
                ((u, d, ok, f) => Client.PostChosen(u.Id, match, 1, 1, d, ok, f), (u, ok, f) => Client.PollChosen(u.Id, match, 1, 1, ok, f)),
                ((u, d, ok, f) => Client.PostKoas(0, 1, 1, u.ActiveFighter.Id, match, d, ok, f), (u, ok, f) => Client.PollKoas(0, 1, 1, u.ActiveFighter.Id, match, ok, f)),
                ((u, d, ok, f) => Client.PostIBR(u.Id, 1, match, d, ok, f), (u, ok, f) => Client.PollIBR(u.Id, 1, match, ok, f)),
            };
            // There are four steps, and each has two posts, one per side. That is eight posts,
            // which matches the eight log entries the spectate call returns at the end.
            foreach (var step in steps)
            {
                Assert.Equal(201, Call((ok, f) => step.post(kim, says("kim"), ok, f)).StatusCode);
                // Kim polls before Bo has posted and gets 202, meaning "not yet". After Bo's post,
                // each side's poll returns the other side's "say".
                Assert.Equal(202, Call((ok, f) => step.poll(kim, ok, f)).StatusCode);
                Assert.Equal(201, Call((ok, f) => step.post(bo, says("bo"), ok, f)).StatusCode);
                Assert.Equal("bo", Data(Call((ok, f) => step.poll(kim, ok, f)))["say"].String);
                Assert.Equal("kim", Data(Call((ok, f) => step.poll(bo, ok, f)))["say"].String);
            }

            // Ending the match answers with the state "Ended".
            Assert.Equal("Ended", Data(Call((ok, fail) => Client.PostEndMatch(match, ok, fail)))["state"].String);
            Assert.Equal(8, Data(Call((ok, fail) => Client.GetSpectateMatch(match, ok, fail)))["log"].Count);
        }
    }

    public class NetworkInfoTests : NetworkWorld
    {
        [Fact]
        public void ConfigDayAndNamesAreRead()
        {
            Assert.Equal("google", Data(Call((ok, fail) => Client.GetConfig(ok, fail)))["platform"].String);
            int day = 0, next = 0;
            Assert.True(Done((ok, fail) => Game.GetDay((d, n) => { day = d; next = n; ok(); }, fail)));
            // The day is the whole number of days since 1970-01-01 UTC. The second value is
            // seconds, and must lie between 1 and 86400, one day.
            Assert.Equal((int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays, day);
            Assert.InRange(next, 1, 86400);
            // The count is passed as the string "3", and the answer holds three non-empty names.
            var names = Data(Call((ok, fail) => Client.GetRandomNames("3", ok, fail)));
            Assert.Equal(3, names.Count);
            Assert.All(names.Array, n => Assert.False(string.IsNullOrEmpty(n.String)));
        }
    }

    public class NetworkErrorTests : NetworkWorld
    {
        [Fact]
        public void ARequestToASilentServerTimesOutIntoItsFail()
        {
            // The listener is started on a free loopback port but never accepts, so a request sent
            // to it gets no answer.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                MapApi(((IPEndPoint)silent.LocalEndpoint).Port);
                // The probe is made before the API is mapped to the silent port, and it succeeds,
                // so the request is sent at once.
                Assert.True(Done((ok, fail) => Client.CheckNetwork(ok, fail)));
                int ok = 0, fail = 0;
                var nugget = new TempNugget(CallType.None, r => ok++, () => fail++);
                // The Day request is built with 0.3 as its second argument. The elapsed time is
                // then required to fall between 0.25 and 5 seconds, ending in the TimedOut state.
                nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.Day, 0.3f));
                var clock = Stopwatch.StartNew();
                nugget.Send();
                Assert.True(Until(() => fail > 0));
                Assert.InRange(clock.Elapsed.TotalSeconds, 0.25, 5);
                // Five more frames run to show that fail is not run a second time.
                Engine.RunFrames(5);
                Assert.Equal(1, fail);
                Assert.Equal(0, ok);
                Assert.Equal(HTTPRequestStates.TimedOut, nugget.RequestToSend.State);
                // The timeout clears the known connection. An analytics event carrying the
                // request's URL is also recorded.
                Assert.False(Client.HasConnection);
                Assert.Contains(GameAnalytics.Sent, e => e.Contains("URL : " + nugget.RequestToSend.Uri));
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void ARefusedLoginFailsWithTheServersTextAndReleasesTheLock()
        {
            NewAccount("Kim");
            int timeouts = 0;
            // A wrong password ends in fail, not the timeout callback, and leaves "wrong password"
            // in Kimura.Message.
            Assert.False(Done((ok, fail) => Game.Login("Kim@mail.example", "wrong", u => ok(), fail, () => timeouts++)));
            Assert.Equal(0, timeouts);
            Assert.Equal("wrong password", Kimura.Message);
            Assert.False(Done((ok, fail) => Game.Login("nobody@mail.example", "pw9", u => ok(), fail, () => timeouts++)));
            Assert.Equal(0, timeouts);
            Assert.False(GameState.User.Network.LoggedIn);
            // A correct login right after two refusals succeeds, which shows each refusal released
            // the login lock.
            Assert.True(Done((ok, fail) => Game.Login("Kim@mail.example", "pw", u => ok(), fail, fail)));
        }

        [Fact]
        public void ARequestWithNoAnswerRunsItsFailOnceWithTheTimeoutText()
        {
            Assert.True(Done((ok, fail) => Client.CheckNetwork(ok, fail)));
            // The probe ran first; only then is the API pointed at a closed port, so GetDay is
            // sent and gets no answer.
            MapApi(ClosedPort());
            int fails = 0, got = 0;
            Game.GetDay((d, n) => got++, () => fails++);
            Assert.True(Until(() => fails > 0));
            Engine.RunFrames(5);
            Assert.Equal(1, fails);
            Assert.Equal(0, got);
            // The day callback never runs, and fail runs only once, leaving the timeout text in
            // Kimura.Message. No request is left pending and the icon is hidden.
            Assert.Equal("The server did not answer. Check your connection and try again.", Kimura.Message);
            Assert.Empty(Client.Nuggets);
            Assert.False(IconShown);
        }

        [Fact]
        public void AnAnswerThatIsNotHttpRunsTheFailOnce()
        {
            var closing = new TcpListener(IPAddress.Loopback, 0);
            closing.Start();
            try
            {
                MapApi(((IPEndPoint)closing.LocalEndpoint).Port);
                int fail = 0;
                var nugget = new TempNugget(CallType.None, r => { }, () => fail++);
                nugget.SetRequest(nugget.Get(Protocol.KimuraProtocol.Day));
                nugget.Send();
                // The test accepts the game's connection, reads the request (up to 4096 bytes),
                // replies with bytes that are not an HTTP response and then closes.
                using (var client = closing.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    stream.Read(new byte[4096], 0, 4096);
                    stream.Write(System.Text.Encoding.ASCII.GetBytes("hello\r\n\r\n"));
                }
                Assert.True(Until(() => fail > 0));
                Engine.RunFrames(5);
                Assert.Equal(1, fail);
                Assert.Equal(HTTPRequestStates.Error, nugget.RequestToSend.State);
                // The game logs the exception it could not read as an error.
                Assert.StartsWith("Exception : ", Assert.Single(m_Errors));
                // The one error that is expected here is cleared, so the check in Dispose does not
                // fail this test.
                m_Errors.Clear();
            }
            finally
            {
                closing.Stop();
            }
        }
    }
}
