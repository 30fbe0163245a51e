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
    /// <summary>Boots the game as the engine does: the StartHud root from its plain prefab, then frames.</summary>
    public abstract class StartWorld : TestWorld
    {
        protected GameObject Boot()
        {
            var root = Object.Instantiate(Resources.Load<GameObject>("StartHud"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is TitleHud, 900));
            return root;
        }
    }

    public class StartBootTests : StartWorld
    {
        [Fact]
        public void BootGoesThroughDataStateAndTheServerToTheTitleScreen()
        {
            var server = Server;
            Boot();

            Assert.Equal("BreakoutEnvironment", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameState.User);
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
            var root = Object.Instantiate(Resources.Load<GameObject>("StartHud"));
            var legal = root.transform.Find("TxtLegal").GetComponent<Text>();
            Assert.True(RunUntil(() => !string.IsNullOrEmpty(legal.text), 300));
            Assert.Equal("Legal text", legal.text);
        }
    }

    public class StartGameTests : StartWorld
    {
        [Fact]
        public void PausingAndResumingRaiseGamesEvents()
        {
            int paused = 0, resumed = 0;
            MonoSingleton<Game>.Instance.ApplicationPaused += () => paused++;
            MonoSingleton<Game>.Instance.ApplicationResumed += () => resumed++;

            Engine.Pause(true);
            Assert.Equal((1, 0), (paused, resumed));
            Engine.Pause(false);
            Assert.Equal((1, 1), (paused, resumed));
        }
    }

    public class StartSettingsTests : StartWorld
    {
        [Fact]
        public void ANewPlayerHearsSoundAndTheSettingsChosenAreAppliedAgainAtTheNextStart()
        {
            Boot();
            var audio = PrefabSingleton<Audio>.Instance;
            Assert.False(audio.IsMusicMuted() || audio.IsSfxMuted());
            Engine.Quit();
            Engine.Reset();

            var dialog = CanvasSingleton<Dialogger>.Instance.Settings();
            Engine.RunFrames(10);
            var options = new[] { "BtnMusic", "BtnSfx", "BtnNotify" }.Select(o => dialog.transform.Find("Dialog/Content/" + o)).ToList();
            Assert.All(options, o => Assert.True(o.Find("On").gameObject.activeSelf));
            // The toggles stand in a row above the middle: music, sound effects, notifications.
            foreach (int x in new[] { 440, 640, 840, 640 })
            {
                Engine.SetMouse(new Vector2(x, 510), true);
                Engine.Step();
                Engine.SetMouse(new Vector2(x, 510), false);
                Engine.Step();
            }
            audio = PrefabSingleton<Audio>.Instance;
            Assert.Equal((true, false, false), (audio.IsMusicMuted(), audio.IsSfxMuted(), Prefs.AllowNotify));
            Assert.Equal(new[] { "Off", "On", "Off" }, options.Select(o => o.Find("On").gameObject.activeSelf ? "On" : "Off"));

            Engine.Quit();
            Engine.Reset();
            Prefs.AllowNotify = true;
            Boot();
            audio = PrefabSingleton<Audio>.Instance;
            Assert.Equal((true, false, false), (audio.IsMusicMuted(), audio.IsSfxMuted(), Prefs.AllowNotify));
        }
    }

    public class StartHubTests : StartWorld
    {
        private GymHud OpenHub()
        {
            if (GameState.User == null || !(MonoSingleton<SceneController>.Instance.Hud is TitleHud))
            {
                Boot();
            }
            var user = GameState.User;
            user.Initialise("u1", "Kim");
            user.AddFighter(new FighterProfile());
            user.Tutorial.SetPersistence(user, TutorialStage.Complete);
            var hub = Object.Instantiate(Resources.Load<GameObject>("GymHud")).GetComponent<GymHud>();
            hub.BeginHud();
            Engine.RunFrames(30);
            return hub;
        }

        [Fact]
        public void HubOpensItsMessagesAndQuestsDialogs()
        {
            var hub = OpenHub();
            var dialogger = CanvasSingleton<Dialogger>.Instance;

            hub.OnBtnMessages(null);
            Assert.IsType<MessageDialog>(dialogger.ActiveDialog);
            dialogger.CloseDialog();
            Assert.True(RunUntil(() => !(dialogger.ActiveDialog is MessageDialog)));

            hub.OnBtnQuests(null);
            Assert.IsType<QuestDialog>(dialogger.ActiveDialog);
        }

        [Fact]
        public void HubShowsTheSalePackAndOpensItsDialog()
        {
            var hub = OpenHub();
            var tile = hub.GetComponentInChildren<SalePackTile>();
            Assert.True(tile.gameObject.activeSelf);
            Assert.Equal("sp1", tile.Item.Id);

            tile.OnBtnTile(null);
            var dialog = Assert.IsType<SalePackDialog>(CanvasSingleton<Dialogger>.Instance.ActiveDialog);
            Assert.Same(tile.Item, dialog.Pack);
        }

        [Fact]
        public void LoggedInPlayerIsOfferedTheRivalsChallengeOnceAndAcceptingSetsUpTheBotFight()
        {
            Boot();
            GameState.User.Network.SetToken("token");
            var hub = OpenHub();
            var dialog = Assert.IsType<DialogConfirm>(CanvasSingleton<Dialogger>.Instance.ActiveDialog);
            Assert.True(GameState.User.FirstTime.Has(FirstTime.MemphisShown));

            var button = dialog.GetComponentsInChildren<RectButton>(true).First(b => b.name == "BtnPrimary");
            dialog.OnBtnPrimary(new Interaction(button.transform.ToRect(), button));
            Assert.Equal("fig933", Singleton<CombatInfo>.Instance.Opponent.Id);
            Assert.Equal("Memphis", Singleton<CombatInfo>.Instance.Opponent.User.Name);
            Assert.Equal(GameLocation.Quick, Singleton<CombatInfo>.Instance.Match.Location);
        }

        [Fact]
        public void HubHidesTheSalePackDuringTheTutorial()
        {
            Boot();
            GameState.User.AddFighter(new FighterProfile());
            var hub = Object.Instantiate(Resources.Load<GameObject>("GymHud")).GetComponent<GymHud>();
            hub.BeginHud();
            Engine.RunFrames(5);
            Assert.False(hub.GetComponentInChildren<SalePackTile>(true).gameObject.activeSelf);
        }
    }
}
