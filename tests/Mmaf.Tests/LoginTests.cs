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
        protected const string DeviceId = "device-1";
        protected readonly List<string> m_Errors = new List<string>();

        protected LoginWorld()
        {
            Application.logMessageReceived += this.OnLog;
            Kimura.Allow = true;
            _ = this.Server;
            if (Data.Instance.Fighter == null)
            {
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            Kimura.Instance.ClearChallenge();
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", "g-kim,Kim");
            PlayGamesPlatform.Instance.SignOut();
            PlayGamesPlatform.Activate();
            _ = MonoSingleton<Game>.Instance;
            Engine.Step();
            var client = CanvasSingleton<Server>.Instance;
            client.CheckNetwork();
            Assert.True(RunUntil(() => client.HasConnection && client.Nuggets.Count == 0));
        }

        protected static Dialogger Dialogs { get { return CanvasSingleton<Dialogger>.Instance; } }

        protected bool m_LoggedIn;
        protected LoginDialog m_Dialog;

        protected LoginDialog Open()
        {
            this.m_Dialog = Dialogs.Login(() => this.m_LoggedIn = true);
            Wait(0.5f);
            return this.m_Dialog;
        }

        /// <summary>
        /// Taps Google: the stand-in signs Kim in, then the panel reads the device id through the
        /// Android bridge, which throws here as off Android.
        /// </summary>
        protected void SignInWithGoogle()
        {
            Press(this.m_Dialog, "Dialog/Login/Buttons/BtnGoogle");
            Assert.True(RunUntil(() => this.m_Errors.Count > 0));
            Assert.Contains(AndroidJavaObject.NotAndroid, Assert.Single(this.TakeErrors()));
            Assert.True(Social.localUser.authenticated);
        }

        /// <summary>What the panels attempt next with the device id an Android device gives.</summary>
        protected void AttemptLogin(Action fail = null)
        {
            var panel = this.m_Dialog.transform.FindComponent<LoginCreatePanel>("Dialog/Creating");
            panel.AttemptLogin(DeviceId, Social.localUser.id, Social.localUser.userName, fail ?? (() => { }));
        }

        /// <summary>A user document: one fighter (named, levelled, in a story chapter) and soft currency.</summary>
        protected static string Doc(string id, string name, string fighter, int level = 1, int soft = 0, long step = 0)
        {
            return "{\"user\":{\"id\":\"" + id + "\",\"username\":\"" + name + "\",\"soft\":{\"c\":" + soft + "},\"step\":\"" + step +
                "\",\"status\":\"InGym\",\"visible\":\"Online\",\"client\":{\"version\":\"" + Application.version + "\"}" +
                (fighter == null ? "},\"fighters\":[]}" : ",\"fighter\":[\"" + fighter + "\"],\"active\":\"" + fighter + "\"},\"fighters\":[{\"" + fighter +
                "\":{\"state\":{\"id\":\"" + fighter + "\",\"uid\":\"" + id + "\",\"l\":" + level + "},\"nickname\":{\"n\":\"" + fighter + "\",\"o\":[]},\"story\":{\"c\":\"st-1\"}}}]}");
        }

        /// <summary>Makes the document the game's user.</summary>
        protected static UserProfile Local(string document)
        {
            var user = GameState.Load(document.ParseJson());
            MonoSingleton<GameState>.Instance.SetUser(user);
            return user;
        }

        /// <summary>An account on the server; with socialId its Google password is that id as the game sends it.</summary>
        protected Account Account(string username, string fighter = null, string socialId = null, string question = "lcd3", string answer = "blue", int soft = 0)
        {
            var s = this.Server.State;
            lock (s.Sync)
            {
                var a = new Account { Id = s.NewId(), Username = username, Email = username + "-device", Question = question, Answer = answer.HashToMD5() };
                if (socialId != null)
                    a.Passwords["google"] = socialId.HashToMD5();
                s.StoreDocument(a, Node.Parse(Doc(a.Id, username, fighter, 3, soft)).AsObject(), false);
                s.StampUser(a);
                s.Accounts[a.Id] = a;
                return a;
            }
        }

        /// <summary>Presses and releases a shown button, as a tap does.</summary>
        protected static void Press(Component root, string path)
        {
            var button = root.transform.FindComponent<RectButton>(path);
            Assert.True(button != null && button.gameObject.activeInHierarchy, path + " is not shown");
            Engine.RunOnMainThread(() =>
            {
                button.OnPointerDown();
                button.OnPointerUp(true);
            });
            Engine.Step();
        }

        /// <summary>Types into an input field and ends the edit.</summary>
        protected static void Type(Component root, string path, string text)
        {
            var field = root.transform.FindComponent<InputField>(path);
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }

        protected static string Text(Component root, string path)
        {
            return root.transform.FindComponent<Text>(path).text;
        }

        protected static bool Shown(Component root, string path)
        {
            return root.transform.Find(path).gameObject.activeInHierarchy;
        }

        protected static bool Enabled(Component root, string path)
        {
            return root.transform.FindComponent<RectButton>(path).Interactable;
        }

        protected static void Wait(float seconds)
        {
            RunUntil(() => false, (int)(seconds * 30f) + 1);
        }

        /// <summary>Errors logged since the last call.</summary>
        protected List<string> TakeErrors()
        {
            var errors = this.m_Errors.ToList();
            this.m_Errors.Clear();
            return errors;
        }

        protected void AssertNoErrors()
        {
            Assert.True(this.m_Errors.Count == 0, string.Join("\n", this.m_Errors));
        }

        private void OnLog(string text, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
                this.m_Errors.Add(text + " " + stack);
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= this.OnLog;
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
            var account = this.Account("Kimbo", "f-srv", socialId: "g-kim", soft: 70);
            this.Open();
            Assert.True(Shown(this.m_Dialog, "Dialog/Login"));
            Assert.False(Shown(this.m_Dialog, "Dialog/Login/Content/TxtError"));

            this.SignInWithGoogle();
            Assert.Equal("g-kim", Social.localUser.id);
            this.AttemptLogin();
            Assert.True(Shown(this.m_Dialog, "Dialog/Creating"));
            Assert.True(RunUntil(() => this.m_LoggedIn));
            Wait(0.5f);

            Assert.True(this.m_Dialog == null);
            Assert.Equal("Kim", Kimura.SocialId);
            Assert.Equal(account.Id, GameState.User.Id);
            Assert.Equal("Kimbo", GameState.User.Name);
            Assert.Equal("f-srv", GameState.Fighter.Id);
            Assert.Equal(70, GameState.User.Soft.Current);
            Assert.True(GameState.User.Network.LoggedIn);
            Assert.Equal(AccountState.Active, GameState.User.Network.State);
            Assert.Equal(account.Token, GameState.User.Network.AccessToken);
            Assert.Contains(DeviceId, account.EmailAliases);
            this.AssertNoErrors();
        }

        [Fact]
        public void GoogleSignInWithoutATestIdentityShowsTheFailure()
        {
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", null);
            this.Open();
            Press(this.m_Dialog, "Dialog/Login/Buttons/BtnGoogle");
            Engine.Step();

            Assert.False(Social.localUser.authenticated);
            Assert.True(Shown(this.m_Dialog, "Dialog/Login/Content/TxtError"));
            Assert.Equal("dialog-login-fail", Text(this.m_Dialog, "Dialog/Login/Content/TxtError"));
            Assert.True(Enabled(this.m_Dialog, "Dialog/Login/Buttons/BtnGoogle"));
            this.AssertNoErrors();
        }

        [Fact]
        public void NewPlayerChoosesAFreeNameAndAQuestionAndTheAccountCreationReadsTheDeviceId()
        {
            this.Open();
            this.SignInWithGoogle();
            this.AttemptLogin();
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Username")));

            Type(this.m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "Newbie");
            Assert.True(Enabled(this.m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue"));
            Press(this.m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Question")));
            Assert.Equal("username is free", Kimura.Message);

            var question = this.m_Dialog.transform.FindComponent<LoginQuestionPanel>("Dialog/Question");
            var tiles = this.m_Dialog.transform.FindComponent<QuestionTilePanel>("Dialog/Question/Questions").Tiles;
            Assert.Equal(new[] { "lcd1", "lcd2", "lcd3", "lcd4", "lcd5", "lcd6" }, tiles.Select(t => t.Id));
            Assert.Equal("lcd1", question.ChosenQuestion);
            Press(tiles[3], "Button");
            Assert.Equal("lcd4", question.ChosenQuestion);
            Assert.False(Enabled(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue"));
            Type(this.m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "Rex");
            Assert.True(Enabled(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue"));

            Press(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            Assert.True(Shown(this.m_Dialog, "Dialog/Creating"));
            Assert.Contains("Server.CreateAccount", this.m_Errors.Single());
            Assert.Contains(AndroidJavaObject.NotAndroid, Assert.Single(this.TakeErrors()));
            Wait(0.5f);
            Assert.Null(this.Server.State.FindByUsername("Newbie"));
            Assert.False(this.m_LoggedIn);
        }

        [Fact]
        public void TakenNameLeadsToTheMergeWhichTakesOnlyTheRightAnswer()
        {
            var taken = this.Account("Taken", "f-srv");
            this.Open();
            this.SignInWithGoogle();
            this.AttemptLogin();
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Username")));
            Type(this.m_Dialog, "Dialog/Username/Attempting/Content/BtnUsername/Input", "taken");
            Press(this.m_Dialog, "Dialog/Username/Attempting/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Username/Found")));
            Assert.False(Shown(this.m_Dialog, "Dialog/Username/Attempting"));
            Assert.Equal("dialog-username-found", Text(this.m_Dialog, "Dialog/Username/Found/Content/TxtBody"));
            Assert.Equal(taken.Id, this.m_Dialog.transform.FindComponent<UsernameStatePanel>("Dialog/Username").ConflictedUserId);

            // The account's own question is shown, and no other may be chosen.
            Press(this.m_Dialog, "Dialog/Username/Found/Buttons/BtnConfirm");
            Assert.True(Shown(this.m_Dialog, "Dialog/Question"));
            var question = this.m_Dialog.transform.FindComponent<LoginQuestionPanel>("Dialog/Question");
            Assert.Equal("lcd3", question.ChosenQuestion);
            var tiles = this.m_Dialog.transform.FindComponent<QuestionTilePanel>("Dialog/Question/Questions").Tiles;
            Assert.All(tiles, t => Assert.False(t.transform.FindComponent<RectButton>("Button").Interactable));

            Type(this.m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "red");
            Press(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            Assert.True(RunUntil(() => Text(this.m_Dialog, "Dialog/Creating/Content/TxtError") == "wrong answer"));
            Wait(3.2f);
            Assert.True(Shown(this.m_Dialog, "Dialog/Question"));
            Assert.Equal("lcd3", question.ChosenQuestion);
            Assert.Equal(string.Empty, question.Answer);
            Assert.False(taken.Passwords.ContainsKey("google"));

            Type(this.m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "blue");
            Press(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue");
            // Merged, the panel logs in with the device id, which throws here as off Android.
            Assert.True(RunUntil(() => this.m_Errors.Count > 0));
            Assert.Contains("LoginCreatePanel.Login", this.TakeErrors().Single());
            Assert.Equal("g-kim".HashToMD5(), taken.Passwords["google"]);

            this.AttemptLogin();
            Assert.True(RunUntil(() => this.m_LoggedIn));
            Assert.Equal(taken.Id, GameState.User.Id);
            Assert.Equal("f-srv", GameState.Fighter.Id);
            this.AssertNoErrors();
        }

        [Fact]
        public void ClosingTheDialogPlaysAsGuest()
        {
            GameState.User.Email = "old@example";
            this.Open();
            bool closed = false;
            this.m_Dialog.OnManualClose += () => closed = true;
            var events = MonoSingleton<Game>.Instance.transform.Find("EventSystem").gameObject;
            Assert.True(events.activeSelf);
            this.SignInWithGoogle();

            Press(this.m_Dialog, "Dialog/BtnClose");
            Wait(0.5f);
            Assert.True(closed);
            Assert.True(this.m_Dialog == null);
            Assert.False(Dialogs.HasDialog);
            Assert.False(events.activeSelf);
            Assert.False(Social.localUser.authenticated);
            Assert.Equal(AccountState.Guest, GameState.User.Network.State);
            Assert.Equal("guest", GameState.User.Name);
            Assert.Equal(string.Empty, GameState.User.Email);
            Assert.False(this.m_LoggedIn);
            this.AssertNoErrors();
        }

        [Fact]
        public void NameLengthAndSpacesAndAnEmptyAnswerAreRefused()
        {
            this.Open();
            this.SignInWithGoogle();
            this.AttemptLogin();
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Username")));
            const string input = "Dialog/Username/Attempting/Content/BtnUsername/Input", error = "Dialog/Username/Attempting/Content/TxtError", next = "Dialog/Username/Attempting/Buttons/BtnContinue";
            foreach (var name in new[] { "ab", "abcdefghijklmnop", "a bc" })
            {
                Type(this.m_Dialog, input, name);
                Assert.True(Shown(this.m_Dialog, error));
                Assert.Equal(name.Contains(" ") ? "dialog-username-spaces" : "dialog-username-length", Text(this.m_Dialog, error));
                Assert.False(Enabled(this.m_Dialog, next));
            }
            Type(this.m_Dialog, input, " abc ");
            Assert.False(Shown(this.m_Dialog, error));
            Assert.True(Enabled(this.m_Dialog, next));

            Press(this.m_Dialog, next);
            Assert.True(RunUntil(() => Shown(this.m_Dialog, "Dialog/Question")));
            Type(this.m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "x");
            Assert.True(Enabled(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue"));
            Type(this.m_Dialog, "Dialog/Question/Content/BtnAnswer/Input", "");
            Assert.Equal("dialog-answer-one-char", Text(this.m_Dialog, "Dialog/Question/Content/TxtError"));
            Assert.False(Enabled(this.m_Dialog, "Dialog/Question/Buttons/BtnContinue"));

            Press(this.m_Dialog, "Dialog/Question/Buttons/BtnBack");
            Assert.True(Shown(this.m_Dialog, "Dialog/Username/Attempting"));
            Assert.False(Shown(this.m_Dialog, "Dialog/Question"));
            this.AssertNoErrors();
        }
    }

    /// <summary>Logging in with a local save and a server save that both have fighters.</summary>
    public class LoginMergeDialogTests : LoginWorld
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheChosenSaveGoesOnAsTheAccount(bool server)
        {
            var account = this.Account("Kimbo", "f-srv", socialId: "g-kim", soft: 70);
            Local(Doc("u-local", "Kim", "f-loc", 2, 10, 5));
            this.Open();
            this.SignInWithGoogle();
            this.AttemptLogin();
            Assert.True(RunUntil(() => Dialogs.ActiveDialog is AccountMergeDialog));
            Wait(0.5f);
            var merge = (AccountMergeDialog)Dialogs.ActiveDialog;
            Assert.Contains("f-loc", Text(merge, "Dialog/ComparePanel/Cache/FighterName/Txt"));
            Assert.Contains("f-srv", Text(merge, "Dialog/ComparePanel/Server/FighterName/Txt"));

            // A choice is confirmed or taken back.
            Press(merge, "Dialog/ComparePanel/Server");
            Assert.False(Shown(merge, "Dialog/ComparePanel"));
            Assert.Equal("f-srv", Text(merge, "Dialog/ConfirmPanel/Info/FighterName/Txt"));
            Press(merge, "Dialog/ConfirmPanel/BtnNo");
            Assert.True(Shown(merge, "Dialog/ComparePanel"));
            Assert.False(Shown(merge, "Dialog/ConfirmPanel"));

            Press(merge, server ? "Dialog/ComparePanel/Server" : "Dialog/ComparePanel/Cache");
            Assert.Equal(server ? "f-srv" : "f-loc", Text(merge, "Dialog/ConfirmPanel/Info/FighterName/Txt"));
            Press(merge, "Dialog/ConfirmPanel/BtnYes");
            Assert.True(Shown(merge, "Dialog/SavingPanel"));
            Assert.True(RunUntil(() => Shown(merge, "Dialog/ExitPanel")));
            Assert.False(Shown(merge, "Dialog/SavingPanel"));
            Assert.False(this.m_LoggedIn);

            Press(merge, "Dialog/ExitPanel/BtnFinish");
            Wait(0.5f);
            Assert.True(this.m_LoggedIn);
            Assert.False(Dialogs.HasDialog);
            string fighter = server ? "f-srv" : "f-loc";
            Assert.Equal(account.Id, GameState.User.Id);
            Assert.Equal("Kimbo", GameState.User.Name);
            Assert.Equal(fighter, GameState.Fighter.Id);
            Assert.Equal(server ? 70 : 10, GameState.User.Soft.Current);
            Assert.True(GameState.User.Network.LoggedIn);
            Assert.Equal(AccountState.Active, GameState.User.Network.State);
            Assert.Equal(fighter, account.ActiveFighterId);
            Assert.Contains(fighter, PlayerPrefs.GetString("user-cache"));
            this.AssertNoErrors();
        }
    }
}
