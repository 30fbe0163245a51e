/*
 * Drives the game's UI through the test engine's frame loop and checks what players would see.
 * UiWorld is the base for every test class here: each test starts with a new empty user, and its
 * helpers load data, build screens and canvases, spawn prefabs, add a fighter, read texts and
 * count taps on a plain button. Each test simulates taps, drags and waits, then checks dialog
 * queues, the button manager's current tag, user currencies and save data. Most tests end with
 * AssertNoErrors, so anything the game logs as an error also fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>A fresh user, the errors the game logs, taps through the button manager.</summary>
    public abstract class UiWorld : TestWorld
    {

        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test gets its own
        /// UserProfile in the GameState singleton. A test that needs data or a fighter adds them
        /// through the helpers below.
        /// </summary>
        protected UiWorld()
        {
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
        }

        /// <summary>Loads the game's data tables once.</summary>
        protected static void LoadData()
        {
            // A null Fighter table means loading has not run yet. Once it has run, later calls in
            // the same process return at once.
            if (Data.Instance.Fighter == null)
            {
                // Initialise returns an enumerator of loading steps rather than running them. The
                // empty loop below drains it synchronously, so all data is in place before this
                // method returns, with no frames stepped.
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
        }

        /// <summary>
        /// The shared dialog singleton. Every test opens, queues and closes dialogs through this
        /// one instance.
        /// </summary>
        protected static Dialogger Dialogs { get { return CanvasSingleton<Dialogger>.Instance; } }

        /// <summary>
        /// The shared button manager. Its CurrentTag decides which layer of the UI takes taps: a
        /// shown dialog, the side menu, or the screen below.
        /// </summary>
        protected static ButtonManager Buttons { get { return PrefabSingleton<ButtonManager>.Instance; } }

        protected static void Wait(float seconds)
        {
            // Converts seconds to frames at 30 per second, truncated, plus one. Wait(0.5f) runs 16
            // frames and Wait(2.5f) runs 76. The extra frame means even a very short wait, such as
            // 0.01 s, still steps once.
            Engine.RunFrames((int)(seconds * 30f) + 1);
        }

        /// <summary>Makes a bare screen of that type the current one.</summary>
        protected static T OnScreen<T>() where T : HudController
        {
            // The Canvas component matters because reward and prize dialogs disable this canvas
            // while they are shown, and the tests check that it is enabled again afterwards.
            var hud = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(Canvas)).AddComponent<T>();
            // Registers the new object as the scene's current screen. Dialogs then find and hide
            // it through the SceneController.
            MonoSingleton<SceneController>.Instance.Initialise(hud);
            return hud;
        }

        /// <summary>A screen-wide canvas below the canvas singletons.</summary>
        protected static Transform NewCanvas()
        {
            // Each call creates a separate root object. Spawned prefabs and test buttons are
            // parented under it, so they do not interfere with one another's layout.
            return new GameObject("Hud", typeof(RectTransform), typeof(Canvas)).transform;
        }

        /// <summary>A copy of the prefab on a new canvas.</summary>
        protected static T Spawn<T>(string prefab) where T : Component
        {
            // The prefab path is a Resources path. Resources.Load returns null for a wrong path,
            // and the clone step then has nothing to copy.
            return Utilities.Clone<T>(Resources.Load<GameObject>(prefab), NewCanvas());
        }

        /// <summary>Gives the user a new fighter (data loaded), who becomes the game's.</summary>
        protected static FighterProfile AddFighter()
        {
            // Fighters need the data tables, so loading runs first. The load is a no-op when the
            // tables are already in place.
            LoadData();
            var fighter = new FighterProfile();
            GameState.User.AddFighter(fighter);
            return fighter;
        }

        protected static string TextAt(Component root, string path)
        {
            // The path is relative to the root's transform, in the same slash-separated form that
            // Transform.Find uses.
            return root.transform.FindComponent<UnityEngine.UI.Text>(path).text;
        }

        /// <summary>A button of the screen below the canvas singletons, centred, that counts its taps.</summary>
        protected static Func<int> ScreenButton()
        {
            var go = new GameObject("Btn", typeof(RectTransform));
            // Passing false to SetParent keeps the local layout. The new RectTransform keeps its
            // default centre anchors, so the button sits at the canvas centre.
            go.transform.SetParent(NewCanvas(), false);
            // A 300 by 300 square, so a tap within 150 points of the centre on both axes hits it.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 300f);
            int taps = 0;
            // Only the End of a tap is counted. A press that slides off the button before release
            // therefore adds nothing, as UiButtonTests relies on.
            go.AddComponent<RectButton>().OnTap.End.AddListener(e => taps++);
            // Returns a reader rather than the value, so each call sees the count at that moment.
            return () => taps;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The rewards setting is a process-wide environment variable set by the
            // doubleable-reward test. Clearing it here stops the next test from starting with
            // video rewards configured.
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, null);
        }
    }

    public class UiDialogTests : UiWorld
    {
        [Fact]
        public void InfoDialogOpensClosesAndQueuedDialogsShowLastInFirstOut()
        {
            // This button lies under the dialogs at the same centre point as their primary
            // buttons. It shows whether a tap leaks through to the screen.
            var screenTaps = ScreenButton();
            var dialogs = new[] { Dialogs.Info(), Dialogs.Info(), Dialogs.Info() };
            var closed = new List<int>();
            int opened = 0;
            for (int i = 0; i < dialogs.Length; i++)
            {
                int index = i;
                dialogs[i].Closed += () => closed.Add(index);
                dialogs[i].Opened += () => opened++;
            }
            // Only the top dialog gets text. The body check below proves the shown dialog is the
            // third, last-opened one.
            dialogs[2].SetText("purchase-failed");
            Wait(0.5f);
            Assert.Equal(3, opened);
            Assert.Same(dialogs[2], Dialogs.ActiveDialog);
            // Only the shown dialog carries the dialog tag; the queued ones stay Untagged. This is
            // how the button manager routes taps to one dialog only.
            Assert.Equal(new[] { "Untagged", "Untagged", Dialog.Tag }, dialogs.Select(d => d.tag));
            Assert.Equal("The purchase did not go through. Nothing was bought.", TextAt(dialogs[2], "Dialog/Content/TxtBody"));

            // The primary button with no handler closes the shown dialog; the last queued one shows next.
            for (int expected = 2; expected >= 0; expected--)
            {
                // Each tap at the centre hits the shown dialog's primary button. With no handler
                // attached, that button closes the dialog.
                TapAt(new Vector2(640, 360));
                Wait(0.5f);
                Assert.Equal(expected, closed[closed.Count - 1]);
                // Unity overloads == so a destroyed object compares equal to null. That is why
                // these tests use == null rather than Assert.Null, which would see a live C#
                // reference.
                Assert.True(dialogs[expected] == null);
                Assert.Same(expected > 0 ? dialogs[expected - 1] : null, Dialogs.ActiveDialog);
            }
            Assert.False(Dialogs.HasDialog);
            Assert.False(Dialogs.transform.Find("Canvas").gameObject.activeSelf);
            // With no dialog left, the button manager is back to Untagged, so screen buttons take
            // taps again.
            Assert.Equal(ButtonManager.Untagged, Buttons.CurrentTag);
            // Only the shown dialog took the taps; the screen below takes the next one.
            Assert.Equal(0, screenTaps());
            TapAt(new Vector2(640, 360));
            Assert.Equal(1, screenTaps());
            AssertNoErrors();
        }

        [Fact]
        public void ConfirmDialogCallsBackTheChosenButton()
        {
            var dialog = Dialogs.Confirm();
            var chosen = new List<string>();
            dialog.BtnPrimary += () => chosen.Add("primary");
            dialog.BtnSecondary += () => chosen.Add("secondary");
            Wait(0.5f);

            // The tap at 840 lands on the secondary button and the ones at 440 on the primary. The
            // last tap, far outside the dialog, must neither close it nor call anything.
            TapAt(new Vector2(840, 360));
            TapAt(new Vector2(440, 360));
            TapAt(new Vector2(440, 360));
            TapAt(new Vector2(100, 100));

            // The primary button turns itself off once pressed; a handled button leaves the dialog up.
            Assert.Equal(new[] { "secondary", "primary" }, chosen);
            Assert.Same(dialog, Dialogs.ActiveDialog);
        }

        [Fact]
        public void RewardDialogGrantsAndSavesItsReward()
        {
            LoadData();
            var hud = OnScreen<ShopHud>();
            GameState.User.Soft.Add(20);
            var dialog = Dialogs.Reward();
            // The reward is granted and saved during Initialise, before the dialog is even shown:
            // 20 held plus 50 rewarded gives 70.
            dialog.Initialise(new Reward(RewardType.Soft, 50));

            Assert.Equal(70, GameState.User.Soft.Current);
            // Reads back the cached user from PlayerPrefs, which proves the grant was written to
            // the save and not only to memory.
            var saved = GameState.Load(PlayerPrefs.GetString("user-cache").ParseJson());
            Assert.Equal(70, saved.Soft.Current);
            Assert.Equal("50", TextAt(dialog, "Dialog/Content/TxtAmount"));

            Wait(0.5f);
            // A reward dialog does not count as closeable. While it is shown, the screen's canvas
            // is turned off.
            Assert.False(Dialogs.HasCloseableDialog());
            Assert.False(hud.GetComponent<Canvas>().enabled);
            TapAt(new Vector2(640, 360));
            Wait(1f);
            AssertNoErrors();
            Assert.False(Dialogs.HasDialog);
            Assert.True(hud.GetComponent<Canvas>().enabled);
            // Still 70 after closing, so closing does not grant the reward a second time.
            Assert.Equal(70, GameState.User.Soft.Current);
        }

        [Fact]
        public void RewardEquipmentShowsTheItemInTheDefaultPoseOnceLoaded()
        {
            LoadData();
            var shown = Spawn<RewardEquipment>("Prefabs/RewardEquipment");
            Transform camera = shown.transform.Find("Camera"), model = shown.transform.Find("Model"), loader = shown.transform.Find("Loader");
            bool ready = false;
            shown.Initialise(new EquippableVariant(new EquipmentProduct("eq-gloves", "Gloves", null), new EquippableVariation("eq-red", "Red", null)), () => ready = true);
            // Both the loader and the model are active straight after Initialise, so the loader
            // can show while the model loads.
            Assert.True(loader.gameObject.activeSelf && model.gameObject.activeSelf);
            Assert.Equal(new Vector3(0f, 1.2f, 3.5f), camera.localPosition);
            // RunUntil steps frames until the condition holds or its limit of 10 is reached, and
            // returns whether the condition held.
            Assert.True(RunUntil(() => ready, 10));
            Assert.False(loader.gameObject.activeSelf);
            // Once loaded, the item turns on its RotateObject and plays the Idle state on animator
            // layer 0.
            Assert.True(model.GetComponent<RotateObject>().enabled && model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.Equal(Quaternion.Euler(0f, 180f, 0f), camera.localRotation);
            AssertNoErrors();
        }

        [Fact]
        public void ClosingOrDestroyingAQueuedDialogLeavesTheShownOne()
        {
            var first = Dialogs.Info();
            var second = Dialogs.Info();
            Assert.True(Dialogs.HasCloseableDialog());

            // The first dialog is queued under the second, so destroying it must not disturb the
            // one on show.
            Dialogs.DestroyDialog(first);
            // A frame is stepped before checking, so that destruction that takes effect at frame
            // end has happened.
            Engine.Step();
            Assert.True(first == null);
            Assert.Same(second, Dialogs.ActiveDialog);

            bool called = false;
            // CloseDialog takes a callback. It runs only after the close animation, hence the wait
            // before checking it.
            Dialogs.CloseDialog(() => called = true);
            Wait(0.5f);
            Assert.True(called);
            Assert.False(Dialogs.HasDialog);

            // With nothing open the callback runs at once.
            called = false;
            Dialogs.CloseDialog(() => called = true);
            Assert.True(called);
        }

        [Fact]
        public void PurgeDestroysEveryDialogAndGivesTheInputBack()
        {
            var dialogs = new[] { Dialogs.Info(), Dialogs.Confirm(), Dialogs.Info() };
            // The three dialogs include a confirm dialog among two info dialogs. Purge must clear
            // every kind, not only the shown one.
            Dialogs.PurgeDialogs();
            Engine.Step();
            Assert.All(dialogs, d => Assert.True(d == null));
            Assert.False(Dialogs.HasDialog);
            // Purging resets the button manager to Untagged as well. Otherwise the screen would
            // stay locked to a dialog tag that nothing carries.
            Assert.Equal(ButtonManager.Untagged, Buttons.CurrentTag);
        }
    }

    public class UiDialogKindTests : UiWorld
    {
        private static bool Shown(Component root, string path)
        {
            // Uses activeInHierarchy, so a child counts as hidden when any of its parents is
            // inactive, even if the child itself is active.
            return root.transform.Find(path).gameObject.activeInHierarchy;
        }

        [Fact]
        public void EveryOtherOpenerOpensItsDialogAndItsCloseButtonClosesIt()
        {
            LoadData();
            OnScreen<ShopHud>();
            bool loaded = false;
            // Each opener is paired with the path of the button that should close its dialog.
            // TrainingLoading returns nothing, so its opener reads the dialog back from
            // ActiveDialog.
            var openers = new List<(Func<Dialog> Open, string Close)>
            {
                (Dialogs.Info, "Dialog/BtnPrimary"), (Dialogs.InfoSpinner, "Dialog/BtnClose"), (Dialogs.Locked, "Dialog/BtnPrimary"),
                (() => { Dialogs.TrainingLoading(() => loaded = true); return Dialogs.ActiveDialog; }, "Dialog/BtnClose"),
                (Dialogs.RateApp, "Dialog/BtnSecondary"), (Dialogs.SalePackDialog, "Dialog/BtnClose"), (Dialogs.Currency, "Dialog/BtnClose"),
                (Dialogs.Quest, "Dialog/BtnClose"), (Dialogs.Sponsors, "Dialog/BtnClose"),
                (Dialogs.MatchHistory, "Dialog/BtnClose"), (() => Dialogs.Tutorial(false), "Dialog/BtnClose"), (Dialogs.TutorialCard, "Dialog/BtnClose"),
                (Dialogs.TutorialCollide, "Dialog/BtnClose"), (Dialogs.TutorialSettings, "Dialog/BtnClose"), (Dialogs.Narrative, "Dialog/BtnClose"),
                (Dialogs.Magazine, "Dialog/BtnClose"), (Dialogs.PlayerExp, "Dialog/BtnPrimary"),
                (() => { var d = Dialogs.VipReward(); d.Initialise(new Reward(RewardType.Hard, 5)); return d; }, "Buttons/Single/BtnPrimary"),
                (Dialogs.GateReward, "Dialog/BtnClose"), (Dialogs.LockedGatekeeper, "Dialog/BtnClose"), (Dialogs.GateOverview, "Dialog/BtnClose"),
                (Dialogs.RankingLeague, "Dialog/BtnClose"), (Dialogs.RankingPoints, "Dialog/BtnClose"), (Dialogs.RankingProving, "Dialog/BtnClose"),
                (Dialogs.Settings, "Dialog/BtnClose"), (Dialogs.Pause, "Dialog/BtnClose"), (Dialogs.Credits, "Dialog/BtnClose"), (Dialogs.Help, "Dialog/BtnClose"),
            };
            foreach (var (open, close) in openers)
            {
                var dialog = open();
                // Names the dialog type and close path in assert messages, so a failure shows
                // which opener broke.
                string name = dialog.GetType().Name + " " + close;
                Wait(0.5f);
                Assert.True(Dialogs.ActiveDialog == dialog, name);
                Tap(dialog.transform.Find(close));
                // Closing must destroy the dialog and leave no other open. Without the second
                // check, the next opener in the loop could start with a dialog still queued.
                Assert.True(RunUntil(() => dialog == null && !Dialogs.HasDialog, 200), name);
            }
            // The training-loading dialog's callback ran when that dialog closed.
            Assert.True(loaded);
            // The VIP reward of 5 hard currency was granted exactly once, with no grant from any
            // other dialog in the list.
            Assert.Equal(5, GameState.User.Hard.Current);
            AssertNoErrors();
        }

        [Fact]
        public void PrizeDialogTakesTapsOnlyOnceOpenedAndItsButtonCloses()
        {
            LoadData();
            var hud = OnScreen<ShopHud>();
            var dialog = Dialogs.DeckReward();
            var button = dialog.transform.Find("Buttons/BtnPrimary");
            // This tap comes before any frame has run. The dialog has not finished opening, so the
            // tap must not close it, and the next check proves it did not.
            Tap(button);
            Wait(0.5f);
            Assert.Same(dialog, Dialogs.ActiveDialog);
            Assert.False(hud.GetComponent<Canvas>().enabled);

            Tap(button);
            Assert.True(RunUntil(() => dialog == null, 200));
            Assert.True(hud.GetComponent<Canvas>().enabled);
            AssertNoErrors();
        }

        [Fact]
        public void SkillLevelDialogDealsACardPerLevelAndShowsTheSkillRaised()
        {
            LoadData();
            OnScreen<ShopHud>();
            // Data.Instance is loaded once and shared by every test. The finally block therefore
            // puts the skill back to level 1, so later tests see the level they expect.
            var skill = Data.Instance.Combat.Skills[0];
            skill.SetLevel(2);
            try
            {
                var dialog = Dialogs.SkillLevel();
                dialog.Initialise(skill);
                // Straight after Initialise, the current level reads 1 although the skill was set
                // to 2. After the dialog has run for a while, it reads 2.
                Assert.Equal(1, skill.GetCurrentLevel());
                // One tile is dealt per level, and the three checked here read 1, 2 and 3.
                var cards = dialog.transform.Find("Reward").GetComponentsInChildren<SkillTile>();
                // Higher cards lie in front, so last on the stack.
                Assert.Equal(new[] { "1", "2", "3" }, cards.Select(c => TextAt(c, "Txt")));

                Wait(1.5f);
                Assert.Equal(2, skill.GetCurrentLevel());
                Tap(dialog.transform.Find("Buttons/BtnPrimary"));
                Assert.True(RunUntil(() => dialog == null, 200));
            }
            finally
            {
                skill.SetLevel(1);
            }
            AssertNoErrors();
        }

        [Fact]
        public void TrainingExpDialogLightsTheStarsWonOrTellsWhyThereAreNone()
        {
            AddFighter();
            var info = Singleton<TrainingInfo>.Instance;
            // Every attempt in the loop uses the same minigame, so the second attempt's result is
            // stored against the record of the first.
            info.Session = Data.Instance.Training.GetMinigame("mg33");
            foreach (int score in new[] { 70, 10 })
            {
                info.Score = score;
                var dialog = Dialogs.TrainingExp();
                dialog.Initialise();
                Wait(2.5f);
                // A star counts as lit only when both the star and its On child are active.
                var stars = dialog.transform.Find("Stars").Cast<Transform>().Select(t => t.gameObject.activeSelf && t.Find("On").gameObject.activeSelf);
                if (score == 70)
                {
                    // A score of 70 lights the first two of three stars and shows the objective
                    // line with the value 100.
                    Assert.Equal(new[] { true, true, false }, stars);
                    Assert.True(Shown(dialog, "Objective"));
                    Assert.Equal(Localiser.Instance.Localise("training-objective-score", 100), TextAt(dialog, "Objective/Txt"));
                    Assert.False(Shown(dialog, "TxtTitle") || Shown(dialog, "FxTxtDefeat"));
                }
                else
                {
                    // A score of 10 lights no stars. It shows the fail title and the defeat effect
                    // instead of the objective.
                    Assert.Equal(new[] { false, false, false }, stars);
                    Assert.False(Shown(dialog, "Objective"));
                    Assert.Equal(Localiser.Instance.Localise("training-fail-stars"), TextAt(dialog, "TxtTitle"));
                    Assert.True(Shown(dialog, "FxTxtDefeat"));
                }
                Tap(dialog.transform.Find("Dialog/BtnPrimary"));
                Assert.True(RunUntil(() => dialog == null, 200));
            }
            // The failed attempt left the stars won before.
            Assert.Contains("\"mg33\":2", GameState.Fighter.Training.Serialise().ToString());
            AssertNoErrors();
        }

        [Fact]
        public void DoubleableRewardIsDoubledByItsButtonAndKeptOrDeclined()
        {
            // A logged-in player: the server holds the account.
            var account = new GameServer.Account { Id = Server.State.NewId(), Username = "Kim", Token = "t1" };
            // Server.State is shared with the server thread, so the account table is only touched
            // under its Sync lock.
            lock (Server.State.Sync) Server.State.Accounts[account.Id] = account;
            bool connected = false;
            CanvasSingleton<Server>.Instance.CheckNetwork(() => connected = true, null);
            // The network check must succeed before the reward can later be stored on the server.
            Assert.True(RunUntil(() => connected));
            AddFighter();
            OnScreen<ShopHud>();
            // Configures soft currency as a video reward before VideoAds initialises, so the
            // dialog offers a double button.
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, "currency_soft=1");
            VideoAdManager.CreateInstance();
            DependantSingleton<VideoAds>.Instance.Initialise(null);
            var user = GameState.User;
            user.Initialise(account.Id, "Kim");
            // The user's id and token match the account registered above, so the server accepts
            // this user's saves.
            user.Network.SetToken("t1");
            // The tutorial is marked complete, and with it in place the double option is shown;
            // the Single button group stays hidden.
            user.Tutorial.SetPersistence(user, TutorialStage.Complete);
            var dialog = Dialogs.Reward();
            dialog.Initialise(new Reward(RewardType.Soft, 100));
            Wait(0.5f);
            Assert.False(Shown(dialog, "Buttons/Single"));
            Assert.Equal(100, user.Soft.Current);

            // Doubling adds the same 100 again, taking the coins from 100 to 200.
            Tap(dialog.transform.Find("Buttons/Double/BtnDouble"));
            Assert.True(RunUntil(() => user.Soft.Current == 200));
            // The doubled coins are stored on the server too.
            Assert.True(RunUntil(() => { lock (Server.State.Sync) return account.User["soft"]?["c"]?.GetValue<int>() == 200; }));
            Wait(1.2f);
            Assert.Equal("200", TextAt(dialog, "Dialog/Content/TxtAmount"));
            // After doubling, the Double group hides, and the dialog is closed from the Single
            // group's button.
            Assert.False(Shown(dialog, "Buttons/Double"));
            Tap(dialog.transform.Find("Buttons/Single/BtnPrimary"));
            Assert.True(RunUntil(() => dialog == null, 200));

            // The doubled coins are kept after a restart.
            Engine.Quit();
            // Quit, Reset and GameState.Initialise simulate a restart. The 200 read afterwards
            // must come from saved state, not from memory.
            Engine.Reset();
            MonoSingleton<GameState>.Instance.Initialise();
            user = GameState.User;
            Assert.Equal(200, user.Soft.Current);

            // Declining closes the dialog with the reward granted once.
            OnScreen<ShopHud>();
            dialog = Dialogs.Reward();
            dialog.Initialise(new Reward(RewardType.Soft, 100));
            Wait(0.5f);
            // In the Double group, BtnPrimary declines the video. The 100 granted on open is kept,
            // taking 200 to 300, with nothing added on close.
            Tap(dialog.transform.Find("Buttons/Double/BtnPrimary"));
            Assert.True(RunUntil(() => dialog == null, 200));
            Assert.Equal(300, user.Soft.Current);
            AssertNoErrors();
        }
    }

    public class UiButtonTests : UiWorld
    {
        [Fact]
        public void InputOffOrReleasingOffTheButtonIsNoTap()
        {
            var taps = ScreenButton();
            Engine.Step();

            // While input is off, a full tap on the button is ignored.
            Buttons.ToggleInput(false);
            TapAt(new Vector2(640, 360));
            Buttons.ToggleInput(true);
            Assert.Equal(0, taps());

            // Presses on the button, drags off it and releases at (100, 100). No tap End is
            // raised, so nothing is counted.
            Engine.SetMouse(new Vector2(640, 360), true);
            Engine.Step();
            Engine.SetMouse(new Vector2(100, 100), true);
            Engine.Step();
            Engine.SetMouse(new Vector2(100, 100), false);
            Engine.Step();
            Assert.Equal(0, taps());

            // (700, 400) is 60 and 40 points from the centre, inside the button's 150-point
            // half-width, so this tap counts.
            TapAt(new Vector2(700, 400));
            Assert.Equal(1, taps());
        }
    }

    public class UiToastTests : UiWorld
    {
        private static Transform ToastCanvas { get { return CanvasSingleton<Toaster>.Instance.transform.Find("Canvas"); } }

        [Fact]
        public void ToastPopsAndIsDismissedByTapAndByTime()
        {
            var toaster = CanvasSingleton<Toaster>.Instance;
            // A slice is only queued by AddSlice. PopupToast is what creates the toast object.
            toaster.AddSlice(ToastFactory.Reward());
            toaster.PopupToast();
            var toast = UnityEngine.Object.FindObjectOfType<InfoToast>();
            Assert.NotNull(toast);
            Assert.Equal("You have a new reward!", TextAt(toast, "Button/Body/Txt"));

            Wait(0.2f);
            // The short wait lets the toast appear first; then a tap dismisses it.
            TapAt(new Vector2(640, 360));
            Wait(0.6f);
            Assert.True(toast == null);

            toaster.AddSlice(ToastFactory.FriendAccepted("Ann"));
            toaster.PopupToast();
            toast = UnityEngine.Object.FindObjectOfType<InfoToast>();
            // Still present half a second before Toast.CookTime ends, and gone 1.2 s later, so an
            // untouched toast expires on its own.
            Wait(Toast.CookTime - 0.5f);
            Assert.True(toast != null);
            Wait(1.2f);
            Assert.True(toast == null);
            AssertNoErrors();
        }

        [Fact]
        public void ASwipeToTheRightDismissesTheToastAndOneToTheLeftDoesNot()
        {
            var toaster = CanvasSingleton<Toaster>.Instance;
            toaster.AddSlice(ToastFactory.Reward());
            toaster.PopupToast();
            var toast = UnityEngine.Object.FindObjectOfType<InfoToast>();
            Wait(0.6f);
            // A drag from x 640 to 460, leftwards. The toast must still be there after the
            // release.
            foreach (int x in new[] { 640, 580, 520, 460 })
            {
                Engine.SetMouse(new Vector2(x, 360), true);
                Engine.Step();
            }
            Engine.SetMouse(new Vector2(460, 360), false);
            Engine.Step();
            Wait(0.6f);
            Assert.True(toast != null);

            // The same drag distance to the right, 640 to 820, dismisses the toast.
            foreach (int x in new[] { 640, 700, 760, 820 })
            {
                Engine.SetMouse(new Vector2(x, 360), true);
                Engine.Step();
            }
            Engine.SetMouse(new Vector2(820, 360), false);
            Wait(0.6f);
            Assert.True(toast == null);
            AssertNoErrors();
        }

        [Fact]
        public void APopShowsAtMostThreeSlicesOneAtATimeTheNewestOfEachType()
        {
            var toaster = CanvasSingleton<Toaster>.Instance;
            toaster.AddSlice(ToastFactory.FriendReceived("Old"));
            toaster.AddSlice(ToastFactory.Reward());
            toaster.AddSlice(ToastFactory.FriendReceived("New"));
            toaster.AddSlice(ToastFactory.Discipline());
            toaster.AddSlice(ToastFactory.CannotUnequip());
            toaster.PopupToast();
            // Five slices were added, but only three toast children are made.
            Assert.Equal(3, ToastCanvas.childCount);

            var shown = new List<string>();
            // Takes up to four toasts, dismissing each in turn. The loop stops early when none is
            // left, which proves there were only three.
            for (int i = 0; i < 4; i++)
            {
                var toast = UnityEngine.Object.FindObjectOfType<InfoToast>();
                if (toast == null)
                    break;
                shown.Add(TextAt(toast, "Button/Body/Txt"));
                toaster.DismissToast();
                Wait(0.6f);
            }
            // The older friend request "Old" was replaced by the newer one of the same type.
            // Cannot-unequip, the fifth slice, was left out.
            Assert.Equal(new[] { "You have a new reward!", "New sent you a friend request.", "A new discipline is open to train!" }, shown);

            // The slices left out were dropped; a new pop takes new slices only.
            toaster.PopupToast();
            // Popping again with no new slices creates nothing, so the dropped cannot-unequip
            // slice is gone for good.
            Assert.Equal(0, ToastCanvas.childCount);
            toaster.AddSlice(ToastFactory.GameStateSave());
            toaster.PopupToast();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SaveToast>());
        }
    }

    public class UiTileTests : UiWorld
    {
        [Fact]
        public void TilePanelListsDataSelectsATileAndScrolls()
        {
            // The panel gets ten items but pools five tiles, so scrolling rebinds tiles to other
            // items.
            var panel = Spawn<QuestionTilePanel>("Panels/QuestionTilePanel");
            var data = Enumerable.Range(0, 10).Select(i => new GameData("q" + i, "Question " + i)).ToList();
            bool shown = false;
            panel.Populate(data, TransitionDirection.Forward, () => shown = true);
            Assert.True(RunUntil(() => shown, 100));
            // Question tiles answer in a dialog: tagged as the dialogger tags a dialog it shows.
            panel.SetTagRecursively("Dialog");
            // Setting the panel's and the manager's tag together makes the button manager route
            // taps to these tiles.
            PrefabSingleton<ButtonManager>.Instance.SetCurrentTag("Dialog");

            // Five pooled tiles of 100 points in a 300-point window, the first at the top (y 510).
            Assert.Equal(new[] { "q0", "q1", "q2", "q3", "q4" }, panel.Tiles.Select(t => t.Id));
            Assert.Equal("Question 0", TextAt(panel.Tiles[0], "Button/Txt"));
            QuestionTile selected = null;
            panel.Selected += t => selected = t;
            TapAt(new Vector2(640, 360));
            // The centre tap at y 360 lands on the second tile, q1, not the first.
            Assert.Equal("q1", selected.Id);
            panel.SetSelected(selected.Data);

            panel.SnapTo("q7");
            Engine.Step();
            // After snapping to q7, the five tiles hold q5 to q9. The window ends at the last item
            // rather than centring q7.
            Assert.Equal(new[] { "q5", "q6", "q7", "q8", "q9" }, panel.Tiles.Select(t => t.Id));
            Assert.Equal("Question 7", TextAt(panel.Find("q7"), "Button/Txt"));

            // A drag down the list brings the first tiles back; the selection follows its data.
            for (int y = 500; y >= 0; y -= 50)
            {
                Engine.SetMouse(new Vector2(640, y), true);
                Engine.Step();
            }
            Engine.SetMouse(new Vector2(640, 0), false);
            Wait(2f);
            Assert.Equal("q0", panel.Tiles[0].Id);
            Assert.Equal("q1", panel.SelectedId);
            // The same tile instance that was selected earlier is the one found for q1 again, and
            // it still reports q1.
            Assert.Same(selected, panel.Find("q1"));
            Assert.Equal("q1", selected.Id);
            AssertNoErrors();
        }

        [Fact]
        public void AnAutoScrollingPanelWithFewerItemsThanSlotsShowsThemAtTheStart()
        {
            var panel = Spawn<QuestionTilePanel>("Panels/QuestionTilePanel");
            panel.ToggleAutoScrolling(true);
            bool shown = false;
            panel.Populate(new List<GameData>(), TransitionDirection.Forward, () => shown = true);
            Assert.True(RunUntil(() => shown, 100));
            // With no data, the panel still shows one tile, with a null Id.
            Assert.Equal(new string[] { null }, panel.Tiles.Select(t => t.Id));
            // The scroll stays at 0, the start of the list.
            Assert.Equal(0f, panel.GetComponentInChildren<ScrollArea>().ScrollData.NormalisedScroll);
            AssertNoErrors();
        }
    }

    public class UiSideMenuTests : UiWorld
    {
        [Fact]
        public void TheFighterTopBarOpensTheSideMenuWhichRaisesTheTappedEntryOnceHidden()
        {
            AddFighter();
            // The tutorial is set as complete before the bar is spawned, so the side menu opens
            // with its full list.
            GameState.User.Tutorial.SetPersistence(GameState.User, TutorialStage.Complete);
            var bar = Spawn<FighterTopBar>("Bars/FighterTopBar");
            var pressed = new List<SideMenuBtn>();
            int profile = 0;
            bar.SideMenu += b => pressed.Add(b);
            bar.GoToProfile += () => profile++;

            Tap(bar.transform.Find("Bar/Left/BtnOptions"));
            Wait(0.3f);
            Assert.Equal(SideMenu.Tag, Buttons.CurrentTag);
            var entries = bar.GetComponentsInChildren<SideMenuTile>().Select(t => t.Item.Btn).ToList();
            // The menu holds eight entries, with Login shown and Logout not, for this new user.
            Assert.Equal(8, entries.Count);
            Assert.Contains(SideMenuBtn.Login, entries);
            Assert.DoesNotContain(SideMenuBtn.Logout, entries);

            // Beside the menu a tap closes it and reaches nothing below.
            Tap(bar.transform.Find("Bar/Left/Profile"));
            Wait(0.3f);
            Assert.Equal(ButtonManager.Untagged, Buttons.CurrentTag);
            Assert.Empty(bar.GetComponentsInChildren<SideMenuTile>());

            Tap(bar.transform.Find("Bar/Left/BtnOptions"));
            Wait(0.3f);
            Tap(bar.GetComponentsInChildren<SideMenuTile>().Single(t => t.Item.Btn == SideMenuBtn.Login).transform.Find("Button"));
            // Tapping an entry does not raise SideMenu at once. The entry is raised only after the
            // menu has finished hiding, 0.3 s later.
            Assert.Empty(pressed);
            Wait(0.3f);
            Assert.Equal(new[] { SideMenuBtn.Login }, pressed);
            Assert.Equal(ButtonManager.Untagged, Buttons.CurrentTag);
            Assert.Empty(bar.GetComponentsInChildren<SideMenuTile>());
            Assert.Equal(0, profile);
            AssertNoErrors();
        }
    }

    public class UiBarTests : UiWorld
    {
        [Fact]
        public void ExpBarLevelsUp()
        {
            // Adds 80 exp before spawning the bar, so its Refresh shows 80 of the 100 needed for
            // the next level.
            AddFighter().State.AddExp(80);
            var bar = Spawn<PlayerExpBar>("Bars/PlayerExpBar");
            bar.Refresh();
            Wait(1.1f);
            Assert.Equal("01", TextAt(bar, "Main/Level/TxtPrev"));
            Assert.Equal("80 / 100", TextAt(bar, "Main/Exp/Txt"));

            int levelUps = 0;
            bool done = false;
            // LevelUp passes a continuation; the bar goes on animating only once the handler calls
            // next.
            bar.LevelUp += next => { levelUps++; next(); };
            bar.AnimateExp(50, () => done = true);
            Assert.True(RunUntil(() => done, 200));
            Assert.Equal(1, levelUps);
            Assert.Equal("02", TextAt(bar, "Main/Level/TxtPrev"));
            Assert.Equal("03", TextAt(bar, "Main/Level/TxtNext"));
            // 80 + 50 = 130 crosses 100 once, leaving 30 toward the next level's 250. The level
            // labels move on by one.
            Assert.Equal("30 / 250", TextAt(bar, "Main/Exp/Txt"));
            Assert.Equal("+5 max stamina", TextAt(bar, "Main/Reward/Txt"));
            // State.Level is 1 while the bar's label reads 02: the label runs one above the stored
            // level.
            Assert.Equal(1, GameState.Fighter.State.Level);
            AssertNoErrors();
        }

        [Fact]
        public void ExpBarStopsAtTheLastLevelAndCanAwardTheFighter()
        {
            AddFighter();
            var bar = Spawn<PlayerExpBar>("Bars/PlayerExpBar");
            bar.Refresh();
            // Awards the experience to the fighter directly, raising State.Level without animating
            // the bar.
            bar.AwardExpToFighter(300);
            Assert.Equal(2, GameState.Fighter.State.Level);

            bool done = false;
            bar.LevelUp += next => next();
            bar.AnimateExp(1000, () => done = true);
            Assert.True(RunUntil(() => done, 200));
            Assert.Equal(3, GameState.Fighter.State.Level);
            // At the last level, the Main section is hidden and MaxLevel is shown in its place.
            Assert.False(bar.transform.Find("Main").gameObject.activeSelf);
            Assert.True(bar.transform.Find("MaxLevel").gameObject.activeSelf);
            AssertNoErrors();
        }

        [Fact]
        public void ATickerCountsFromItsLabelAndEndsOnTheLastValueAskedFor()
        {
            var label = new GameObject("Coins", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
            label.text = "500";
            var ticker = label.gameObject.AddComponent<ValueTicker>();
            // The speed fields are non-public, so reflection sets them. GetField returns null when
            // a name does not match, and SetValue would then throw.
            typeof(ValueTicker).GetField("m_Speed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ticker, 10);
            typeof(ValueTicker).GetField("m_TickSpeed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ticker, 0.1f);

            ticker.ChangeValue(550);
            // The first step from 500 toward 550 already shows 510, one step of 10.
            Assert.Equal("510", ticker.Text);
            Wait(0.2f);
            // Asked again for the same value, the count ends on it at once.
            ticker.ChangeValue(550);
            Wait(1f);
            Assert.Equal("550", ticker.Text);
        }
    }

    public class UiToggleTests : UiWorld
    {
        [Fact]
        public void TogglesAndTheFilterPanelCycle()
        {
            var set = Spawn<ToggleSet>("Panels/ToggleSet");
            Engine.Step();
            var tabs = set.GetComponentsInChildren<ToggleButton>();
            // The set starts on its default, the first tab.
            Assert.Same(tabs[0], set.ActiveToggle);
            Assert.True(tabs[0].Active);
            // Tabs sit 200 points apart from x 440: tab 0 at 440, tab 1 at 640 and tab 2 at 840.
            // Each tap should leave exactly one tab on, with its On mark and page shown.
            foreach (int i in new[] { 1, 2, 0, 1 })
            {
                TapAt(new Vector2(440 + 200 * i, 360));
                Assert.Same(tabs[i], set.ActiveToggle);
                for (int j = 0; j < tabs.Length; j++)
                {
                    Assert.Equal(i == j, tabs[j].Active);
                    Assert.Equal(i == j, tabs[j].transform.Find("On").gameObject.activeSelf);
                    Assert.Equal(i == j, set.transform.Find("Pages").GetChild(j).gameObject.activeSelf);
                }
            }

            // Tapping the active toggle keeps it on.
            TapAt(new Vector2(640, 360));
            Assert.Same(tabs[1], set.ActiveToggle);
            Assert.True(tabs[1].Active);

            set.DeactivateAllToggles();
            Assert.All(tabs, t => Assert.False(t.Active));
            // Turning all off also turns off a tab that a finger is still pressing.
            TapAt(new Vector2(840, 360));
            // The tap activated tab 2. This press on it is held while DeactivateAllToggles runs,
            // and the release at y 700, off the tab, must not switch it back on.
            Engine.SetMouse(new Vector2(840, 360), true);
            Engine.Step();
            set.DeactivateAllToggles();
            Assert.All(tabs, t => Assert.False(t.Active));
            Engine.SetMouse(new Vector2(840, 700), false);
            Engine.Step();
            Assert.All(tabs, t => Assert.False(t.Active));

            var filter = Spawn<FilterPanel>("Panels/FilterPanel");
            var selected = new List<string>();
            filter.Selected += d => selected.Add(d.Id);
            // Starts on b. The tap at 840 moves forward and 440 moves back, wrapping at either
            // end: b to c, c to a, a to c, then c to b.
            filter.Initialise(new List<GameData> { new GameData("a", "A"), new GameData("b", "B"), new GameData("c", "C") }, "b");
            Assert.Equal("B", TextAt(filter, "TxtTitle"));
            TapAt(new Vector2(840, 360));
            TapAt(new Vector2(840, 360));
            TapAt(new Vector2(440, 360));
            TapAt(new Vector2(440, 360));
            Assert.Equal(new[] { "c", "a", "c", "b" }, selected);
            Assert.Equal("B", TextAt(filter, "TxtTitle"));
            // An empty list is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => filter.Initialise(new List<GameData>()));
            AssertNoErrors();
        }
    }
}
