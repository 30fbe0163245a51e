using System;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Mmaf.Tests
{
    /// <summary>The daily minigame, the swing bar, tap-to-fill and the game's timer.</summary>
    public class MinigameTests : TestWorld
    {
        public MinigameTests()
        {
            if (Data.Instance.Training == null)
            {
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            var user = new UserProfile();
            user.AddFighter(new FighterProfile());
            MonoSingleton<GameState>.Instance.SetUser(user);
            DailyLeaderboardHud.Session = null;
            MonoSingleton<Game>.Instance.ComputeDeviceScale();
            MonoSingleton<CameraMan>.Instance.Initialise();
        }

        public override void Dispose()
        {
            DailyLeaderboardHud.Session = null;
            base.Dispose();
        }

        private static MinigameSession Session(string id)
        {
            return Data.Instance.Training.GetMinigame(id);
        }

        /// <summary>
        /// Starts the session's minigame as the game does: in the environment the game loads, the
        /// manager loads the session's set and spawns the game, played on its hud.
        /// </summary>
        private static T Spawn<T>(MinigameSession session, out MinigameHud hud) where T : Minigame
        {
            Object.Instantiate(Resources.Load<GameObject>("BreakoutEnvironment"));
            MonoSingleton<SceneController>.Instance.Initialise();
            Engine.Step();
            hud = Object.Instantiate(Resources.Load<GameObject>("MinigameHud")).GetComponent<MinigameHud>();
            hud.BeginHud();

            var manager = CanvasSingleton<MinigameManager>.Instance;
            manager.Initialise(session);
            bool loaded = false;
            manager.LoadMinigame(hud, () => loaded = true);
            Assert.True(RunUntil(() => loaded, 10));
            var game = (T)manager.SpawnGame();
            game.Initialise(hud, session);
            return game;
        }

        private static bool Started(Minigame game, MinigameHud hud)
        {
            return RunUntil(() => game.Pressable && hud.GameTimer.IsEnabled, 90);
        }

        [Fact]
        public void DailyMinigameIsChosenByTheDay()
        {
            var manager = CanvasSingleton<MinigameManager>.Instance;
            MinigameSession odd = manager.SetupDailyMinigame(3);
            Assert.Equal("mg44", odd.Id);
            Assert.Equal(MinigameType.TapToFill, odd.Type);
            Assert.Same(odd, DailyLeaderboardHud.Session);

            // A new day clears the day's best score; the same day keeps it.
            GameState.User.SetDailyMinigamePoints(120);
            MinigameSession even = manager.SetupDailyMinigame(4);
            Assert.Equal(MinigameType.SwingBar, even.Type);
            Assert.Same(even, DailyLeaderboardHud.Session);
            Assert.Equal(0, GameState.User.DailyMinigameScore);
            GameState.User.SetDailyMinigamePoints(80);
            manager.SetupDailyMinigame(4);
            Assert.Equal(80, GameState.User.DailyMinigameScore);
        }

        /// <summary>The slider's vertical edges and the target's, as the bar compares them.</summary>
        private static (float min, float max, float targetMin, float targetMax) Bar(SwingBar bar)
        {
            var slider = (RectTransform)bar.transform.Find("Bar/Slider");
            var target = (RectTransform)bar.transform.Find("Bar/Target");
            float half = slider.sizeDelta.y * 0.5f, targetHalf = target.sizeDelta.y * 0.5f;
            return (slider.anchoredPosition.y - half, slider.anchoredPosition.y + half, target.anchoredPosition.y - targetHalf, target.anchoredPosition.y + targetHalf);
        }

        /// <summary>Presses once the slider is well in the target (or clear of it), then waits for the next pattern.</summary>
        private static void Press(SwingBar bar, bool hit)
        {
            Assert.True(RunUntil(() =>
            {
                var b = Bar(bar);
                float centre = (b.min + b.max) / 2f, targetCentre = (b.targetMin + b.targetMax) / 2f;
                return hit ? Math.Abs(centre - targetCentre) < (b.targetMax - b.targetMin) / 2f - 20f : (b.min > b.targetMax + 20f || b.max < b.targetMin - 20f);
            }, 120));
            TapAt(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Assert.False(bar.Pressable);
            Assert.True(RunUntil(() => bar.Pressable, 60));
        }

        /// <summary>The slider's swing rate: its positions over three frames on a sine of that rate.</summary>
        private static double SwingRate(SwingBar bar)
        {
            var slider = (RectTransform)bar.transform.Find("Bar/Slider");
            while (true)
            {
                float y0 = slider.anchoredPosition.y;
                Engine.Step();
                float y1 = slider.anchoredPosition.y;
                Engine.Step();
                float y2 = slider.anchoredPosition.y;
                if (Math.Abs(y1) > 40f)
                    return Math.Acos((y0 + y2) / (2d * y1)) / Engine.DefaultFrameSeconds;
            }
        }

        /// <summary>The text last shown as feedback.</summary>
        private static string Feedback(Minigame game)
        {
            return game.transform.Find("TextEffects/FxMessage/Img").GetComponent<UnityEngine.UI.Image>().sprite.name;
        }

        [Fact]
        public void SwingBarHitsScoreAndSpeedUpEveryNPatternsAMissDropsThem()
        {
            // 10 a hit by the multiplier; every 2 hits in a row the multiplier and the swing rate (3) rise by 1.
            var bar = Spawn<SwingBar>(Session("mg33"), out MinigameHud hud);
            Assert.True(Started(bar, hud));
            Assert.Equal(3d, SwingRate(bar), 0.05d);

            Press(bar, true);
            Assert.Equal((10, 1), (bar.Score, bar.Multiplier));
            Assert.Equal("txt_great", Feedback(bar));
            Press(bar, true);
            Assert.Equal((20, 2), (bar.Score, bar.Multiplier));
            Assert.Equal(4d, SwingRate(bar), 0.05d);
            Press(bar, true);
            Assert.Equal((40, 2), (bar.Score, bar.Multiplier));

            // A miss scores nothing, drops the multiplier to its least and the rate to its first, and restarts the count.
            Press(bar, false);
            Assert.Equal((40, 1), (bar.Score, bar.Multiplier));
            Assert.Equal("txt_miss", Feedback(bar));
            Assert.Equal(3d, SwingRate(bar), 0.05d);
            Press(bar, true);
            Assert.Equal((50, 1), (bar.Score, bar.Multiplier));
        }

        [Fact]
        public void GameTimerEndsTheMinigameWithItsScore()
        {
            var bar = Spawn<SwingBar>(Session("mg33"), out MinigameHud hud);
            Engine.RunFrames(15);
            Assert.Equal(30f, hud.GameTimer.GetTimeLeft());
            Assert.True(Started(bar, hud));
            Press(bar, true);

            // The 30 s run out: input stops, the bar goes, the score is the attempt's.
            Assert.True(Engine.RunUntil(() => !hud.GameTimer.IsEnabled, 30 * 31));
            Assert.False(bar.Pressable);
            Assert.False(bar.transform.Find("Bar").gameObject.activeSelf);
            Assert.Equal(10, Singleton<TrainingInfo>.Instance.Score);
            TapAt(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Engine.RunFrames(40);
            Assert.Equal(10, bar.Score);
        }

        private static Transform CurrentZone(TapToFill game)
        {
            return game.transform.Find("Targets").Cast<Transform>().Single(z => z.Find("Button").gameObject.activeSelf);
        }

        /// <summary>A tap on the zone at that offset (in the game's units) from its middle, as the canvas lays it on the screen, or beside every zone.</summary>
        private static void Tap(TapToFill game, Transform zone, float offset = 0f)
        {
            var canvas = game.GetComponentInParent<Canvas>();
            Vector3 place = zone == null ? new Vector3(0f, 300f, 0f) : canvas.transform.InverseTransformPoint(zone.Find("Button").position);
            TapAt(new Vector2(Screen.width / 2f + place.x * canvas.scaleFactor + offset * (float)Game.Instance.Scale, Screen.height / 2f + place.y * canvas.scaleFactor));
        }

        /// <summary>Waits for the next zone (after the emote or the fail pause) to be tapped.</summary>
        private static Transform NextZone(TapToFill game, Transform zone)
        {
            Assert.True(RunUntil(() => game.Pressable && CurrentZone(game) != zone, 60));
            return CurrentZone(game);
        }

        [Fact]
        public void TapToFillScoresFilledZonesAndRaisesTheirGoalATimeoutOrMissDropsTheMultiplier()
        {
            var game = Spawn<TapToFill>(Session("mg44"), out MinigameHud hud);
            Assert.True(Started(game, hud));

            // The first zone takes 3 taps (10 each by the multiplier), then the multiplier rises.
            Transform zone = CurrentZone(game);
            Tap(game, zone);
            Tap(game, zone);
            Assert.Equal((20, 1), (game.Score, game.Multiplier));
            Tap(game, zone);
            Assert.Equal((30, 2), (game.Score, game.Multiplier));
            Assert.Equal(1f, zone.Find("Button/Fill/ImgBg").localScale.x, 3);

            // The next zone takes one more.
            zone = NextZone(game, zone);
            for (int i = 0; i < 3; i++)
                Tap(game, zone);
            Assert.Equal((90, 2), (game.Score, game.Multiplier));
            Tap(game, zone);
            Assert.Equal((110, 3), (game.Score, game.Multiplier));

            // A press beside the zones drops the multiplier and the goal back.
            zone = NextZone(game, zone);
            Tap(game, null);
            Assert.Equal((110, 1), (game.Score, game.Multiplier));
            zone = NextZone(game, zone);
            for (int i = 0; i < 3; i++)
                Tap(game, zone);
            Assert.Equal((140, 2), (game.Score, game.Multiplier));

            // So does a zone left unfilled for its 3 s.
            zone = NextZone(game, zone);
            Tap(game, zone);
            Assert.True(Engine.RunUntil(() => game.Multiplier == 1, 3 * 30 + 5));
            Assert.Equal(160, game.Score);
        }

        [Fact]
        public void TapToFillScoresTheDailyMinigameByTheTapsDistance()
        {
            MinigameSession daily = CanvasSingleton<MinigameManager>.Instance.SetupDailyMinigame(3);
            var game = Spawn<TapToFill>(daily, out MinigameHud hud);
            Assert.True(Started(game, hud));

            // A tap on the zone's middle keeps the 10 a tap, 30 points off it 70%, 90 off 10% (a point
            // may go to rounding down); the multiplier is in once.
            Transform zone = CurrentZone(game);
            var scored = new[] { 0f, 30f, 90f }.Select(offset =>
            {
                int before = game.Score;
                Tap(game, zone, offset);
                return game.Score - before;
            }).ToList();
            Assert.InRange(scored[0], 9, 10);
            Assert.InRange(scored[1], 6, 7);
            Assert.InRange(scored[2], 0, 1);
            Assert.Equal(2, game.Multiplier);
            zone = NextZone(game, zone);
            int score = game.Score;
            Tap(game, zone);
            Assert.InRange(game.Score - score, 19, 20);
        }

        [Fact]
        public void TapToFillHandlesAZonesTimeoutOnceAndIgnoresTapsOnAFullZone()
        {
            var game = Spawn<TapToFill>(Session("mg44"), out MinigameHud hud);
            Assert.True(Started(game, hud));
            Transform zone = CurrentZone(game);
            var timeout = typeof(TargetZone).GetField("TimerComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(2, ((Delegate)timeout.GetValue(zone.GetComponent<TargetZone>())).GetInvocationList().Length);
            for (int i = 0; i < 4; i++)
                Tap(game, zone);
            Assert.Equal((30, 2), (game.Score, game.Multiplier));
        }

        [Fact]
        public void LoadingASetWithoutPartnersFinishesAndClearingDestroysTheModelsOfEveryLoad()
        {
            // The swing bar's set without its punchbag: loading still finishes.
            var env = Object.Instantiate(Resources.Load<GameObject>("BreakoutEnvironment"));
            Object.Destroy(env.transform.Find("Minigames/Boxing/SwingBar/Punchbag").gameObject);
            MonoSingleton<SceneController>.Instance.Initialise();
            Engine.Step();
            var manager = CanvasSingleton<MinigameManager>.Instance;
            manager.Initialise(Session("mg33"));
            bool loaded = false;
            manager.LoadMinigame(manager, () => loaded = true);
            Assert.True(RunUntil(() => loaded, 10));

            // Tap-to-fill's set loaded twice (its bag model kept for the second), then cleared: the bag goes.
            manager.Initialise(Session("mg44"));
            for (int i = 0; i < 2; i++)
            {
                loaded = false;
                manager.LoadMinigame(manager, () => loaded = true);
                Assert.True(RunUntil(() => loaded, 10));
            }
            Transform bag = env.transform.Find("Minigames/Boxing/TapToFill/BAS");
            Assert.Equal(1, bag.childCount);
            manager.ClearObjects();
            Engine.Step();
            Assert.Equal(0, bag.childCount);
        }

        [Fact]
        public void SwingBarHitsWhereTheScaledSliderMeetsTheTarget()
        {
            // The slider drawn thrice its height (120) over a target of at most 60, swung slowly.
            var session = new MinigameSession();
            session.Deserialise(@"{ ""type"": ""SwingBar"", ""discipline"": ""Boxing"", ""delay"": 1, ""time"": 60, ""score"": 10, ""multiplier"": 1, ""max-multiplier"": 4,
                ""params"": { ""1"": 2, ""2"": 60, ""3"": 1, ""4"": 2, ""5"": -60, ""6"": 60, ""7"": 60, ""8"": 60, ""10"": 1, ""11"": 0, ""12"": 1, ""13"": 3 } }".ParseJson());
            var bar = Spawn<SwingBar>(session, out MinigameHud hud);
            Assert.True(Started(bar, hud));

            // A whole swing keeps the drawn slider inside the bar (200 either side of its middle).
            var slider = (RectTransform)bar.transform.Find("Bar/Slider");
            float reach = 0f;
            for (int i = 0; i < 200; i++, Engine.Step())
                reach = Math.Max(reach, Math.Abs(slider.anchoredPosition.y) + slider.sizeDelta.y * slider.localScale.y / 2f);
            Assert.InRange(reach, 100f, 200f);

            // Centred on the target the slider covers it: a hit.
            Assert.True(RunUntil(() =>
            {
                var b = Bar(bar);
                return Math.Abs((b.min + b.max - b.targetMin - b.targetMax) / 2f) < 6f;
            }, 300));
            TapAt(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Assert.Equal((10, "txt_great"), (bar.Score, Feedback(bar)));
            Assert.True(RunUntil(() => bar.Pressable, 60));

            // Only the drawn slider's edge in the target (its middle 40 past the target's edge): a hit too.
            Assert.True(RunUntil(() =>
            {
                var b = Bar(bar);
                float centre = (b.min + b.max) / 2f;
                return Math.Abs(centre - b.targetMax - 40f) < 4f || Math.Abs(b.targetMin - centre - 40f) < 4f;
            }, 300));
            TapAt(new Vector2(Screen.width / 2f, Screen.height / 2f));
            Assert.Equal((20, "txt_great"), (bar.Score, Feedback(bar)));
        }
    }
}
