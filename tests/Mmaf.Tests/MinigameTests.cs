using System;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>The daily minigame, the swing bar, tap-to-fill and the game's timer.</summary>
    public class MinigameTests : TestWorld
    {
        public MinigameTests()
        {
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            if (Data.Instance.Training == null)
            {
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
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
        /// Spawns the session's minigame as the game does, on its hud: the environment (standing
        /// in for its scene) holds the player of the discipline's minigame set.
        /// </summary>
        private static T Spawn<T>(MinigameSession session, out MinigameHud hud) where T : Minigame
        {
            Transform parent = new GameObject("GymEnvironment").AddComponent<EnvironmentController>().transform;
            foreach (string name in new[] { "Minigames", session.Discipline.Type.ToString(), session.Type.ToString(), "Player", "Man" })
            {
                var child = new GameObject(name).transform;
                child.SetParent(parent, false);
                parent = child;
            }
            parent.gameObject.AddComponent<MinigameFighterController>();
            MonoSingleton<SceneController>.Instance.Initialise();

            var manager = CanvasSingleton<MinigameManager>.Instance;
            manager.Initialise(session);
            var game = (T)manager.SpawnGame();
            hud = new GameObject("MinigameHud", typeof(RectTransform)).AddComponent<MinigameHud>();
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

        /// <summary>Presses once the slider is in the target (or clear of it), then waits for the next pattern.</summary>
        private static void Press(SwingBar bar, bool hit)
        {
            Assert.True(RunUntil(() =>
            {
                var b = Bar(bar);
                bool inside = (b.min <= b.targetMax && b.min > b.targetMin) || (b.max <= b.targetMax && b.max > b.targetMin);
                return hit ? inside : (b.min > b.targetMax || b.max < b.targetMin);
            }, 120));
            bar.OnBtnInput(null);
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
            bar.OnBtnInput(null);
            Engine.RunFrames(40);
            Assert.Equal(10, bar.Score);
        }

        private static Transform CurrentZone(TapToFill game)
        {
            return game.transform.Find("Targets").Cast<Transform>().Single(z => z.Find("Button").gameObject.activeSelf);
        }

        /// <summary>A press on the zone at that offset from its centre, or beside every zone, as the event system passes it.</summary>
        private static void Tap(TapToFill game, Transform zone, float offset = 0f)
        {
            var data = new PointerEventData(null) { pointerPress = game.gameObject };
            if (zone != null)
            {
                data.pointerPress = zone.Find("Button").gameObject;
                data.position = (zone.GetComponent<TargetZone>().Centre + new Vector2(offset, 0f)) * (float)Game.Instance.Scale;
            }
            game.GetComponent<MultiTapButton>().OnPointerDown(data);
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

            // 30 points off the centre of 100 keep 70% of the 10 a tap; the multiplier is in once.
            Transform zone = CurrentZone(game);
            for (int i = 0; i < 3; i++)
                Tap(game, zone, 30f);
            Assert.Equal((21, 2), (game.Score, game.Multiplier));
            zone = NextZone(game, zone);
            Tap(game, zone);
            Assert.Equal(41, game.Score);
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
    }
}
