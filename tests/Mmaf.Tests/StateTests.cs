/*
 * Exercises the game's saved state, meaning the user, fighters, currencies, first-time flags,
 * achievements, history, rewards and timers, through the frame loop and the "user-cache"
 * PlayerPrefs entry. StateWorld's constructor loads the data tables before any test body runs.
 * Tests then build a user with NewUser, reload it with Restart (quit, reset, start), or load a
 * hand-made document with StartFrom. Most assertions read the cache straight after a change,
 * showing that each change is written out without an explicit save call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>Loads the game's data tables through the frame loop, as the start screen does.</summary>
    public abstract class StateWorld : TestWorld
    {
        /// <summary>
        /// The TestWorld constructor runs first and clears the engine and PlayerPrefs, so the
        /// tables load into a clean world; the test fails here if loading does not finish within
        /// RunUntil's bounds.
        /// </summary>
        protected StateWorld()
        {
            // Captured by the lambda and set only when Load reaches its end, which RunUntil polls
            // once per frame.
            bool loaded = false;
            MonoSingleton<GameState>.Instance.StartCoroutine(Load(() => loaded = true));
            Assert.True(RunUntil(() => loaded));
        }

        private static IEnumerator Load(Action done)
        {
            // Yielding the Coroutine that StartCoroutine returns makes Load wait until Data's
            // initialisation has finished before it signals done.
            yield return MonoSingleton<GameState>.Instance.StartCoroutine(Singleton<Data>.Instance.Initialise(new DataHolder()));
            done();
        }

        /// <summary>Starts the game state as on launch: the cached user, or a new one.</summary>
        protected static UserProfile Start()
        {
            MonoSingleton<GameState>.Instance.Initialise();
            return GameState.User;
        }

        /// <summary>A new user (id u1) with one fighter of its own, made the game's user.</summary>
        protected static UserProfile NewUser()
        {
            // Clears any earlier cache so Start builds a new user rather than loading one written
            // by another test.
            PlayerPrefs.DeleteAll();
            var user = Start();
            user.Initialise("u1", "Kim");
            user.AddFighter(new FighterProfile());
            return user;
        }

        /// <summary>Quits (the cache is written out) and starts again.</summary>
        protected static UserProfile Restart()
        {
            // Quit comes before Reset so the cache is written while the current state objects
            // still exist; Start then rebuilds them from the cache.
            Engine.Quit();
            Engine.Reset();
            return Start();
        }

        /// <summary>Starts again from a user document in the cache.</summary>
        protected static UserProfile StartFrom(string document)
        {
            // Written before Start so that Start's Initialise reads this document in place of any
            // saved one.
            PlayerPrefs.SetString("user-cache", document);
            return Start();
        }

        /// <summary>The user document that the cache holds, without the time it was written.</summary>
        protected static string Cached()
        {
            // Two Cached() strings taken at different times compare equal only because the
            // write-time field is removed.
            var document = PlayerPrefs.GetString("user-cache").ParseJson();
            document["user"].Object.Remove("lp");
            return document.ToString();
        }
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor reloads the data tables every
    /// time.
    /// </summary>
    public class StateUserTests : StateWorld
    {
        [Fact]
        public void NewUserWithAFighterIsCachedAndLoadedBackEqual()
        {
            var user = NewUser();
            user.Soft.Add(120);
            GameState.Fighter.Energy.Add(3);
            // Taken before the restart so the document can be compared after the load and a fresh
            // save.
            string saved = Cached();

            var loaded = Restart();

            // A different object shows the user was rebuilt from the cache, not kept in memory.
            Assert.NotSame(user, loaded);
            Assert.Equal("Kim", loaded.Name);
            Assert.Equal(120, loaded.Soft.Current);
            Assert.Equal(user.ActiveFighter.Id, GameState.Fighter.Id);
            Assert.Equal(3, GameState.Fighter.Energy.Current);
            Assert.Same(loaded, GameState.Fighter.User);
            // Saving the loaded state again must reproduce the first document exactly, so loading
            // drops no field.
            GameState.SaveToCache(true);
            Assert.Equal(saved, Cached());
        }

        [Fact]
        public void CoinsAndMatchHistorySaveOnTheirOwnAndNamelessTournamentsAreDroppedOnLoad()
        {
            var user = NewUser();
            user.Soft.Add(50);
            // Adding coins alone is enough for the cache to hold the new count under "c".
            Assert.Equal(50, PlayerPrefs.GetString("user-cache").ParseJson()["user"]["soft"]["c"].Int);
            var match = new Match(MatchType.PvP, GameLocation.None, GameState.Fighter, GameState.Fighter);
            user.History.AddMatch(match, "m1");
            var document = PlayerPrefs.GetString("user-cache").ParseJson();
            Assert.Equal("m1", document["user"]["hi"].To<MatchHistoryStateCollection>().Matches[0].MatchId);

            // One tournament has an id and one does not; only "t1" is expected to survive the
            // load.
            document["user"].Object["tmt"] = "[{\"id\":\"t1\"},{\"s\":2}]".ParseJson();
            // Reset without Quit, so the injected document is loaded rather than overwritten by a
            // save on quit.
            Engine.Reset();
            var loaded = StartFrom(document.ToString());
            Assert.Equal(50, loaded.Soft.Current);
            Assert.Equal("t1", Assert.Single(loaded.Tournaments.States).UniqueId);
        }

        [Fact]
        public void OldSaveWithAnEarlierVersionIsUpgradedOnLoad()
        {
            // A version 1 first-time block. The assertions below record what each old field is
            // expected to become after loading, including a 500 reward and version 3 once
            // serialised.
            var user = StartFrom("{\"user\":{\"id\":\"u2\",\"username\":\"Old\",\"fighter\":[],\"first\":" +
                "{\"v#\":1,\"se\":4,\"shop\":true,\"share\":true,\"review\":true,\"mem\":false,\"b-sp\":[\"sp1\"]}},\"fighters\":[]}");

            Assert.True(user.FirstTime.Has(FirstTime.ShareReward));
            Assert.True(user.FirstTime.Has(FirstTime.ReviewAsked));
            Assert.True(user.FirstTime.Has(FirstTime.ReviewEnjoyed));
            Assert.True(user.FirstTime.Has(FirstTime.IapBought));
            Assert.False(user.FirstTime.Has(FirstTime.MemphisShown));
            Assert.Equal(0, user.FirstTime.SessionsSinceReview);
            Assert.True(user.FirstTime.GetScreenState(typeof(ShopHud).Name));
            Assert.Equal(500, user.Inventory.GetRewards().Single().GetInt());
            Assert.Equal(3, user.FirstTime.Serialise()["v#"].Int);
        }

        [Fact]
        public void FightersAreAddedSwitchedAndRemovedWithinTheOwnedSlots()
        {
            var user = NewUser();
            var first = GameState.Fighter;
            var second = new FighterProfile();

            // With only the starting slot owned, a second fighter is refused and the list stays at
            // one.
            user.AddFighter(second);
            Assert.Single(user.Fighters);

            user.UnlockSlot();
            // Once a slot is unlocked the fighter is accepted, made active and given index 1.
            user.AddFighter(second);
            Assert.Same(second, GameState.Fighter);
            Assert.Equal(new[] { 0, 1 }, user.Fighters.Select(f => f.State.Index));

            user.SetActiveFighter(first.Id);
            Assert.Same(first, GameState.Fighter);

            // Removing the active fighter leaves none active, and the cached fighter list keeps
            // only the other id.
            user.RemoveFighter(first.Id);
            Assert.Null(GameState.Fighter);
            Assert.Equal(second.Id, PlayerPrefs.GetString("user-cache").ParseJson()["user"]["fighter"].ToListString().Single());

            // With no id given, the only remaining fighter becomes active.
            user.SetActiveFighter();
            Assert.Same(second, GameState.Fighter);
            user.UnlockSlot();
            user.UnlockSlot();
            Assert.Equal(Singleton<Data>.Instance.Fighter.MaxSlots, user.OwnedSlots);
        }

        [Fact]
        public void DayAdvancesOnlyAfterTheTutorialAndResetsTheDailyCounts()
        {
            var user = NewUser();
            // Before the tutorial is complete the day is not set and stays at -1.
            user.SetDay(100, 60);
            Assert.Equal(-1, user.CurrentDay);

            user.Tutorial.SetPersistence(user, TutorialStage.Complete);
            user.SetDay(100, 60);
            user.SetDailyMinigameDay(100);
            user.SetDailyMinigamePoints(40);
            user.IncreaseVideosWatched();
            user.FirstTime.Finish(FirstTime.LeaguesSeen);
            // An earlier day does not move the day back or reset the daily score.
            user.SetDay(99, 60);
            Assert.Equal(100, user.CurrentDay);
            Assert.Equal(40, user.DailyMinigameScore);

            // A later day resets the minigame score and the LeaguesSeen flag, and the day is saved
            // as a string.
            user.SetDay(101, 60);
            Assert.Equal(101, user.CurrentDay);
            Assert.Equal(0, user.DailyMinigameScore);
            Assert.False(user.FirstTime.Has(FirstTime.LeaguesSeen));
            Assert.Equal("101", PlayerPrefs.GetString("user-cache").ParseJson()["user"]["day"].String);
        }

        [Fact]
        public void SpendingLogsTheLastFiftyTransactions()
        {
            var user = NewUser();
            // The forced day is the last field of each log entry.
            user.ForceDay(7);
            user.Soft.Add(2000);
            // The user has no hard currency, so spending 1 fails.
            Assert.False(user.Hard.Spend(1));
            // Spends 1 to 55, 1540 in total, leaving 460. The log keeps only the last 50 (6 to
            // 55), each entry being fighter index, currency, amount and day.
            for (int i = 1; i <= 55; i++)
            {
                Assert.True(user.Soft.Spend(i));
            }

            var log = PlayerPrefs.GetString("user-cache").ParseJson()["user"]["money"];
            Assert.Equal(50, log.Count);
            Assert.Equal("0:Soft:6:7", log[0].String);
            Assert.Equal("0:Soft:55:7", log[49].String);
            Assert.Equal(2000 - (55 * 56 / 2), user.Soft.Current);

            // With no active fighter the spend is logged under index -1.
            user.RemoveFighter(GameState.Fighter.Id);
            Assert.True(user.Soft.Spend(1));
            // The new entry goes to the end at index 49, with the oldest dropped.
            Assert.Equal("-1:Soft:1:7", PlayerPrefs.GetString("user-cache").ParseJson()["user"]["money"][49].String);
        }

        [Fact]
        public void FirstTimeFlagsAreSetOnceAndKept()
        {
            var user = NewUser();
            // No review was asked: sessions since it count as very many.
            Assert.InRange(user.FirstTime.SessionsSinceReview, 1000, int.MaxValue);
            // The first query reports the screen as unseen and marks it, so the second returns
            // true.
            Assert.False(user.FirstTime.GetScreenState("ShopHud"));
            Assert.True(user.FirstTime.GetScreenState("ShopHud"));
            // The unequip warning is given once for a layer, then not again.
            Assert.True(user.FirstTime.WarnAboutUnequipping(EquipmentLayer.Hat));
            Assert.False(user.FirstTime.WarnAboutUnequipping(EquipmentLayer.Hat));
            user.FirstTime.Finish(FirstTime.FreeEnergy);
            user.FirstTime.BoughtSalePack("sp1");

            var loaded = Restart();
            Assert.True(loaded.FirstTime.Has(FirstTime.FreeEnergy));
            Assert.False(loaded.FirstTime.Has(FirstTime.IapBought));
            Assert.True(loaded.FirstTime.GetScreenState("ShopHud"));
            Assert.True(loaded.FirstTime.HasBoughtSalePack("sp1"));
            // The bought sale pack leaves "rw-pack" as the one pending reward after the restart.
            Assert.Equal("rw-pack", loaded.Inventory.GetRewards().Single().Id);
        }

        [Fact]
        public void AFighterMadeFromTheGamesDataSavesItsOwnParts()
        {
            var user = NewUser();
            user.UnlockSlot();
            // A fighter built from the "fig933" data entry; the extra slot unlocked above lets it
            // be added and made active.
            var fighter = new FighterProfile(Singleton<Data>.Instance.Fighter.GetInfo("fig933"));
            user.AddFighter(fighter);
            Assert.Same(fighter, GameState.Fighter);

            // A nickname reward goes to the active fighter, saved under its id at index 1 of the
            // cached fighters.
            new Reward(RewardType.Nickname, "nn-iron").Award();

            var saved = PlayerPrefs.GetString("user-cache").ParseJson()["fighters"][1][fighter.Id]["nickname"];
            Assert.Equal(new[] { "nn-iron" }, saved["o"].ToListString());
        }
    }

    public class StateProgressTests : StateWorld
    {
        /// <summary>
        /// A training session holding only an id, enough for achievement matching.
        /// </summary>
        private static TrainingSession Session(string id)
        {
            return ("{\"id\":\"" + id + "\"}").ParseJson().To<TrainingSession>();
        }

        [Fact]
        public void AchievementsProgressCompleteAndOpenTheLinkedOnes()
        {
            var user = NewUser();
            var data = Singleton<Data>.Instance.Achievements;
            user.Achievements.Initialise();
            // After initialising, only "ach1" is active.
            Assert.Equal(new[] { "ach1" }, user.Achievements.GetActive().Select(a => a.Id));

            data.UpdateActive(Session("ts1"));
            data.UpdateActive(Session("ts1"));
            Assert.Equal(2, user.Achievements.GetAchievement("ach1").Progress);
            // The third "ts1" session completes ach1, which opens "ach2".
            data.UpdateActive(Session("ts1"));
            Assert.True(user.Achievements.CheckComplete("ach1"));
            Assert.Equal(new[] { "ach1", "ach2" }, user.Achievements.GetActive().Select(a => a.Id));

            // "ts1" does not count toward ach2; only "ts2" completes it.
            data.UpdateActive(Session("ts1"));
            Assert.False(user.Achievements.CheckComplete("ach2"));
            data.UpdateActive(Session("ts2"));
            Assert.True(user.Achievements.CheckComplete("ach2"));

            var saved = user.Achievements.Serialise();
            // The completed list holds "1" and "2", which the JSON round trip below must read
            // back.
            Assert.Equal(new[] { "1", "2" }, saved["c"].ToListString());
            var loaded = saved.ToString().ParseJson().To<AchievementStateCollection>();
            Assert.True(loaded.CheckComplete("ach2"));
        }

        [Fact]
        public void AchievementsSavedUnderStoreIdsAreRenamed()
        {
            // The old "challenge" key with a prefixed id is expected to load as "ach1" with its
            // progress.
            var user = StartFrom("{\"user\":{\"id\":\"u3\",\"challenge\":{\"states\":[{\"id\":\"achievement.ach1\",\"progress\":2}]}},\"fighters\":[]}");
            Assert.Equal(2, user.Achievements.GetAchievement("ach1").Progress);
        }

        [Fact]
        public void MatchHistoryKeepsTheLastTenMatches()
        {
            var user = NewUser();
            var rival = new UserProfile();
            rival.Initialise("u9", "Rival");
            var opponent = new FighterProfile();
            opponent.Initialise(rival);
            // Eleven matches; even ones are won by the player and odd ones have no winner set,
            // which the history records as an opponent win.
            for (int i = 1; i <= 11; i++)
            {
                var match = new Match(MatchType.PvP, GameLocation.None, GameState.Fighter, opponent);
                match.Result.Winner = i % 2 == 0 ? match.Player : null;
                match.Result.WinMethod = WinType.KO;
                user.History.AddMatch(match, "m" + i);
            }

            var history = user.History.Serialise().ToString().ParseJson().To<MatchHistoryStateCollection>().Matches;
            // Only ten are kept: m2 to m11, so m2 (won) comes first and m3 (lost) second.
            Assert.Equal(10, history.Count);
            Assert.Equal("m2", history[0].MatchId);
            Assert.True(history[0].Player.Won);
            Assert.False(history[1].Player.Won);
            Assert.True(history[1].Opponent.Won);
            Assert.Equal("Rival", history[9].Opponent.Username);
            Assert.Equal(WinType.KO, history[9].WinType);
        }

        [Fact]
        public void RewardsOfEveryTypeAreGivenToTheUserAndFighter()
        {
            var user = NewUser();
            var fighter = GameState.Fighter;
            // Energy is filled first, so the Energy reward below shows it can rise above the
            // maximum.
            fighter.Energy.Add(Singleton<Data>.Instance.Fighter.MaxEnergy);
            new Reward(RewardType.Hard, 5).Award();
            new Reward(RewardType.Energy, 2).Award();
            new Reward(RewardType.MaxEnergy, 3).Award();
            new Reward(RewardType.MaxHealth, 4).Award();
            new Reward(RewardType.Nickname, "nn-iron").Award();
            new Reward(RewardType.Equipment, "eq-gloves-red").Award();
            new Reward(RewardType.DisciplineRank, "Judo").Award();
            new Reward(RewardType.DisciplineRank, "Judo").Award();
            // The expected 500 soft coins and the "sk-jab" skill can only come from this bundle.
            Singleton<Data>.Instance.Rewards.GetReward("rw-bundle").Award();

            Restart();
            // Reread after Restart, because the state objects were rebuilt.
            fighter = GameState.Fighter;
            Assert.Equal(5, GameState.User.Hard.Current);
            Assert.Equal(500, GameState.User.Soft.Current);
            Assert.Equal(Singleton<Data>.Instance.Fighter.MaxEnergy + 2, fighter.Energy.Current);
            Assert.Equal(Singleton<Data>.Instance.Fighter.MaxEnergy + 3, fighter.State.MaxEnergy);
            Assert.Equal(4, fighter.State.GetMax(RewardType.MaxHealth));
            // Zero stamina shows that MaxHealth raised only its own maximum.
            Assert.Equal(0, fighter.State.GetMax(RewardType.MaxStamina));
            Assert.Equal(new[] { "sk-jab" }, fighter.Skills.States);
            Assert.Equal(new[] { "nn-iron" }, fighter.Nickname.Owned);
            Assert.Equal(new[] { "eq-gloves-red" }, fighter.Equipment.Owned);
            // Two Judo rank rewards are expected to give the orange belt.
            Assert.Equal(DisciplineBelt.Orange, fighter.Training.GetDisciplineState(Discipline.Judo).Belt);
        }
    }

    public class StateTimerTests : StateWorld
    {
        [Fact]
        public void EnergyCooldownExpiresInTheFrameLoopAndRefills()
        {
            NewUser();
            var fighter = GameState.Fighter;
            fighter.Energy.Add(2);
            string id = fighter.Id;
            var document = PlayerPrefs.GetString("user-cache").ParseJson();
            var state = document["fighters"][0][id]["state"].Object;
            // Expires half a second of real time from now.
            var expire = Game.Time.AddMilliseconds(500);
            // The energy cooldown is written into the fighter state of the cached document, then
            // loaded through StartFrom.
            state["ecd"] = new Cooldown("Energy", expire, CooldownType.Energy).Serialise();

            Engine.Reset();
            StartFrom(document.ToString());
            // Loading the state registers the cooldown with the timer manager.
            Assert.NotNull(MonoSingleton<TimerManager>.Instance.FindById("Energy"));
            Engine.Step();
            // The cooldown runs on the real clock, as the game reads it: no refill before its time.
            Assert.True(GameState.Fighter.Energy.Current == 2 || Game.Time >= expire);

            // The refill must arrive once the timer expires during the frame loop.
            Assert.True(RunUntil(() => GameState.Fighter.Energy.Current == 3));
            var next = MonoSingleton<TimerManager>.Instance.FindById("Energy");
            // After the refill a new cooldown is set more than ten minutes ahead, and the refilled
            // energy is cached.
            Assert.True(next.Cooldown.Expire > Game.Time.AddMinutes(10));
            Assert.Equal(3, PlayerPrefs.GetString("user-cache").ParseJson()["fighters"][0][id]["energy"]["c"].Int);
        }
    }
}
