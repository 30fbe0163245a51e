/*
 * Boots the game from its StartHud scene and checks what follows: the title screen, pause and
 * resume events, settings kept across a restart, and the hub with its top bar, side menu,
 * rankings, rivals offer and sale pack. StartWorld.Boot loads the scene and waits for the title
 * hud. The hub tests reach the gym hub by tapping play, with OpenHub first giving the user a
 * fighter and a finished tutorial. Tests act through Tap, Back and raw mouse steps. Engine.Quit
 * and Engine.Reset end one run inside a test, so the next boot shows what was saved.
 */
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Mmaf.Tests
{
    /// <summary>Boots the game as the engine does once the first scene has gone on: the StartHud scene (its root from its plain prefab), then frames.</summary>
    public abstract class StartWorld : TestWorld
    {
        protected GameObject Boot()
        {
            // The StartHud object is looked up right after loading because the test needs its root
            // before any frames run.
            SceneManager.LoadScene("StartHud");
            var root = Object.FindObjectOfType<StartHud>().gameObject;
            // Waits for the scene controller's hud to become the title, with a limit of 900 passed
            // to RunUntil.
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is TitleHud, 900));
            return root;
        }
    }

    /// <summary>
    /// Checks the path from the first scene to the title screen and what boot leaves in place.
    /// </summary>
    public class StartBootTests : StartWorld
    {
        [Fact]
        public void BootGoesThroughDataStateAndTheServerToTheTitleScreen()
        {
            var server = Server;
            Boot();

            // After boot the active scene is the one built right after the loading scene.
            Assert.Equal((int)SceneController.Index.LOADING + 1, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(GameState.User);
            // Boot has loaded the game data, whose fighter table allows three slots.
            Assert.Equal(3, Singleton<Data>.Instance.Fighter.MaxSlots);
            // The plugin objects of the first scene now live under the singletons.
            Assert.Same(SingletonParent.GetParent(), Object.FindObjectOfType<Bugsnag>().transform.parent);
            // Asking the server for the push id went through the reachability probe first.
            Assert.True(RunUntil(() => CanvasSingleton<Server>.Instance.HasConnection));
            Assert.IsType<TitleHud>(MonoSingleton<SceneController>.Instance.Hud);
            Assert.Null(CanvasSingleton<Dialogger>.Instance.ActiveDialog);
        }

        [Fact]
        public void LegalTextIsLocalisedOnTheStartScreen()
        {
            // Instantiates the StartHud prefab straight from Resources, without loading the scene
            // or booting.
            var root = Object.Instantiate(Resources.Load<GameObject>("StartHud"));
            var legal = root.transform.Find("TxtLegal").GetComponent<Text>();
            // The legal text is filled in after the prefab starts, so the test waits up to 300 for
            // it to be non-empty.
            Assert.True(RunUntil(() => !string.IsNullOrEmpty(legal.text), 300));
            Assert.Equal("Legal text", legal.text);
        }
    }

    /// <summary>
    /// Checks which pause and resume events are raised before and after boot.
    /// </summary>
    public class StartGameTests : StartWorld
    {
        [Fact]
        public void PausingAndResumingRaiseGamesEventsAfterBootButNotInTheLoadingScene()
        {
            // Counters for the Game pause and resume events and for the webpage callback.
            int paused = 0, resumed = 0, page = 0;
            IronSource.Sent.Clear();
            // Loads only the loading scene, so the pause and resume below happen before boot.
            SceneManager.LoadScene("LoadingHud");
            MonoSingleton<Game>.Instance.ApplicationPaused += () => paused++;
            MonoSingleton<Game>.Instance.ApplicationResumed += () => resumed++;
            Engine.Pause(true);
            Engine.Pause(false);
            // Pausing in the loading scene raises neither event.
            Assert.Equal((0, 0), (paused, resumed));

            Boot();
            // The webpage callback is not run on the pause; it runs on the resume, as the counts
            // after each step show.
            Device.ShowWebpage("https://www.example.org/", () => page++);
            Engine.Pause(true);
            Assert.Equal((1, 0, 0), (paused, resumed, page));
            Engine.Pause(false);
            Assert.Equal((1, 1, 1), (paused, resumed, page));
            // Sent was cleared before the loading-scene pause, so only the pause and resume after
            // boot reached IronSource.
            Assert.Equal(new[] { "onApplicationPause(True)", "onApplicationPause(False)" }, IronSource.Sent.Where(s => s.StartsWith("onApplicationPause")));
        }
    }

    /// <summary>
    /// Checks the default sound settings and that changed settings survive a restart.
    /// </summary>
    public class StartSettingsTests : StartWorld
    {
        [Fact]
        public void ANewPlayerHearsSoundAndTheSettingsChosenAreAppliedAgainAtTheNextStart()
        {
            Boot();
            var audio = PrefabSingleton<Audio>.Instance;
            Assert.False(audio.IsMusicMuted() || audio.IsSfxMuted());
            // Ends the booted run and resets, so the settings dialog below opens without a booted
            // title screen.
            Engine.Quit();
            Engine.Reset();

            var dialog = CanvasSingleton<Dialogger>.Instance.Settings();
            Engine.RunFrames(10);
            var options = new[] { "BtnMusic", "BtnSfx", "BtnNotify" }.Select(o => dialog.transform.Find("Dialog/Content/" + o)).ToList();
            Assert.All(options, o => Assert.True(o.Find("On").gameObject.activeSelf));
            // Each toggle's label is read from the first Text found under it.
            Assert.Equal(new[] { "Music", "Sound effects", "Notifications" }, options.Select(o => o.GetComponentInChildren<Text>().text));
            // The toggles stand in a row above the middle: music, sound effects, notifications.
            foreach (int x in new[] { 440, 640, 840, 640 })
            {
                // Each tap is a press and a release at the same point, each followed by one engine
                // step. Tapping at 440, 640, 840 and then 640 again turns music off, turns sound
                // effects off and back on, and turns notifications off.
                Engine.SetMouse(new Vector2(x, 510), true);
                Engine.Step();
                Engine.SetMouse(new Vector2(x, 510), false);
                Engine.Step();
            }
            // The Audio singleton is fetched again so the check reads the instance that is current
            // after the reset.
            audio = PrefabSingleton<Audio>.Instance;
            Assert.Equal((true, false, false), (audio.IsMusicMuted(), audio.IsSfxMuted(), Prefs.AllowNotify));
            // The On child of each toggle shows its state: music off, sound effects on,
            // notifications off.
            Assert.Equal(new[] { "Off", "On", "Off" }, options.Select(o => o.Find("On").gameObject.activeSelf ? "On" : "Off"));

            Engine.Quit();
            Engine.Reset();
            // Sets notifications on in memory before booting. The check below expects boot to
            // apply the saved off value over it.
            Prefs.AllowNotify = true;
            Boot();
            audio = PrefabSingleton<Audio>.Instance;
            Assert.Equal((true, false, false), (audio.IsMusicMuted(), audio.IsSfxMuted(), Prefs.AllowNotify));
        }
    }

    /// <summary>
    /// Tests of the title's play button and of the gym hub and the screens it leads to.
    /// </summary>
    public class StartHubTests : StartWorld
    {
        [Fact]
        public void ANewPlayersTapOnTheTitleGoesToFighterCreationWhoseBackButtonReturns()
        {
            Boot();
            Engine.RunFrames(30);
            Tap(MonoSingleton<SceneController>.Instance.Hud.transform.Find("BtnPlay"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is FighterCreationHud));
            Engine.RunFrames(30);
            // The screen takes taps: its top bar's back button returns to the title.
            Tap(MonoSingleton<SceneController>.Instance.Hud.GetComponentInChildren<CreationTopBar>().transform.Find("Bar/Left/BtnBack"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is TitleHud));
            AssertNoErrors();
        }

        /// <summary>Boots to the title with a player who has a fighter and has finished the tutorial, and taps the title.</summary>
        private GymHud OpenHub()
        {
            // Boots only when there is no user or the title is not showing, so a test that booted
            // and changed the user first keeps those changes.
            if (GameState.User == null || !(MonoSingleton<SceneController>.Instance.Hud is TitleHud))
            {
                Boot();
            }
            var user = GameState.User;
            // Gives the user an id and name, a fighter, and a finished tutorial before play is
            // tapped.
            user.Initialise("u1", "Kim");
            user.AddFighter(new FighterProfile());
            user.Tutorial.SetPersistence(user, TutorialStage.Complete);
            Engine.RunFrames(30);
            Tap(MonoSingleton<SceneController>.Instance.Hud.transform.Find("BtnPlay"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is GymHud));
            Engine.RunFrames(30);
            return (GymHud)MonoSingleton<SceneController>.Instance.Hud;
        }

        /// <summary>The hub of a player who is not logged in, with the coach's first quick-fight tip (the first-time checks show it) closed by the back key.</summary>
        private GymHud OpenFreeHub()
        {
            var hub = OpenHub();
            // The coach's tip must be on top when the hub opens. One back press closes it and
            // leaves no dialog.
            Assert.IsType<TutorialDialog>(CanvasSingleton<Dialogger>.Instance.ActiveDialog);
            Back();
            Assert.False(CanvasSingleton<Dialogger>.Instance.HasDialog);
            return hub;
        }

        [Fact]
        public void HubTopBarStartsThroughAndFillsItsFields()
        {
            var hub = OpenHub();

            // A fresh user shows 0 soft currency in the top bar.
            Assert.Equal("0", hub.transform.Find("TopBar/CurrencyBar/Button/Soft/Txt").GetComponent<Text>().text);
            // Only errors that mention TopBar fail this test.
            Assert.DoesNotContain(m_Errors, e => e.Contains("TopBar"));
        }

        [Fact]
        public void HubTopBarShowsThePlayersValuesAndOpensTheCurrencyDialogs()
        {
            Boot();
            // Adds hard and soft currency after boot and before the hub opens, so OpenHub reuses
            // this booted user.
            GameState.User.Hard.Add(12345678);
            GameState.User.Soft.Add(2500);
            var hub = OpenFreeHub();
            GameState.Fighter.Energy.Add(2);
            var bar = hub.GetComponentInChildren<StandardTopBar>();
            // 12,345,678 hard currency was added, but the bar is expected to show 9,999,999 in the
            // current culture's grouping.
            Assert.Equal(9999999.ToString("N0"), bar.transform.FindComponent<Text>("CurrencyBar/Button/Hard/Txt").text);
            Assert.Equal(2500.ToString("N0"), bar.transform.FindComponent<Text>("CurrencyBar/Button/Soft/Txt").text);
            Assert.True(bar.transform.Find("EnergyBar/Button/FxEmpty").gameObject.activeSelf);
            Assert.True(bar.transform.Find("EnergyBar/Button/BtnPopout").gameObject.activeSelf);
            // Spent energy starts the refill, whose countdown shows its time in the text.
            GameState.Fighter.Energy.Spend(1);
            Engine.RunFrames(3);
            // The countdown is expected to read 14 or 15 minutes and two digits of seconds right
            // after the spend.
            Assert.Matches("^NEXT ENERGY IN 1[45]:[0-9]{2}$", bar.transform.FindComponent<Text>("EnergyBar/Button/TxtTimer").text);

            var dialogger = CanvasSingleton<Dialogger>.Instance;
            Tap(bar.transform.Find("CurrencyBar/Button"));
            Assert.Equal("Cash", Assert.IsType<CurrencyDialog>(dialogger.ActiveDialog).transform.FindComponent<Text>("Dialog/TxtTitle").text);
            // Currency added while the cash dialog is open shows in the bar once the dialog is
            // closed: 2,500 plus 500 gives 3,000.
            GameState.User.Soft.Add(500);
            Engine.RunFrames(30);
            Tap(dialogger.ActiveDialog.transform.Find("Dialog/BtnClose"));
            Assert.True(RunUntil(() => !dialogger.HasDialog));
            Assert.Equal(3000.ToString("N0"), bar.transform.FindComponent<Text>("CurrencyBar/Button/Soft/Txt").text);
            // The energy text reads current over maximum, and the test expects 1 of 10 here.
            Assert.Equal("1/10", bar.transform.FindComponent<Text>("EnergyBar/Button/Bar/Txt").text);

            Tap(bar.transform.Find("EnergyBar/Button"));
            var dialog = Assert.IsType<CurrencyDialog>(dialogger.ActiveDialog);
            Assert.Equal("Energy", dialog.transform.FindComponent<Text>("Dialog/TxtTitle").text);
            AssertNoErrors();
        }

        [Fact]
        public void WithNoVideoTheEnergyPopoutAnswersAtOnceWithoutAReward()
        {
            var bar = OpenFreeHub().GetComponentInChildren<StandardTopBar>();
            // An ad fill of 0 is set only for the tap and the frames after it, then cleared so
            // later tests see no value.
            System.Environment.SetEnvironmentVariable("MMAF_AD_FILL", "0");
            IronSource.Sent.Clear();
            Tap(bar.transform.Find("EnergyBar/Button/BtnPopout"));
            Engine.RunFrames(30);
            System.Environment.SetEnvironmentVariable("MMAF_AD_FILL", null);
            // With no fill, no rewarded video is requested and no dialog is left open.
            Assert.DoesNotContain(IronSource.Sent, s => s.StartsWith("showRewardedVideo"));
            Assert.False(CanvasSingleton<Dialogger>.Instance.HasDialog);
            AssertNoErrors();
        }

        [Fact]
        public void TheSideMenuOpensFromTheHubsTopBarAndItsEntryOpensItsDialog()
        {
            var hub = OpenFreeHub();
            Tap(hub.transform.Find("TopBar/Bar/Left/BtnOptions"));
            Engine.RunFrames(30);
            // The test passes a point from each tile's rect through Engine.ScreenPointOf and
            // checks it lies inside the screen.
            Assert.All(hub.GetComponentsInChildren<SideMenuTile>(), t => Assert.True(new Rect(0, 0, Screen.width, Screen.height).Contains(Engine.ScreenPointOf(t.GetRect())), t.Item.Btn + " is off the screen"));
            var login = hub.GetComponentsInChildren<SideMenuTile>().Single(t => t.Item.Btn == SideMenuBtn.Login);
            Tap(login.transform.Find("Button"));
            Assert.True(RunUntil(() => CanvasSingleton<Dialogger>.Instance.ActiveDialog is LoginDialog));
            // Opening the login dialog removes the side menu's tiles from the hub.
            Assert.Empty(hub.GetComponentsInChildren<SideMenuTile>());
            // Switch fighter leads to its screen, and the back key back to the hub.
            Back();
            Tap(hub.transform.Find("TopBar/Bar/Left/BtnOptions"));
            Engine.RunFrames(30);
            Tap(hub.GetComponentsInChildren<SideMenuTile>().Single(t => t.Item.Btn == SideMenuBtn.Switch).transform.Find("Button"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is FighterManagementHud));
            Engine.RunFrames(30);
            Back();
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is GymHud));
        }

        [Fact]
        public void HubLeadsToTheRankingsAndItsBackButtonBackToTheHub()
        {
            // The Server property is read first, as in the boot test.
            var server = Server;
            var hub = OpenFreeHub();
            Tap(hub.transform.Find("BtnRankings"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is RankingsHud));
            Engine.RunFrames(30);
            Tap(MonoSingleton<SceneController>.Instance.Hud.transform.Find("TopBar/Bar/Left/BtnBack"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is GymHud));
        }

        [Fact]
        public void LoggedInPlayerIsOfferedTheRivalsChallengeOnceAndAcceptingSetsUpTheBotFight()
        {
            Boot();
            // Setting a network token makes the player count as logged in, and the rivals offer
            // then opens with the hub.
            GameState.User.Network.SetToken("token");
            OpenHub();
            var dialog = Assert.IsType<DialogConfirm>(CanvasSingleton<Dialogger>.Instance.ActiveDialog);
            // Showing the offer sets its first-time flag, so it is offered only once.
            Assert.True(GameState.User.FirstTime.Has(FirstTime.MemphisShown));

            // Inactive buttons are included when searching for the primary button.
            Tap(dialog.GetComponentsInChildren<RectButton>(true).First(b => b.name == "BtnPrimary"));
            // Accepting sets the combat info's opponent to fig933, named Memphis, as a quick
            // fight.
            Assert.Equal("fig933", Singleton<CombatInfo>.Instance.Opponent.Id);
            Assert.Equal("Memphis", Singleton<CombatInfo>.Instance.Opponent.User.Name);
            Assert.Equal(GameLocation.Quick, Singleton<CombatInfo>.Instance.Match.Location);
        }

        [Fact]
        public void HubHidesTheSalePackDuringTheTutorial()
        {
            Boot();
            GameState.User.AddFighter(new FighterProfile());
            // Instantiates the gym hub straight from Resources and starts it by hand, so the
            // tutorial is never marked complete.
            var hub = Object.Instantiate(Resources.Load<GameObject>("GymHud")).GetComponent<GymHud>();
            hub.BeginHud();
            Engine.RunFrames(5);
            // The sale pack tile is searched for among inactive children too, and must be inactive
            // during the tutorial.
            Assert.False(hub.GetComponentInChildren<SalePackTile>(true).gameObject.activeSelf);
        }
    }
}
