/*
 * Drives the game's login, account merge, challenge and messaging flows through real dialogs
 * against an in-process game server, then checks both the client's GameState and the server's
 * account records. LoginWorld's constructor prepares every test: it loads the game data once,
 * installs a fresh user, sets the sign-in identity, starts Play Games and waits until the client
 * is connected. Its helpers seed server accounts and user documents, find buttons and fields by
 * hierarchy path, tap and type, and advance frames until a condition holds. LoginOnlineWorld adds
 * two logged-in server accounts and lets tests act as the rival's device or as support through the
 * same client. Most tests end with AssertNoErrors, so any error the game logs fails them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using GooglePlayGames;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Node = System.Text.Json.Nodes.JsonNode;

namespace Mmaf.Tests
{
    /// <summary>
    /// The game server stand-in, the game's data, a fresh local user, Play Games as the social
    /// platform with the test identity "g-kim,Kim", and the errors the game logs.
    /// </summary>
    public abstract class LoginWorld : TestWorld
    {
        protected LoginWorld()
        {
            // The flag is set before the server and the game singletons are touched. Nothing in
            // this class turns it off again, so it stays on for later tests in the same process.
            Kimura.Allow = true;
            // The discard reads Server only so that it exists before the client checks the network
            // further down.
            _ = Server;
            // Game data is loaded once per process. A later test finds Fighter already set and
            // skips the load.
            if (Data.Instance.Fighter == null)
            {
                // Initialise returns an enumerator of loading steps. Draining it in this loop runs
                // the whole load at once instead of spreading it over frames as a coroutine would.
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            // A new UserProfile replaces whatever user an earlier test left, so each test starts
            // as a new local player.
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            Kimura.Instance.ClearChallenge();
            // Google sign-in takes its id and display name from this variable, split at the comma:
            // the first test expects a local user id of "g-kim" and a SocialId of "Kim". Without
            // the variable, sign-in fails, as GoogleSignInWithoutATestIdentityShowsTheFailure
            // shows.
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", "g-kim,Kim");
            // Signing out before Activate keeps an earlier test's authenticated user from carrying
            // over.
            PlayGamesPlatform.Instance.SignOut();
            PlayGamesPlatform.Activate();
            // Reading the instance creates the Game object, and one engine step lets its start-up
            // run before the client is used.
            _ = MonoSingleton<Game>.Instance;
            Engine.Step();
            var client = CanvasSingleton<Server>.Instance;
            client.CheckNetwork();
            // Construction fails unless, within the bound, the client reports a connection and has
            // no nuggets left in its queue. This keeps each test from starting while start-up
            // calls are still running.
            Assert.True(RunUntil(() => client.HasConnection && client.Nuggets.Count == 0, 5000));
        }

        /// <summary>
        /// Shorthand for the dialog manager that opens, stacks and closes every dialog in these
        /// tests.
        /// </summary>
        protected static Dialogger Dialogs { get { return CanvasSingleton<Dialogger>.Instance; } }

        /// <summary>
        /// m_LoggedIn is set only by the success callback that Open passes to the login dialog.
        /// m_Dialog compares equal to null once Unity has destroyed the dialog, which is how tests
        /// check that it closed.
        /// </summary>
        protected bool m_LoggedIn;
        protected LoginDialog m_Dialog;

        /// <summary>
        /// Opens the login dialog and waits half a second (16 frames) so its panels are shown
        /// before anything is pressed.
        /// </summary>
        protected LoginDialog Open()
        {
            // The lambda is the dialog's success callback, and it only sets the flag. The tests
            // then check GameState themselves.
            m_Dialog = Dialogs.Login(() => m_LoggedIn = true);
            Wait(0.5f);
            return m_Dialog;
        }

        /// <summary>Taps Google: the stand-in signs Kim in, and the panel logs in with the phone's device id.</summary>
        protected void SignInWithGoogle()
        {
            // Press asserts that the button is active, so this fails if the login panel is not up
            // yet.
            Press(m_Dialog, "Dialog/Login/Buttons/BtnGoogle");
            // Authentication completes over later frames, so the wait runs frames until the social
            // platform reports it.
            Assert.True(RunUntil(() => Social.localUser.authenticated));
        }

        /// <summary>A user document: one fighter (named, levelled, in a story chapter) and soft currency.</summary>
        protected static string Doc(string id, string name, string fighter, int level = 1, int soft = 0, long step = 0)
        {
            // Values are pasted in as they stand, so callers pass plain ids and names. Soft coins
            // go under soft.c, the step is written as a string, and the client version is the
            // running build's. With no fighter the user has an empty fighters array. Otherwise the
            // fighter id is listed and made active, and it keys a single fighter entry with that
            // level and story chapter "st-1". Example: Doc("u-local", "Guest", "f-loc", 2, 10, 5)
            // gives a level 2 fighter, 10 coins and step "5".
            return "{\"user\":{\"id\":\"" + id + "\",\"username\":\"" + name + "\",\"soft\":{\"c\":" + soft + "},\"step\":\"" + step +
                "\",\"status\":\"InGym\",\"visible\":\"Online\",\"client\":{\"version\":\"" + Application.version + "\"}" +
                (fighter == null ? "},\"fighters\":[]}" : ",\"fighter\":[\"" + fighter + "\"],\"active\":\"" + fighter + "\"},\"fighters\":[{\"" + fighter +
                "\":{\"state\":{\"id\":\"" + fighter + "\",\"uid\":\"" + id + "\",\"l\":" + level + "},\"nickname\":{\"n\":\"" + fighter + "\",\"o\":[]},\"story\":{\"c\":\"st-1\"}}}]}");
        }

        /// <summary>Makes the document the game's user.</summary>
        protected static UserProfile Local(string document)
        {
            // GameState.Load builds the profile from the parsed document and SetUser installs it.
            // The user is returned so callers can change it further, as LoginOnlineWorld does with
            // its token.
            var user = GameState.Load(document.ParseJson());
            MonoSingleton<GameState>.Instance.SetUser(user);
            return user;
        }

        /// <summary>An account on the server; with socialId its Google password is that id as the game sends it.</summary>
        protected Account Account(string username, string fighter = null, string socialId = null, string question = "lcd3", string answer = "blue", int soft = 0)
        {
            var s = Server.State;
            // Server state is changed only under its Sync lock, the same lock the tests take
            // whenever they read or write accounts.
            lock (s.Sync)
            {
                // The email is the username with "-device" appended. The answer is stored as an
                // MD5 hash, and the defaults, question "lcd3" and answer "blue", are what the
                // merge test expects. The token is a fresh GUID written without dashes.
                var a = new Account { Id = s.NewId(), Username = username, Email = username + "-device", Question = question, Answer = answer.HashToMD5(), Token = Guid.NewGuid().ToString("N") };
                if (socialId != null)
                    a.Passwords["google"] = socialId.HashToMD5();
                // The server document always has level 3 and the given soft coins. fighter may be
                // null, which gives an account with no fighters.
                s.StoreDocument(a, Node.Parse(Doc(a.Id, username, fighter, 3, soft)).AsObject(), false);
                s.StampUser(a);
                // The account is listed only after its document is stored and stamped.
                s.Accounts[a.Id] = a;
                return a;
            }
        }

        /// <summary>Taps a shown button at its place on the screen, through the button manager.</summary>
        protected static void Press(Component root, string path)
        {
            // The assert fails, naming the path, if the button is missing or any of its parents is
            // inactive. Tap then goes through the button manager rather than calling the handler
            // directly.
            var button = root.transform.FindComponent<RectButton>(path);
            Assert.True(button != null && button.gameObject.activeInHierarchy, path + " is not shown");
            Tap(button);
        }

        /// <summary>Types into an input field and ends the edit.</summary>
        protected static void Type(Component root, string path, string text)
        {
            var field = root.transform.FindComponent<InputField>(path);
            // Activating, setting the text and deactivating ends an edit the way the player would.
            // Tests read the field's error text and the Continue button's state right after Type
            // without running frames, which only works if ending the edit updates them at once.
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }

        protected static string Text(Component root, string path)
        {
            // Reads the label at the path. A missing path throws instead of returning an empty
            // string.
            return root.transform.FindComponent<Text>(path).text;
        }

        protected static bool Shown(Component root, string path)
        {
            // activeInHierarchy is false when any parent is inactive, so a panel counts as shown
            // only if its whole chain is active. A missing path throws.
            return root.transform.Find(path).gameObject.activeInHierarchy;
        }

        protected static bool Enabled(Component root, string path)
        {
            // Reads the button's Interactable flag, whether or not the button is visible.
            return root.transform.FindComponent<RectButton>(path).Interactable;
        }

        protected static void Wait(float seconds)
        {
            // Seconds become frames at 30 per second plus one, with the fraction cut off: 0.5
            // gives 16 frames and 2 gives 61.
            RunFrames((int)(seconds * 30f) + 1);
        }

        /// <summary>Errors logged since the last call.</summary>
        protected List<string> TakeErrors()
        {
            // The list is copied before it is cleared, so the caller keeps the errors while the
            // next call sees only newer ones.
            var errors = m_Errors.ToList();
            m_Errors.Clear();
            return errors;
        }

        public override void Dispose()
        {
            // The identity is cleared before the base cleanup so no later test inherits it. A test
            // can also clear it earlier itself.
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", null);
            base.Dispose();
        }
    }

    /// <summary>The login dialog: Google sign-in, a new name and its question, the merge, playing as guest.</summary>
    public class LoginDialogTests : LoginWorld
    {
        [Fact]
        public void GoogleSignInLogsInToTheAccountAndLoadsItsSave()
        {
            // The account carries the Google password for the test identity, so sign-in finds it
            // straight away and the dialog never asks for a username.
            var account = Account("Kimbo", "f-srv", socialId: "g-kim", soft: 70);
            Open();
            Assert.True(Shown(m_Dialog, "Dialog/Login"));
            // The error line starts hidden, so its later appearance in another test is meaningful.
            Assert.False(Shown(m_Dialog, "Dialog/Login/Content/TxtError"));

            SignInWithGoogle();
            Assert.Equal("g-kim", Social.localUser.id);
            // The Creating panel is up while the login request runs after sign-in.
            Assert.True(Shown(m_Dialog, "Dialog/Creating"));
            Assert.True(RunUntil(() => m_LoggedIn));
            Wait(0.5f);

            // After a successful login the dialog destroys itself.
            Assert.True(m_Dialog == null);
            Assert.Equal("Kim", Kimura.SocialId);
            Assert.Equal(account.Id, GameState.User.Id);
            Assert.Equal("Kimbo", GameState.User.Name);
            Assert.Equal("f-srv", GameState.Fighter.Id);
            Assert.Equal(70, GameState.User.Soft.Current);
            Assert.True(GameState.User.Network.LoggedIn);
            Assert.Equal(AccountState.Active, GameState.User.Network.State);
            Assert.Equal(account.Token, GameState.User.Network.AccessToken);
            // Logging in records the phone's device id among the account's email aliases.
            Assert.Contains(SystemInfo.deviceUniqueIdentifier, account.EmailAliases);
            AssertNoErrors();
        }

        [Fact]
        public void GoogleSignInWithoutATestIdentityShowsTheFailure()
        {
            // With no identity set, sign-in fails on purpose.
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", null);
            Open();
            Press(m_Dialog, "Dialog/Login/Buttons/BtnGoogle");

            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Login/Content/TxtError")));
            Assert.False(Social.localUser.authenticated);
            Assert.Equal("Logging in failed. Please try again.", Text(m_Dialog, "Dialog/Login/Content/TxtError"));
            // The Google button is enabled again after the failure, so the player can retry.
            Assert.True(Enabled(m_Dialog, "Dialog/Login/Buttons/BtnGoogle"));
            AssertNoErrors();
        }

        [Fact]
        public void NewPlayerChoosesAFreeNameAndAQuestionAndTheAccountIsCreatedWithTheDeviceId()
        {
            // A guest with a fighter: the account made from this save logs in without the merge.
            Local(Doc("", "Guest", "f-loc"));
            // The local save's fighter should end up on the new account, as the last assert
            // checks.
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username")));

            // The surrounding spaces are deliberate; the lookup by "Newbie" below shows how they
            // are handled.
            Type(m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", " Newbie ");
            Assert.True(Enabled(m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue"));
            Press(m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question")));
            // Message holds the server's reply to the name check, which has to come back before
            // the Question panel appears.
            Assert.Equal("username is free", Kimura.Message);

            var question = m_Dialog.transform.FindComponent<LoginQuestionPanel>("Dialog/Question");
            var tiles = m_Dialog.transform.FindComponent<QuestionTilePanel>("Dialog/Question/Questions").Tiles;
            // Six question tiles are offered in a fixed order, and the first is chosen by default.
            Assert.Equal(new[] { "lcd1", "lcd2", "lcd3", "lcd4", "lcd5", "lcd6" }, tiles.Select(t => t.Id));
            Assert.Equal("lcd1", question.ChosenQuestion);
            // As after other panel changes, half a second passes before the next tap.
            Wait(0.5f);
            Tap(tiles[3].transform.FindComponent<RectButton>("Button"));
            Assert.Equal("lcd4", question.ChosenQuestion);
            // Choosing a question does not enable Continue; an answer has to be typed first.
            Assert.False(Enabled(m_Dialog, "Dialog/Question/Buttons/BtnContinue"));
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "Rex");
            Assert.True(Enabled(m_Dialog, "Dialog/Question/Buttons/BtnContinue"));

            Press(m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            Assert.True(Shown(m_Dialog, "Dialog/Creating"));
            Assert.True(RunUntil(() => m_LoggedIn));
            // The name goes to the server as it was checked, without the spaces around it.
            var account = Server.State.FindByUsername("Newbie");
            // Comparing tuples checks the device id, the chosen question and the stored name in
            // one assert.
            Assert.Equal((SystemInfo.deviceUniqueIdentifier, "lcd4", "Newbie"), (account.Udid, account.Question, account.Username));
            // The new account's id becomes the local user's, and the fighter is still the one from
            // the guest save.
            Assert.Equal((account.Id, "f-loc"), (GameState.User.Id, GameState.Fighter.Id));
            AssertNoErrors();
        }

        [Fact]
        public void AFailedCreationLetsThePlayerRetryAndGoBack()
        {
            // Unlike Press, this taps without first asserting that the button is shown.
            Action<string> tap = path => Tap(m_Dialog.transform.FindComponent<RectButton>("Dialog/" + path));
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username")));
            Type(m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "Newbie");
            tap("Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question")));
            var tiles = m_Dialog.transform.FindComponent<QuestionTilePanel>("Dialog/Question/Questions").Tiles;

            // Another player takes the name before the account is created: the server refuses it,
            // and the question comes back open, so Continue tries the creation again (not the merge).
            Account("Newbie");
            // Two rounds show that each Continue sends a fresh creation and that the panel comes
            // back each time. The tiles stay tappable, so the dialog is still creating an account,
            // not merging.
            for (int i = 0; i < 2; i++)
            {
                Wait(0.5f);
                Assert.All(tiles, t => Assert.True(t.transform.FindComponent<RectButton>("Button").Interactable));
                Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "Rex");
                tap("Question/Buttons/BtnContinue");
                Assert.True(RunUntil(() => Text(m_Dialog, "Dialog/Creating/Content/TxtError") == "username taken"));
                // The shorter bound covers the time the error stays on screen before the Question
                // panel returns.
                Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question"), 120));
            }

            Wait(0.5f);
            // Back from the Question panel returns to the Attempting username panel, where another
            // name can be checked.
            tap("Question/Buttons/BtnBack");
            Assert.True(Shown(m_Dialog, "Dialog/Username/Attempting"));
            Type(m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "Newbie2");
            tap("Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question")));
            Wait(0.5f);
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "Rex");
            tap("Question/Buttons/BtnContinue");
            Assert.True(RunUntil(() => m_LoggedIn));
            // The account made under the second name is the one that gets logged in.
            Assert.Equal(Server.State.FindByUsername("Newbie2").Id, GameState.User.Id);
            AssertNoErrors();
        }

        [Fact]
        public void TakenNameLeadsToTheMergeWhichTakesOnlyTheRightAnswer()
        {
            // This account has no Google password, so sign-in cannot find it and the player is
            // asked for a name.
            var taken = Account("Taken", "f-srv");
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username")));
            // Typing the name in lowercase still finds the account, and the welcome text uses the
            // name as typed.
            Type(m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "taken");
            Press(m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username/Found")));
            Assert.False(Shown(m_Dialog, "Dialog/Username/Attempting"));
            Assert.Equal("Welcome back, taken!", Text(m_Dialog, "Dialog/Username/Found/Content/TxtBody"));
            // The username panel keeps the found account's id, which the merge then uses.
            Assert.Equal(taken.Id, m_Dialog.transform.FindComponent<UsernameStatePanel>("Dialog/Username").ConflictedUserId);

            // The account's own question is shown, and no other may be chosen.
            Press(m_Dialog, "Dialog/Username/Found/Buttons/BtnConfirm");
            Assert.True(Shown(m_Dialog, "Dialog/Question"));
            var question = m_Dialog.transform.FindComponent<LoginQuestionPanel>("Dialog/Question");
            // The question is the account's stored one, not the default first tile.
            Assert.Equal("lcd3", question.ChosenQuestion);
            var tiles = m_Dialog.transform.FindComponent<QuestionTilePanel>("Dialog/Question/Questions").Tiles;
            // Every tile is locked, because a merge has to answer the account's own question.
            Assert.All(tiles, t => Assert.False(t.transform.FindComponent<RectButton>("Button").Interactable));

            // "red" does not match the stored answer "blue".
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "red");
            Wait(0.5f);
            Press(m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Text(m_Dialog, "Dialog/Creating/Content/TxtError") == "wrong answer"));
            // Waiting 3.2 seconds (97 frames) lets the error show and the Question panel return.
            Wait(3.2f);
            Assert.True(Shown(m_Dialog, "Dialog/Question"));
            Assert.Equal("lcd3", question.ChosenQuestion);
            // After a wrong answer the answer field is emptied but the question stays.
            Assert.Equal(string.Empty, question.Answer);
            // A failed merge stores no Google password on the account.
            Assert.False(taken.Passwords.ContainsKey("google"));

            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "blue");
            Press(m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            // Merged, the panel logs in with the device id, which the account then knows.
            Assert.True(RunUntil(() => m_LoggedIn));
            // A successful merge stores the hashed social id as the account's Google password.
            Assert.Equal("g-kim".HashToMD5(), taken.Passwords["google"]);
            Assert.Contains(SystemInfo.deviceUniqueIdentifier, taken.EmailAliases);
            Assert.Equal(taken.Id, GameState.User.Id);
            // The server account's fighter is kept, because the local user had none.
            Assert.Equal("f-srv", GameState.Fighter.Id);
            AssertNoErrors();
        }

        [Fact]
        public void ClosingTheDialogPlaysAsGuest()
        {
            // The email is set only so the test can see that closing the dialog clears it.
            GameState.User.Email = "old@example";
            Open();
            bool closed = false;
            m_Dialog.OnManualClose += () => closed = true;
            // The Game's EventSystem is active while the dialog is up, and closing the dialog
            // turns it off.
            var events = MonoSingleton<Game>.Instance.transform.Find("EventSystem").gameObject;
            Assert.True(events.activeSelf);
            SignInWithGoogle();

            // Closing after sign-in signs the player out, makes them a guest with the name "Guest"
            // and an empty email, and raises OnManualClose without calling the login callback.
            Press(m_Dialog, "Dialog/BtnClose");
            Wait(0.5f);
            Assert.True(closed);
            Assert.True(m_Dialog == null);
            Assert.False(Dialogs.HasDialog);
            Assert.False(events.activeSelf);
            Assert.False(Social.localUser.authenticated);
            Assert.Equal(AccountState.Guest, GameState.User.Network.State);
            Assert.Equal("Guest", GameState.User.Name);
            Assert.Equal(string.Empty, GameState.User.Email);
            Assert.False(m_LoggedIn);
            AssertNoErrors();
        }

        [Fact]
        public void NameLengthAndSpacesAndAnEmptyAnswerAreRefused()
        {
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username")));
            const string input = "Dialog/Username/Attempting/Content/BtnUsername/Input", error = "Dialog/Username/Attempting/Content/TxtError", next = "Dialog/Username/Attempting/Buttons/BtnContinue";
            // The three refused names have 2 characters, 16 characters and an inner space. The
            // expected message depends only on whether the name contains a space.
            foreach (var name in new[] { "ab", "abcdefghijklmnop", "a bc" })
            {
                Type(m_Dialog, input, name);
                Assert.True(Shown(m_Dialog, error));
                Assert.Equal(name.Contains(" ") ? "A username cannot hold spaces." : "A username needs 3 to 15 characters.", Text(m_Dialog, error));
                Assert.False(Enabled(m_Dialog, next));
            }
            // " abc " is accepted with no error even though it has spaces, so the spaces around a
            // name are not counted.
            Type(m_Dialog, input, " abc ");
            Assert.False(Shown(m_Dialog, error));
            Assert.True(Enabled(m_Dialog, next));

            Press(m_Dialog, next);
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question")));
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "x");
            Assert.True(Enabled(m_Dialog, "Dialog/Question/Buttons/BtnContinue"));
            // Clearing a valid answer brings the error back and disables Continue again.
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "");
            Assert.Equal("The answer needs at least one character.", Text(m_Dialog, "Dialog/Question/Content/TxtError"));
            Assert.False(Enabled(m_Dialog, "Dialog/Question/Buttons/BtnContinue"));

            Wait(0.5f);
            Press(m_Dialog, "Dialog/Question/Buttons/BtnBack");
            Assert.True(Shown(m_Dialog, "Dialog/Username/Attempting"));
            Assert.False(Shown(m_Dialog, "Dialog/Question"));
            AssertNoErrors();
        }

        [Fact]
        public void ALoginThatGetsNoAnswerAfterTheCreationShowsTheFailureAndSendsNoSecondCreation()
        {
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Username")));
            Type(m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "Newbie");
            Press(m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question")));
            Wait(0.5f);
            Type(m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "Rex");

            // Once the account is made the server is gone, so the login after it gets no answer.
            int closed = ClosedPort();
            int creates = 0;
            // The handler counts creation requests by their log lines, so the test can prove that
            // no second creation is sent.
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (text.StartsWith("SENDING REQUEST") && text.Contains("/account/create")) creates++;
                if (text.StartsWith("RECIEVED RESPONSE") && text.Contains("/account/create"))
                    MapApi(closed);
            };
            Application.logMessageReceived += onLog;
            // Logging is switched on only for this block so the handler sees the request lines.
            // The finally block turns it off and removes the handler even if an assert fails.
            Kimura.AllowLogs = true;
            try
            {
                Press(m_Dialog, "Dialog/Question/Buttons/BtnContinue");
                // The no-answer error shows on the Creating panel, and the Question panel comes
                // back afterwards.
                Assert.True(RunUntil(() => Text(m_Dialog, "Dialog/Creating/Content/TxtError") == "The server did not answer. Check your connection and try again."));
                Assert.True(RunUntil(() => Shown(m_Dialog, "Dialog/Question"), 120));
            }
            finally
            {
                Kimura.AllowLogs = false;
                Application.logMessageReceived -= onLog;
            }
            // Exactly one creation was sent, the account exists on the server, and the player is
            // still not logged in.
            Assert.Equal(1, creates);
            Assert.NotNull(Server.State.FindByUsername("Newbie"));
            Assert.False(m_LoggedIn);
            AssertNoErrors();
        }
    }

    /// <summary>Logging in with a local save and a server save that both have fighters.</summary>
    public class LoginMergeDialogTests : LoginWorld
    {
        /// <summary>
        /// The test runs twice: once keeping the server save and once keeping the local save.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheChosenSaveGoesOnAsTheAccount(bool server)
        {
            // Both sides have a fighter. The server has a level 3 fighter and 70 coins; the local
            // save has a level 2 fighter, 10 coins and step 5. With fighters on both sides, the
            // merge dialog opens instead of a plain login.
            var account = Account("Kimbo", "f-srv", socialId: "g-kim", soft: 70);
            Local(Doc("u-local", "Kim", "f-loc", 2, 10, 5));
            Open();
            SignInWithGoogle();
            Assert.True(RunUntil(() => Dialogs.ActiveDialog is AccountMergeDialog));
            Wait(0.5f);
            var merge = (AccountMergeDialog)Dialogs.ActiveDialog;
            Assert.Contains("f-loc", Text(merge, "Dialog/ComparePanel/Cache/FighterName/Txt"));
            Assert.Contains("f-srv", Text(merge, "Dialog/ComparePanel/Server/FighterName/Txt"));
            // The level is padded to two digits inside a colour tag, so level 2 shows as "02".
            Assert.Matches("^Level <color=#[0-9A-F]+>02</color>$", Text(merge, "Dialog/ComparePanel/Cache/Level/Txt"));
            Assert.Matches("^<color=#[0-9A-F]+>70</color> coins$", Text(merge, "Dialog/ComparePanel/Server/Coins/Txt"));

            // A choice is confirmed or taken back.
            Press(merge, "Dialog/ComparePanel/Server");
            // Picking a side hides the compare panel and shows that side's fighter on the confirm
            // panel.
            Assert.False(Shown(merge, "Dialog/ComparePanel"));
            Assert.Equal("f-srv", Text(merge, "Dialog/ConfirmPanel/Info/FighterName/Txt"));
            Press(merge, "Dialog/ConfirmPanel/BtnNo");
            Assert.True(Shown(merge, "Dialog/ComparePanel"));
            Assert.False(Shown(merge, "Dialog/ConfirmPanel"));

            Press(merge, server ? "Dialog/ComparePanel/Server" : "Dialog/ComparePanel/Cache");
            Assert.Equal(server ? "f-srv" : "f-loc", Text(merge, "Dialog/ConfirmPanel/Info/FighterName/Txt"));
            Press(merge, "Dialog/ConfirmPanel/BtnYes");
            // After Yes the saving panel has finished and the exit panel waits. The login callback
            // runs only after Finish.
            Assert.True(RunUntil(() => Shown(merge, "Dialog/ExitPanel")));
            Assert.False(Shown(merge, "Dialog/SavingPanel"));
            Assert.False(m_LoggedIn);

            Press(merge, "Dialog/ExitPanel/BtnFinish");
            Assert.True(RunUntil(() => m_LoggedIn && !Dialogs.HasDialog));
            string fighter = server ? "f-srv" : "f-loc";
            // The account's id and name win in both cases; the fighter and the coins come from the
            // chosen save, so coins are 70 or 10.
            Assert.Equal(account.Id, GameState.User.Id);
            Assert.Equal("Kimbo", GameState.User.Name);
            Assert.Equal(fighter, GameState.Fighter.Id);
            Assert.Equal(server ? 70 : 10, GameState.User.Soft.Current);
            Assert.True(GameState.User.Network.LoggedIn);
            Assert.Equal(AccountState.Active, GameState.User.Network.State);
            // The server's account records the chosen fighter as active, and the local cache in
            // PlayerPrefs holds it too.
            Assert.Equal(fighter, account.ActiveFighterId);
            Assert.Contains(fighter, PlayerPrefs.GetString("user-cache"));
            AssertNoErrors();
        }
    }

    /// <summary>Two accounts on the server: the player's, logged in here, and a rival's.</summary>
    public abstract class LoginOnlineWorld : LoginWorld
    {
        /// <summary>
        /// m_Me is the account the local user is logged in as. m_Rival is only on the server, and
        /// m_RivalUser is its profile, built locally for the rival's fighter data.
        /// </summary>
        protected readonly Account m_Me;
        protected readonly Account m_Rival;
        protected readonly UserProfile m_RivalUser;

        protected LoginOnlineWorld()
        {
            m_Me = Account("Kimbo", "f-me");
            m_Rival = Account("Rival", "f-riv");
            // The local user is the player's own document with the account's token, so the client
            // acts as logged in without going through the dialog.
            Local(Doc(m_Me.Id, "Kimbo", "f-me", 3)).Network.SetToken(m_Me.Token);
            // The rival's profile is loaded but not installed, and only its fighter's match data
            // is used.
            m_RivalUser = GameState.Load(Doc(m_Rival.Id, "Rival", "f-riv", 4).ParseJson());
        }

        /// <summary>
        /// The same client the game uses also sends the requests made in the rival's or support's
        /// name.
        /// </summary>
        protected static Server Client { get { return CanvasSingleton<Server>.Instance; } }

        /// <summary>What reached the rival's inbox on the server (taken out of it).</summary>
        protected List<JsonObject> RivalInbox()
        {
            lock (Server.State.Sync)
            {
                // Each message is sent through a JSON string and parsed again, which gives objects
                // built separately from the server's nodes. Clearing the inbox under the lock
                // means each call returns only messages that arrived since the previous one.
                var messages = m_Rival.Inbox.Select(m => m.ToJsonString().ParseJson()).ToList();
                m_Rival.Inbox.Clear();
                return messages;
            }
        }

        /// <summary>Puts the title screen up, as the scene controller does: it reads the player's inbox while it is up.</summary>
        protected static HudController Screen()
        {
            // Without this screen the player's inbox is not read, so messages and challenges would
            // not reach the game.
            var hud = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("TitleHud")).GetComponent<HudController>();
            MonoSingleton<SceneController>.Instance.Initialise(hud);
            hud.BeginHud();
            return hud;
        }

        /// <summary>A request of the rival's device or of support, sent through the game's client and answered.</summary>
        protected static void Send(Action<Action<BestHTTP.HTTPResponse>> request)
        {
            BestHTTP.HTTPResponse response = null;
            // The request's callback stores the response, and frames run until it has been called.
            request(r => response = r);
            Assert.True(RunUntil(() => response != null));
            // On failure the assert message is the response body.
            Assert.True(response.IsSuccess, response.DataAsText);
        }

        protected ChallengeMessage FromRival(ChallengeState state, string sessionId = "")
        {
            // A challenge message from the rival to the player, naming both fighters. The session
            // id is empty unless given.
            return new ChallengeMessage(m_Rival.Id, "Rival", "f-riv", "f-riv", state, m_Me.Id, "f-me", sessionId);
        }
    }

    /// <summary>Challenges through the challenge dialog, the rival's side played on the server.</summary>
    public class LoginChallengeTests : LoginOnlineWorld
    {
        /// <summary>
        /// Builds the opponent the challenge dialog needs from the server's friend info for the
        /// rival. The frames run until the info arrives.
        /// </summary>
        private ChallengeableUser Rival()
        {
            var rival = new ChallengeableUser();
            JsonObject data = null;
            Kimura.Instance.GetFriendInfo(m_Rival.Id, d => data = d, null, null);
            Assert.True(RunUntil(() => data != null));
            rival.Deserialise(data);
            return rival;
        }

        private static string Body(Component dialog)
        {
            return Text(dialog, "Dialog/Content/TxtBody");
        }

        private static string Localised(string key, params object[] args)
        {
            return Singleton<Localiser>.Instance.Localise(key, args);
        }

        /// <summary>The player challenges the rival from a challenge dialog, as the friends' screens open it.</summary>
        private ChallengeDialog Challenge()
        {
            // Setting the Requesting state sends the challenge. The body changes to the waiting
            // text once the server has accepted it.
            var dialog = Dialogs.ChallengeDialog();
            dialog.SetOpponent(Rival());
            dialog.SetState(ChallengeState.Requesting);
            Assert.True(RunUntil(() => Body(dialog) == Localised("dialog-server-sent-challenge-waiting"), 1500));
            // Exactly one message reaches the rival: a Request from the player carrying the
            // session id the client now holds.
            var request = RivalInbox().Single().To<ChallengeMessage>();
            Assert.Equal(ChallengeState.Request, request.MessageState);
            Assert.Equal(m_Me.Id, request.UserId);
            Assert.Equal(Kimura.Instance.Challenge.SessionId, request.SessionId);
            return dialog;
        }

        /// <summary>The rival's challenge, which opens the dialog by itself on the player's screen.</summary>
        private ChallengeDialog Challenged()
        {
            // A Request posted in the rival's name makes the player's screen open the dialog
            // without any other action. Callers put the screen up first.
            Send(done => Client.PostChallenge(FromRival(ChallengeState.Request).Serialise(), done, null));
            Assert.True(RunUntil(() => Dialogs.ActiveDialog is ChallengeDialog, 1500));
            var dialog = (ChallengeDialog)Dialogs.ActiveDialog;
            Wait(0.5f);
            Assert.Equal(Localised("dialog-server-challenge-request", "Rival"), Body(dialog));
            // The primary button is hidden on an incoming challenge, leaving the accept and reject
            // buttons.
            Assert.False(Shown(dialog, "Dialog/Buttons/BtnPrimary"));
            return dialog;
        }

        [Fact]
        public void ChallengeIsSentAcceptedByTheRivalAndJoined()
        {
            Screen();
            var dialog = Challenge();
            bool found = false;
            dialog.FoundMatch += () => found = true;
            string session = Kimura.Instance.Challenge.SessionId;
            // The server keeps a match per session id, with its state as a string.
            var match = Server.State.Matches[session];
            Assert.Equal("Request", match.State);

            // The rival's accept carries its fighter's match data. After it, the dialog raises
            // FoundMatch, and the match is Joined with the player's fighter added.
            Send(done => Client.PostChallengeAccept(session, FromRival(ChallengeState.Accept, session).Serialise(), m_RivalUser.ActiveFighter.MatchSerialise(), done, null));
            Assert.True(RunUntil(() => found, 1500));

            Assert.Equal("Joined", match.State);
            Assert.True(match.Fighters.ContainsKey(m_Me.Id));
            Assert.Equal("f-riv", CombatInfo.Instance.Opponent.Id);
            Assert.Equal("Rival", CombatInfo.Instance.Opponent.User.Name);
            // The found match is a ranked PvP fight against the rival's fighter, and the session
            // id is kept.
            Assert.Equal(MatchType.PvP, CombatInfo.Instance.Match.Type);
            Assert.Equal(GameLocation.Ranked, CombatInfo.Instance.Match.Location);
            Assert.Equal(session, Kimura.Instance.Challenge.SessionId);
            AssertNoErrors();
        }

        [Fact]
        public void ChallengeFromTheRivalOpensByItselfAndAcceptingGoesToTheFight()
        {
            Screen();
            var dialog = Challenged();
            string session = Kimura.Instance.Challenge.SessionId;
            // Accepting moves the server match to Accepted and sends the rival an Accept message.
            Press(dialog, "Dialog/Buttons/Confirm/BtnAccept");
            Assert.True(RunUntil(() => Server.State.Matches[session].State == "Accepted", 1500));
            Assert.Equal(ChallengeState.Accept, RivalInbox().Single().To<ChallengeMessage>().MessageState);

            // When the rival joins, the game goes to the combat HUD and the dialog is destroyed.
            Send(done => Client.PostChallengeJoin(session, FromRival(ChallengeState.Join, session).Serialise(), m_RivalUser.ActiveFighter.MatchSerialise(), done, null));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is CombatHud, 1500));
            Assert.True(dialog == null);
            Assert.Equal("f-riv", CombatInfo.Instance.Opponent.Id);
            Assert.Equal(MatchType.PvP, CombatInfo.Instance.Match.Type);
            Assert.Equal(session, Kimura.Instance.Challenge.SessionId);
            AssertNoErrors();
        }

        [Fact]
        public void ARejectedChallengeIsShownAndTheRivalsIsRejected()
        {
            Screen();
            var dialog = Challenge();
            int cleanups = 0;
            dialog.Cleanup += () => cleanups++;
            string session = Kimura.Instance.Challenge.SessionId;
            // The rival's rejection raises Cleanup, shows the rejected text and drops the client's
            // challenge. The primary button then closes the dialog.
            Send(done => Client.PostChallengeReject(session, FromRival(ChallengeState.Reject, session).Serialise(), done, null));
            Assert.True(RunUntil(() => cleanups > 0, 1500));
            Assert.Equal(Localised("dialog-server-challenge-rejected", "Rival"), Body(dialog));
            Assert.Null(Kimura.Instance.Challenge);
            Press(dialog, "Dialog/Buttons/BtnPrimary");
            Wait(0.5f);
            Assert.True(dialog == null);

            // The second half reverses the roles: the rival's challenge arrives, and the player
            // declines it.
            dialog = Challenged();
            session = Kimura.Instance.Challenge.SessionId;
            Assert.Equal(Localised("dialog-server-challenge-decline-button"), Text(dialog, "Dialog/Buttons/Confirm/BtnReject/Txt"));
            Press(dialog, "Dialog/Buttons/Confirm/BtnReject");
            // Declining drops the client's challenge, moves the server match to Rejected and sends
            // the rival a Reject message.
            Assert.True(RunUntil(() => Kimura.Instance.Challenge == null, 1500));
            Assert.Equal("Rejected", Server.State.Matches[session].State);
            Assert.Equal(ChallengeState.Reject, RivalInbox().Single().To<ChallengeMessage>().MessageState);
            Press(dialog, "Dialog/Buttons/BtnPrimary");
            Wait(0.5f);
            Assert.True(dialog == null);
            Assert.False(Dialogs.HasDialog);
            AssertNoErrors();
        }

        [Fact]
        public void AVersionMismatchSendsTheOlderSideANoteThatTellsItToUpdate()
        {
            lock (Server.State.Sync)
                m_Rival.User["client"]["version"] = "0.9.0";
            var dialog = Dialogs.ChallengeDialog();
            int cleanups = 0;
            dialog.Cleanup += () => cleanups++;
            dialog.SetOpponent(Rival());
            dialog.SetState(ChallengeState.Requesting);
            Wait(0.5f);
            // Cleanup runs once, during SetState, and the body says the rival's game is out of
            // date.
            Assert.Equal(1, cleanups);
            Assert.Equal(Localised("dialog-they-are-old", "Rival"), Body(dialog));
            // The accept button then sends the rival a Version note from the player and closes the
            // dialog, with no match created and no challenge kept.
            Press(dialog, "Dialog/Buttons/Confirm/BtnAccept");
            List<JsonObject> inbox = null;
            Assert.True(RunUntil(() => dialog == null && (inbox = RivalInbox()).Count > 0));
            var note = inbox.Single();
            Assert.Equal("Version", note["type"].String);
            Assert.Equal(m_Me.Id, note["sender"].String);
            Assert.Empty(Server.State.Matches);
            Assert.Null(Kimura.Instance.Challenge);

            // The same note from a newer rival reaches the player: the dialog says to update.
            lock (Server.State.Sync)
                m_Rival.User["client"]["version"] = "1.1.0";
            Screen();
            Send(done => Client.PostMessage(m_Me.Id, new VersionMessage(m_Me.Id, "Rival", m_Rival.Id).Serialise(), done, null));
            Assert.True(RunUntil(() => Dialogs.ActiveDialog is ChallengeDialog, 1500));
            dialog = (ChallengeDialog)Dialogs.ActiveDialog;
            Assert.Equal(Localised("dialog-i-am-old", "Rival"), Body(dialog));
            Assert.Equal(Localised("dialog-i-am-old-update-button"), Text(dialog, "Dialog/Buttons/Confirm/BtnAccept/Txt"));
            Press(dialog, "Dialog/Buttons/Confirm/BtnReject");
            Wait(0.5f);
            Assert.True(dialog == null);
            AssertNoErrors();
        }
    }

    /// <summary>Messages into the inbox, push campaigns, the friend dialog and story friends.</summary>
    public class LoginMessageTests : LoginOnlineWorld
    {
        private static string Reward(int amount, int receipt, string location, params string[] values)
        {
            // The receipt is the base64 of a small JSON object holding the build version and the
            // receipt number. The tests show that number 0 gives a valid reward, while 1 or 7
            // gives a broken one.
            string code = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"a\":\"" + Application.version + "\",\"v\":" + receipt + "}"));
            // The reward auto-claims one soft-coin prize. loc names where it was won and locVal
            // fills in that text: "Tournament" with "Weekly Open" and "3" reads as rank 3 in the
            // Weekly Open.
            return "{\"type\":\"Reward\",\"auto\":true,\"list\":[{\"type\":\"Soft\",\"amount\":" + amount + "}],\"receipt\":\"" + code +
                "\",\"loc\":\"" + location + "\",\"locVal\":[\"" + string.Join("\",\"", values) + "\"]}";
        }

        [Fact]
        public void TheInboxRewardIsClaimedOnceAndNotesBecomeMessagesButAGuestReadsNone()
        {
            // Support sends a reward, one whose receipt does not match it, and two notes.
            foreach (var message in new[] { Reward(300, 0, "Tournament", "Weekly Open", "3"), Reward(900, 1, "Support", "sorry"),
                "{\"type\":\"Info\",\"msg\":\"update\"}", "{\"type\":\"CustomInfo\",\"title\":\"T\",\"shortSummary\":\"S\",\"longSummary\":\"L\"}" })
                Send(done => Client.PostMessage(m_Me.Id, message.ParseJson(), done, null));
            // The player is kept aside while a new guest user is installed and the screen runs for
            // 150 frames. No messages nugget is queued, so a guest never asks for the inbox.
            var player = GameState.User;
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            Screen();
            RunFrames(150);
            Assert.Null(Client.GetNugget(CallType.Messages));

            // Once the player is back, the four messages arrive in the order they were sent. The
            // valid reward is claimed by itself, adding 300 coins; the broken reward adds nothing.
            MonoSingleton<GameState>.Instance.SetUser(player);
            Assert.True(RunUntil(() => player.Messages.Messages.Count == 4 && player.Messages.Messages[0].Status == MessageStatus.Claimed && player.Soft.Current == 300, 1500));
            var entries = player.Messages.Messages;
            Assert.Equal(new[] { MessageAreaType.Reward, MessageAreaType.BrokenReward, MessageAreaType.Info, MessageAreaType.CustomInfo }, entries.Select(m => m.Type));
            Assert.Equal(MessageStatus.Claimed, entries[0].Status);
            Assert.Equal("For your place in the tournament Weekly Open: rank 3.\n\nYou receive: 300 coins", entries[0].LongSummary);
            Assert.Equal(Singleton<Localiser>.Instance.Localise("message-info-long-update"), entries[2].LongSummary);
            Assert.Equal("L", entries[3].LongSummary);
            Assert.Equal(300, player.Soft.Current);
            // The claim also updates the server document's coins and is saved to the local cache
            // with the Claimed status.
            Assert.True(RunUntil(() => { lock (Server.State.Sync) return (int)m_Me.User["soft"]["c"] == 300; }));
            Assert.Contains("\"s\":" + (int)MessageStatus.Claimed, PlayerPrefs.GetString("user-cache"));
            AssertNoErrors();
        }

        [Fact]
        public void TheRivalsFriendRequestAndItsAcceptOfOursReachTheListsAndMessages()
        {
            Screen();
            var friends = GameState.User.Friends;
            // The rival's friend request becomes one unread Friend message, with the rival's id
            // and name, and puts the rival on the Requests list.
            Send(done => Client.PostFriendRequest(m_Rival.Id, new FriendMessage(m_Rival.Id, "Rival", m_Me.Id, FriendRequestState.Request).Serialise(), done, null));
            Assert.True(RunUntil(() => GameState.User.Messages.Messages.Count == 1, 1500));
            var entry = GameState.User.Messages.Messages.Single();
            Assert.Equal(MessageAreaType.Friend, entry.Type);
            Assert.Equal(new[] { m_Rival.Id, "Rival" }, entry.Items);
            Assert.Equal(MessageStatus.Unread, entry.Status);
            Assert.True(friends.Contains(FriendList.Requests, m_Rival.Id));

            bool sent = false;
            // The player's own request puts the rival on Pending. The rival's accept then moves
            // them to Friend and off both other lists.
            Kimura.Instance.SendFriendRequest(new FriendMessage(m_Me.Id, "Kimbo", m_Rival.Id, FriendRequestState.Request), () => sent = true, null);
            Assert.True(RunUntil(() => sent, 1500));
            Assert.True(friends.Contains(FriendList.Pending, m_Rival.Id));
            Send(done => Client.PostFriendAccept(m_Rival.Id, new FriendMessage(m_Rival.Id, "Rival", m_Me.Id, FriendRequestState.Accept).Serialise(), done, null));
            Assert.True(RunUntil(() => friends.Contains(FriendList.Friend, m_Rival.Id), 1500));
            Assert.False(friends.Contains(FriendList.Pending, m_Rival.Id) || friends.Contains(FriendList.Requests, m_Rival.Id));
            // The accept has its toast; the messages hold the request alone.
            Assert.Equal(entry, GameState.User.Messages.Messages.Single());
            AssertNoErrors();
        }

        [Fact]
        public void FactoryEntriesKeepTheirItemsTextsAndStatus()
        {
            // Factory entries built straight from parameters, with no server involved.
            var friend = MessageFactory.Friend("u9", "Rival", MessageStatus.Read);
            Assert.Equal(new[] { "u9", "Rival" }, friend.Items);
            Assert.Equal(MessageStatus.Read, friend.Status);
            var info = MessageFactory.Info("update");
            Assert.Equal(new[] { "Update", "A new version of the game is out." }, new[] { info.Name, info.ShortSummary });
            var custom = MessageFactory.CustomInfo("T", "S", "L");
            Assert.Equal(new[] { "T", "S", "L" }, custom.Items);
            Assert.Equal(MessageStatus.Read, custom.Status);
            Assert.Equal("L", custom.LongSummary);

            // League value "b" reads as the Bronze League, and the prize amount is kept.
            var league = MessageFactory.Reward(Reward(50, 0, "League", "b", "2"), MessageStatus.Unclaimed);
            Assert.Equal("For your place in the Bronze League: rank 2.\n\nYou receive: 50 coins", league.LongSummary);
            Assert.Equal(50, league.GetRewardMessage().Prizes.Single().Amount);
            // A receipt that does not match, here 7, leaves only the bare "You receive: " summary.
            var broken = MessageFactory.Reward(Reward(50, 7, "League", "b", "2"), MessageStatus.Unclaimed);
            Assert.Equal("You receive: ", broken.LongSummary);

            // Saved entries come back the same.
            GameState.User.Messages.AddMessage(friend, true);
            GameState.User.Messages.AddMessage(custom, true);
            var back = GameState.Load(GameState.Document()).Messages.Messages;
            Assert.Equal(new[] { friend.Id, custom.Id }, back.Select(m => m.Id));
            Assert.Equal("L", back[1].LongSummary);
        }

        [Fact]
        public void TheWelcomeCampaignPushedToTheDevicePaysItsRewardOnce()
        {
            // The logged-in player is written to the cache so the start screen finds them.
            GameState.SaveToCache(true);
            // The push payload is read from this variable during start-up and cleared even if the
            // wait fails.
            Environment.SetEnvironmentVariable("MMAF_PUSH", "{\"campaign\":\"welcome\"}");
            try
            {
                // Instantiating the start HUD starts the game's start-up, which ends on the title
                // HUD.
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("StartHud"));
                Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is TitleHud, 900));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MMAF_PUSH", null);
            }
            Assert.Equal(m_Me.Id, GameState.User.Id);
            // The welcome campaign pays 500 coins. Waiting two seconds with the screen up shows
            // the reward is not paid again, and it leaves a single claimed message and an
            // analytics event.
            Assert.True(RunUntil(() => GameState.User.Soft.Current == 500, 1500));
            Screen();
            Wait(2f);
            Assert.Equal(500, GameState.User.Soft.Current);
            Assert.Equal(MessageStatus.Claimed, GameState.User.Messages.Messages.Single().Status);
            Assert.Contains(GameAnalyticsSDK.GameAnalytics.Sent, e => e.Contains("notification:welcome"));
        }

        [Fact]
        public void PushOpenedFromOutsideTheGameRedirects()
        {
            // A unique campaign id keeps this test's server campaign separate from others. The
            // server's campaign redirects to the shop.
            string id = "login-" + Guid.NewGuid().ToString("N");
            lock (Server.State.Sync)
                Server.State.Campaigns[id] = new System.Text.Json.Nodes.JsonObject { ["campaign"] = id, ["redirect"] = "shop" };
            // The push itself asks for the gym, and it counts one campaign.
            PushHandler.Handle(new Dictionary<string, object> { { "redirect", "gym" }, { "campaign", id } }, false);
            Assert.True(PushHandler.Redirect);
            Assert.Equal("gym", PushHandler.RedirectLocation);
            Assert.Equal(1, PushHandler.CampaignCount);

            int answers = 0;
            // Fetching campaigns calls back once, empties the count and replaces the redirect with
            // the server campaign's shop.
            PushHandler.GetCampaigns(() => answers++, null);
            Assert.True(RunUntil(() => answers == 1));
            Assert.Equal(0, PushHandler.CampaignCount);
            Assert.Equal("shop", PushHandler.RedirectLocation);
            // Both resets are needed: afterwards there is no redirect and its location is an empty
            // string.
            PushHandler.ResetRedirect();
            PushHandler.ResetCampaign();
            Assert.False(PushHandler.Redirect);
            Assert.Equal(string.Empty, PushHandler.RedirectLocation);
        }

        [Fact]
        public void FriendDialogFightsThroughItsHandlerAndClosesWithoutOne()
        {
            // With a fight handler set, the fight button calls it, tags the player as having PvP,
            // and leaves the dialog open.
            var dialog = Dialogs.Friend();
            int fights = 0;
            dialog.BtnFight += () => fights++;
            // Given "friend-fight", the label shows the key "dialog-friend-fight-button".
            dialog.SetBtnFightText("friend-fight");
            Wait(0.5f);
            Assert.Equal("dialog-friend-fight-button", Text(dialog, "Dialog/Buttons/BtnFight/Txt"));
            Press(dialog, "Dialog/Buttons/BtnFight");
            Assert.Equal(1, fights);
            Assert.Contains("SendTag(hasPvP, true)", OneSignal.Sent);
            Assert.Same(dialog, Dialogs.ActiveDialog);
            // Turning the fight button off makes it not interactable.
            dialog.ToggleFightButton(false);
            Assert.False(Enabled(dialog, "Dialog/Buttons/BtnFight"));

            // A second friend dialog with no handler closes itself when fight is pressed, and the
            // first becomes active again.
            var plain = Dialogs.Friend();
            Wait(0.5f);
            Press(plain, "Dialog/Buttons/BtnFight");
            Wait(0.5f);
            Assert.True(plain == null);
            Assert.Same(dialog, Dialogs.ActiveDialog);
            AssertNoErrors();
        }

        [Fact]
        public void StoryFriendIsMadeFromAFighterWithItsMugshot()
        {
            var fighter = m_RivalUser.ActiveFighter;
            var friend = new StoryFriendProfile();
            // A story friend made from a fighter gets the user id "-1", the fighter's user name,
            // story bobbles and online availability. The fighter's User is set to the new user.
            friend.MakeRandom(fighter);
            Assert.True(friend.IsValid());
            Assert.Equal("-1", friend.User.Id);
            Assert.Equal("Rival", friend.User.Name);
            Assert.Same(fighter, friend.User.ActiveFighter);
            Assert.Same(friend.User, fighter.User);
            Assert.Equal(BobblesType.Story, friend.User.Bobbles);
            Assert.Equal(UserAvailability.Online, friend.Availability);

            Sprite avatar = null;
            bool answered = false;
            // With no mugshot file, the callback runs during the call with a null sprite.
            friend.LoadAvatar(s => { avatar = s; answered = true; });
            Assert.True(answered);
            Assert.Null(avatar);
            // Mugshots are looked up in a folder under the persistent data path, one PNG per
            // fighter id.
            string folder = System.IO.Path.Combine(Application.persistentDataPath, "mugshots");
            System.IO.Directory.CreateDirectory(folder);
            string file = System.IO.Path.Combine(folder, "f-riv.png");
            System.IO.File.WriteAllBytes(file, new Texture2D(4, 4).EncodeToPNG());
            // The sprite is built during the call and named after the fighter id.
            friend.LoadAvatar(s => avatar = s);
            Assert.Equal("f-riv", avatar.name);
            // With the file gone, the third load returns the same sprite, so it is kept after the
            // first load.
            System.IO.File.Delete(file);
            Sprite kept = null;
            friend.LoadAvatar(s => kept = s);
            Assert.Same(avatar, kept);

            var storyless = new StoryFriendProfile();
            var nobody = new UserProfile();
            nobody.Initialise("u8", "Nobody");
            nobody.AddFighter(new FighterProfile());
            // A fighter made from an empty FighterProfile gives an invalid story friend.
            storyless.MakeRandom(nobody.Fighters[0]);
            Assert.False(storyless.IsValid());
        }
    }
}
