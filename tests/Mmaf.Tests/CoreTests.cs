/*
 * Checks the game's core helpers through xUnit facts, each class inheriting TestWorld for its
 * Engine stepping, RunUntil, LoadTexts and shared singletons. The facts cover JSON parsing and
 * writing, message and save round trips, prefs that outlive a restart, localisation, weighted
 * random draws, and tweens, shakes and UI particles driven by simulated frames. Most round trips
 * write a value to JSON text and parse it back, so both the writer and the reader are exercised
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    public class CoreJsonTests : TestWorld
    {
        [Fact]
        public void JsonTextIsParsedAndWrittenBackUnchanged()
        {
            // Covers string escapes, a negative float, an int, a bool, null, a mixed array and an
            // empty object, so one string reaches every JSON kind.
            const string text = "{\"s\":\"a \\\"q\\\" \\u00e9\\n\",\"n\":-1.5,\"i\":42,\"b\":true,\"z\":null,\"l\":[1,\"2\",{\"k\":false}],\"o\":{}}";
            var json = text.ParseJson();

            Assert.Equal(text.Replace("\\u00e9", "\u00e9"), json.ToString());
            Assert.Equal(json.ToString(), json.ToString().ParseJson().ToString());
            Assert.Equal(JObjectKind.Object, json.Kind);
            Assert.Equal(7, json.Count);
            Assert.Equal("a \"q\" \u00e9\n", json["s"].String);
            Assert.Equal(-1.5, json["n"].Double);
            Assert.Equal(JObjectKind.Null, json["z"].Kind);
            Assert.Null(json["missing"]);
            Assert.Equal("2", json["l"][1].String);
            Assert.Equal(2, json["l"][1].Int);
            Assert.False(json["l"][2]["k"].Boolean);
            // An integer index reads members by position, so 1 + 1 = 2 selects the third member
            // "i" and gives 42.
            Assert.Equal(42, json[1 + 1].Int);
            // String on an array gives its JSON text rather than failing.
            Assert.Equal("[1,\"2\",{\"k\":false}]", json["l"].String);
            Assert.ThrowsAny<Exception>(() => "{\"a\":".ParseJson());
            Assert.Throws<InvalidOperationException>(() => json["i"][0]);
        }

        [Fact]
        public void TryReadsTheKeyOrElseTheFirstOldKeyFound()
        {
            var json = "{\"new\":1,\"old\":2,\"older\":3}".ParseJson();
            int read = 0;

            // The old keys are not used when the main key exists, so read takes "new" = 1.
            Assert.True(json.Try("new", o => read = o.Int, "old"));
            Assert.Equal(1, read);
            // Old keys are tried in argument order, not document order: "missing" is absent, so
            // "older" = 3 wins over "old".
            Assert.True(json.Try("gone", o => read = o.Int, "missing", "older", "old"));
            Assert.Equal(3, read);
            Assert.False(json.Try("gone", o => read = -1, "missing"));
            Assert.False(json.Try("gone", o => read = -1));
            Assert.Equal(3, read);
        }

        [Fact]
        public void NumbersAreParsedFromNumbersOrTextElseTheDefault()
        {
            var json = "{\"n\":3.7,\"t\":\"12\",\"f\":\"2.5\",\"x\":\"x\",\"b\":true,\"l\":\"9000000000\"}".ParseJson();

            // A fractional number truncates: 3.7 gives 3.
            Assert.Equal(3, json["n"].ParseInt(-1));
            Assert.Equal(12, json["t"].ParseInt(-1));
            Assert.Equal(-1, json["f"].ParseInt(-1));
            Assert.Equal(-1, json["x"].ParseInt(-1));
            Assert.Equal(-1, json["b"].ParseInt(-1));
            // With no default given, failure gives 0.
            Assert.Equal(0, json["x"].ParseInt());
            Assert.Equal(2.5f, json["f"].ParseFloat(-1));
            Assert.Equal(-1f, json["x"].ParseFloat(-1));
            // Long reads text beyond the int range.
            Assert.Equal(9000000000L, json["l"].Long);
            Assert.Equal(1, json["b"].Int);
        }

        [Fact]
        public void DatesWrittenAsJsonAreReadBackAsTheSameInstant()
        {
            // The leap day and the milliseconds check that the written form keeps both the date
            // and sub-second time.
            var local = new DateTime(2024, 2, 29, 23, 59, 58, 123, DateTimeKind.Local);
            var utc = new DateTime(2024, 3, 1, 1, 2, 3, DateTimeKind.Utc);

            Assert.Equal(local, local.ToJson().ToString().ParseJson().ToDateTime());
            Assert.Equal(DateTimeKind.Local, local.ToJson().ToDateTime().Kind);
            Assert.Equal(utc, utc.ToJson().ToString().ParseJson().ToDateTime());
            Assert.Equal(DateTimeKind.Utc, utc.ToJson().ToDateTime().Kind);
            // A plain number is read as seconds since the Unix epoch in UTC: 86401 = one day of
            // 86400 seconds plus 1.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 1, DateTimeKind.Utc), 86401.ToJson().ToDateTime());
            // Text that is not a date gives DateTime.MinValue instead of throwing.
            Assert.Equal(DateTime.MinValue, "not a date".ToJson().ToDateTime());
        }

        [Fact]
        public void EnumsAreReadByNameOrNumberAndWrittenByName()
        {
            // Names are read without regard to case ("hard", "energy"), and numbers by value.
            var json = "{\"n\":\"hard\",\"i\":2,\"l\":[\"Soft\",1],\"d\":{\"Soft\":5,\"energy\":2}}".ParseJson();

            Assert.Equal(CurrencyType.Hard, json["n"].ToEnum<CurrencyType>());
            Assert.Equal(CurrencyType.Energy, json["i"].ToEnum<CurrencyType>());
            Assert.Equal(new[] { CurrencyType.Soft, CurrencyType.Hard }, json["l"].ToListEnum<CurrencyType>());
            var dict = json["d"].ToEnumIntDict<CurrencyType>();
            Assert.Equal(2, dict[CurrencyType.Energy]);
            // Dictionary keys are written back in their declared case, so "energy" becomes
            // "Energy".
            Assert.Equal("{\"Soft\":5,\"Energy\":2}", dict.ToJson().ToString());
            // A name with no matching member throws ArgumentException.
            Assert.Throws<ArgumentException>(() => "\"Gold\"".ParseJson().ToEnum<CurrencyType>());
        }

        [Fact]
        public void TransactionLogRoundTripsThroughJsonText()
        {
            var log = new TransactionStateCollection();
            log.Add(CurrencyType.Soft, 150, 2, 7);
            log.Add(CurrencyType.Hard, 5, 0, 8);
            string text = log.Serialise().ToString();
            // Each entry is written as "fighter:type:value:day" text in insertion order.
            Assert.Equal("[\"2:Soft:150:7\",\"0:Hard:5:8\"]", text);

            var loaded = text.ParseJson().To<TransactionStateCollection>();
            Assert.Equal(text, loaded.Serialise().ToString());
            var entry = "\"2:Soft:150:7\"".ParseJson().To<TransactionState>();
            Assert.Equal(new object[] { 2, CurrencyType.Soft, 150, 7 }, new object[] { entry.FighterIndex, entry.Type, entry.Value, entry.Day });

            // Deserialising an object whose "t" list is empty leaves the loaded entries as they
            // were.
            loaded.Deserialise("{\"t\":[]}".ParseJson());
            Assert.Equal(text, loaded.Serialise().ToString());
            // An entry with only three parts still reads, leaving Value at 0.
            Assert.Equal(0, "\"2:Soft:150\"".ParseJson().To<TransactionState>().Value);
            // A non-numeric fighter index throws FormatException.
            Assert.Throws<FormatException>(() => "[\"x:Soft:1:1\"]".ParseJson().To<TransactionStateCollection>());
        }
    }

    public class CoreMessageTests : TestWorld
    {
        /// <summary>
        /// Sends the message through its text form and into a fresh instance, so a member that is
        /// written but not read back fails the assertions.
        /// </summary>
        private static T Reread<T>(ISerialisable message) where T : IDeserialisable, new()
        {
            return message.Serialise().ToString().ParseJson().To<T>();
        }

        [Fact]
        public void ServerMessagesAreWrittenThenReadBack()
        {
            // The session id is the last constructor argument but is compared fifth, so the order
            // below follows the properties, not the arguments.
            var challenge = Reread<ChallengeMessage>(new ChallengeMessage("u1", "Kim", "f1", "Iron", ChallengeState.Request, "u2", "f2", "s9"));
            Assert.Equal(ServerMessageType.Challenge, challenge.Type);
            Assert.Equal(new[] { "u1", "Kim", "f1", "Iron", "s9", "u2", "f2" },
                new[] { challenge.UserId, challenge.Username, challenge.FighterId, challenge.FighterName, challenge.SessionId, challenge.OpponentId, challenge.OpponentFighterId });
            Assert.Equal(ChallengeState.Request, challenge.MessageState);
            // Version is stamped with Game.VersionInt, not passed in.
            Assert.Equal(Game.VersionInt, challenge.Version);

            var friend = Reread<FriendMessage>(new FriendMessage("u1", "Kim", "u2", FriendRequestState.Accept));
            Assert.Equal(new[] { "u1", "Kim", "u2" }, new[] { friend.UserId, friend.Username, friend.FriendId });
            Assert.Equal(FriendRequestState.Accept, friend.MessageState);

            // The payload sits under "data", so the reader is pointed at that member.
            var written = new VersionMessage("u2", "Kim", "u1").Serialise();
            var version = written["data"].To<VersionMessage>();
            // The constructor arguments land as recipient, username, sender.
            Assert.Equal(new[] { "u2", "u1", "Kim" }, new[] { version.RecipientId, version.SenderId, version.Username });

            var plain = new ServerMessage(ServerMessageType.Chat);
            // The "def" key is left out while DefaultValue is unset.
            Assert.False(plain.Serialise().Contains("def"));
            plain.DefaultValue = "hi";
            Assert.Equal("hi", Reread<ServerMessage>(plain).DefaultValue);
            // A type name with no matching value is read as Info, and the message text still comes
            // through.
            var unknown = "{\"type\":\"Shout\",\"msg\":\"m\"}".ParseJson().To<InfoServerMessage>();
            Assert.Equal(ServerMessageType.Info, unknown.Type);
            Assert.Equal("m", unknown.Message);
        }

        [Fact]
        public void RewardMessagesAreValidOnlyWithAMatchingReceipt()
        {
            // The receipt is the base64 of a JSON object holding a version "a" and a value "v".
            Func<string, string> receipt = r => r.EncodeStringToBase64();
            // Amount 500 matches the receipt's "v" of 500, so the message is valid; with no "loc"
            // the location is Support.
            var prize = ("{\"type\":\"Soft\",\"amount\":500,\"receipt\":\"" + receipt("{\"a\":\"1.0.0\",\"v\":\"500\"}") + "\"}").ParseJson().To<RewardServerMessage>();
            Assert.True(prize.IsValid);
            Assert.True(prize.IsValidVersion);
            Assert.False(prize.IsPrize);
            Assert.Equal(RewardFrom.Support, prize.Location);
            Assert.Equal(500, prize.Prizes.Single().Reward.GetInt());

            // Same receipt with amount 900: the mismatch makes it invalid.
            var forged = ("{\"type\":\"Soft\",\"amount\":900,\"receipt\":\"" + receipt("{\"a\":\"1.0.0\",\"v\":\"500\"}") + "\"}").ParseJson().To<RewardServerMessage>();
            Assert.False(forged.IsValid);

            // A "Reward" list with receipt value 0 is valid and a prize, but version "9.0" fails
            // IsValidVersion.
            var list = ("{\"type\":\"Reward\",\"list\":[{\"type\":\"Move\",\"value\":\"sk-jab\"}],\"loc\":\"Support\",\"locVal\":[\"welcome\"],\"receipt\":\"" + receipt("{\"a\":\"9.0\",\"v\":0}") + "\"}").ParseJson().To<RewardServerMessage>();
            Assert.True(list.IsValid && list.IsPrize);
            Assert.False(list.IsValidVersion);
            Assert.Equal(new[] { "welcome" }, list.LocationValues);
            // An unknown reward type in the list and no receipt give an invalid message.
            Assert.False("{\"type\":\"Reward\",\"list\":[{\"type\":\"Gold\",\"amount\":1}]}".ParseJson().To<RewardServerMessage>().IsValid);
        }

        [Fact]
        public void UsersAreReadFromTheServerReplies()
        {
            // The user sits under a "user" member, and the client version sits nested under
            // "client".
            var user = "{\"user\":{\"id\":\"u1\",\"active\":\"f1\",\"username\":\"Kim\",\"client\":{\"version\":\"2.5\"},\"ib\":2,\"status\":\"InGym\",\"vip\":true}}".ParseJson().To<OnlineUser>();
            Assert.Equal(new[] { "u1", "f1", "Kim" }, new[] { user.UserId, user.FighterId, user.Username });
            // Version "2.5" packs as major * 65536 + minor = 2 * 65536 + 5 = 131077.
            Assert.Equal(2 * 65536 + 5, user.VersionInt);
            Assert.Equal(BobblesType.Story, user.Bobbles);
            Assert.Equal(PlayerStatus.InGym, user.Status);
            Assert.True(user.IsVip);
            // Reading a user with no status resets Status to Offline rather than keeping InGym.
            user.Deserialise("{\"user\":{}}".ParseJson());
            Assert.Equal(PlayerStatus.Offline, user.Status);

            // Rank and points arrive as text and are parsed to ints.
            var line = "{\"id\":\"u2\",\"username\":\"Bo\",\"rank\":\"0\",\"points\":\"70\",\"league\":\"b\",\"percentile\":12}".ParseJson().To<LeaderboardUser>();
            // Rank "0" reads as 1, one above the stored number.
            Assert.Equal(new object[] { "u2", "Bo", 1, 70, "b", 12 }, new object[] { line.Id, line.Username, line.Rank, line.Points, line.League, line.PercentRank });
            // Rank text that is not a number gives 0.
            Assert.Equal(0, "{\"rank\":\"none\",\"points\":\"x\"}".ParseJson().To<LeaderboardUser>().Rank);
        }
    }

    public class CorePrefsTests : TestWorld
    {
        [Fact]
        public void PrefsAreKeptAndReadBackAfterARestart()
        {
            // These states are stored, then read back after the reset.
            Prefs.SetMusicState(true);
            Prefs.SetSfxState(false);
            Prefs.SetNotifyState(false);
            // Two campaign kinds are parsed separately and joined as StockCampaign, discount
            // first.
            var campaigns = "[{\"type\":\"Brand\",\"target\":\"b1\",\"end\":\"2030-01-01T00:00:00Z\",\"percent\":25}]".ParseJson().ToList<DiscountCampaign>()
                .Cast<StockCampaign>().Concat("[{\"type\":\"Product\",\"target\":\"p1\"}]".ParseJson().ToList<AvailableCampaign>()).ToList();
            Prefs.SetCampaigns(campaigns);

            // Engine.Reset stands for a restart, so values must come from storage, not live
            // objects.
            Engine.Reset();
            // Set to the opposite of the stored false so the load must visibly overwrite it.
            Prefs.AllowNotify = true;
            Prefs.LoadFromPrefs();

            // Music state true reads back as muted and sfx false as not muted, so the flag means
            // muted.
            Assert.True(PrefabSingleton<Audio>.Instance.IsMusicMuted());
            Assert.False(PrefabSingleton<Audio>.Instance.IsSfxMuted());
            Assert.False(Prefs.AllowNotify);
            // The available campaign reads back first and the discount second, unlike the order
            // they were stored in.
            var read = Prefs.GetDiscounts();
            Assert.IsType<AvailableCampaign>(read[0]);
            Assert.Equal("p1", read[0].Target);
            var discount = Assert.IsType<DiscountCampaign>(read[1]);
            Assert.Equal(25, discount.Percent);
            Assert.Equal(StockCampaignType.Brand, discount.Type);
            // Active because its end time lies ahead.
            Assert.True(discount.IsActive);
        }

        [Fact]
        public void PrefsNeverStoredReadAsSoundOnAndNotificationsOn()
        {
            // Starts false so that the default true from an empty store is visible.
            Prefs.AllowNotify = false;
            Prefs.LoadFromPrefs();
            Assert.False(PrefabSingleton<Audio>.Instance.IsMusicMuted());
            Assert.True(Prefs.AllowNotify);
            Assert.Empty(Prefs.GetDiscounts());
        }
    }

    public class CoreTextTests : TestWorld
    {
        [Fact]
        public void EnumsAreLocalisedWithTheirArguments()
        {
            Assert.Equal("Coins", CurrencyType.Soft.ToLocalisedString());
            // The arguments fill the round and seconds into the localised text.
            Assert.Equal("Won by KO in round 2 after 31s", WinType.KO.ToLocalisedString(2, 31));
            Assert.Equal("Judo", Discipline.Judo.ToLongLocalisedString());
            Assert.Equal("JUD", Discipline.Judo.ToShortLocalisedString());
            // Move has no localised text, so this throws.
            Assert.Throws<InvalidOperationException>(() => RewardType.Move.ToLocalisedString());

            var text = new GameObject("Txt").AddComponent<Text>();
            // Looks up the key, fills in its arguments and writes the result into the Text
            // component.
            text.LocaliseText("win-type-ko", 3, 4);
            Assert.Equal("Won by KO in round 3 after 4s", text.text);
        }

        [Fact]
        public void LanguageWithoutATableFallsBackToEnglish()
        {
            // Spanish has no table, so texts come from English while the language itself still
            // reports Spanish.
            LoadTexts(LanguageType.Spanish);
            Assert.Equal(LanguageType.Spanish, Singleton<Localiser>.Instance.GetLanguage());
            Assert.Equal("Coins", CurrencyType.Soft.ToLocalisedString());
            // Message fields with an "ES" suffix are chosen when the language is Spanish.
            var info = "{\"type\":\"CustomInfo\",\"title\":\"Hello\",\"titleES\":\"Hola\",\"shortSummaryES\":\"s\",\"longSummaryES\":\"l\"}".ParseJson().To<CustomInfoServerMessage>();
            Assert.Equal("Hola", info.Title);
        }

        [Fact]
        public void TextHelpersThatSavesAndMessagesUseKeepTheirForms()
        {
            // The prefix is added only where it is missing, so "achB" is not doubled.
            Assert.Equal(new[] { "achA", "achB" }, new List<string> { "A", "achB" }.AddPrefix("ach"));
            Assert.Equal("B", "achB".RemovePrefix("ach"));
            // Keeps the major and minor parts, dropping the third.
            Assert.Equal("1.2", "1.2.3".GetVersionCodeValue());
            // A code with no dot gives the game's own version.
            Assert.Equal(Game.Version, "7".GetVersionCodeValue());
            Assert.Equal("{\"v\":0}", "{\"v\":0}".EncodeStringToBase64().DecodeStringFromBase64());
            Assert.Equal("02:00:00", new TimeSpan(1, 2, 0, 0).ToTimeString("hh:mm:ss"));
            // The "remaining" format writes days, hours and minutes.
            Assert.Equal("1d 2h 0m", new TimeSpan(1, 2, 0, 0).ToTimeString("remaining"));
        }
    }

    public class CoreRandomTests : TestWorld
    {
        [Fact]
        public void WeightedRandomPicksInProportionToTheWeights()
        {
            // Fixed seed so the draw counts below come out the same on each run.
            UnityEngine.Random.InitState(7);
            var draw = new WeightedRandom<string>();
            // An empty draw gives null rather than throwing.
            Assert.Null(draw.GetNext());
            draw.Add("light", 1);
            draw.Add("heavy", 3);
            // A zero weight counts as an entry but is never picked.
            draw.Add("never", 0);
            Assert.Equal(3, draw.Count);

            var counts = Enumerable.Range(0, 4000).Select(i => draw.GetNext()).GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
            Assert.False(counts.ContainsKey("never"));
            // Weights 3 and 1 give an expected ratio of 3; the band allows 0.4 either side over
            // 4000 draws.
            Assert.InRange(counts["heavy"] / (double)counts["light"], 2.6, 3.4);
        }

        [Fact]
        public void AnIndexPastTheEndOfAListGivesItsLastItem()
        {
            var ranks = new List<string> { "gold", "silver", "bronze" };
            // Index 3 is one past the end of three items and gives the last item.
            Assert.Equal("bronze", ranks.WrapIndex(3));
        }
    }

    public class CoreMotionTests : TestWorld
    {
        [Fact]
        public void FadeAndScaleTweensReachTheirEndAndCallBack()
        {
            var panel = new GameObject("Panel", typeof(RectTransform));
            var image = new GameObject("Img", typeof(Image)).GetComponent<Image>();
            var keep = new GameObject("Keep", typeof(Image)).GetComponent<Image>();
            image.transform.SetParent(panel.transform);
            keep.transform.SetParent(panel.transform);
            int faded = 0;
            var fade = panel.Create<FadeTween>(0.5f, EaseType.QuadOut, () => faded++);
            // "Nothing" matches no child, so only "Keep" stays out of the fade.
            fade.Exclude("Keep", "Nothing");
            fade.Initialise(0f);

            // 7 frames of 0.05s make 0.35s of the 0.5s fade, so alpha is partway down.
            Engine.RunFrames(7, 0.05f);
            Assert.InRange(image.color.a, 0.01f, 0.5f);
            Assert.True(RunUntil(() => faded == 1));
            // Two extra frames check that the callback does not fire again.
            Engine.RunFrames(2);
            Assert.Equal(1, faded);
            Assert.Equal(0f, image.color.a);
            Assert.Equal(1f, keep.color.a);
            // The finished tween removes its own component.
            Assert.Null(panel.GetComponent<FadeTween>());

            var winner = new GameObject("Winner");
            Vector3 peak = Vector3.zero;
            bool done = false;
            // The first tween's callback starts a second one back to 1, chaining grow and return.
            winner.Create<ScaleTween>(0.2f, EaseType.QuadIn, () =>
            {
                peak = winner.transform.localScale;
                winner.Create<ScaleTween>(0.2f, EaseType.QuadInOut, () => done = true).Initialise(1f);
            }).Initialise(1.1f);
            Assert.True(RunUntil(() => done));
            Assert.Equal(1.1f, peak.x, 5);
            Assert.Equal(1.1f, peak.z, 5);
            Assert.Equal(Vector3.one, winner.transform.localScale);
        }

        [Fact]
        public void ShakeMovesOnlyItsAxesAndReturnsToTheOrigin()
        {
            var go = new GameObject("Shaken");
            go.transform.localPosition = new Vector3(1, 2, 3);
            // The vertical shake moves only y; the assertions allow at most 0.4 either side of 2.
            go.Shake(0.5f, ObjectShake.Type.Vertical, 0.4f, 20f);
            var seen = new List<Vector3>();
            for (int i = 0; i < 6; i++)
            {
                Engine.Step(0.05f);
                seen.Add(go.transform.localPosition);
            }
            Assert.All(seen, p => Assert.Equal(1f, p.x));
            Assert.All(seen, p => Assert.Equal(3f, p.z));
            // Position y stays within 2 ± 0.4 = 1.4 to 2.6.
            Assert.All(seen, p => Assert.InRange(p.y, 1.4f, 2.6f));
            Assert.Contains(seen, p => p.y != 2f);

            go.Shake(0.5f, ObjectShake.Type.Horizontal);
            Engine.Step(0.05f);
            Assert.NotEqual(1f, go.transform.localPosition.x);
            // 20 frames of 0.05s run well past the 0.5s shake, so it ends back at the start.
            Engine.RunFrames(20, 0.05f);
            Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);
            go.Shake(0.5f, ObjectShake.Type.All);
            Engine.Step(0.1f);
            Assert.NotEqual(new Vector3(1, 2, 3), go.transform.localPosition);
            // ResetShake puts the position back at once instead of waiting for the shake to run
            // out.
            go.ResetShake();
            Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);
        }

        [Fact]
        public void UiParticlesAreEmittedAlongTheLockedDirectionThenReturned()
        {
            var sparks = Utilities.Clone(Resources.Load<GameObject>("Effects/Sparks"));
            var system = sparks.GetComponent<UiParticleSystem>();
            var pool = sparks.transform.Find("Pool");
            // The second child holds live particles, and the "Pool" child holds spares.
            var live = sparks.transform.GetChild(1);

            Engine.Step(0.05f);
            // After one frame four particles sit in the pool.
            Assert.Equal(4, pool.childCount);
            Engine.RunFrames(5, 0.05f);
            var particles = live.Cast<Transform>().ToList();
            Assert.NotEmpty(particles);
            Assert.All(particles, p => Assert.True(p.gameObject.activeSelf));
            // Particles move only on y, so x and z stay 0.
            Assert.All(particles, p => Assert.Equal(0f, p.localPosition.x));
            Assert.All(particles, p => Assert.Equal(0f, p.localPosition.z));
            Assert.All(particles, p => Assert.InRange(p.localScale.x, 1f, 2f));
            Assert.Contains(particles, p => p.localPosition.y > 0f && p.GetComponent<Image>().color.a < 1f);

            Engine.RunFrames(20, 0.05f);
            // The system disables itself once emission ends while live particles finish.
            Assert.False(system.enabled);
            Assert.True(live.childCount <= 4);
            Engine.RunFrames(10, 0.05f);
            Assert.Equal(0, live.childCount);
            // Once all particles finish, every one is back in the pool and inactive.
            Assert.Equal(4, pool.childCount);
            Assert.All(pool.Cast<Transform>(), p => Assert.False(p.gameObject.activeSelf));

            var range = new ParticleRange(2f, 4f);
            Assert.All(Enumerable.Range(0, 50), i => Assert.InRange(range.GetValue(0.5f), 2f, 4f));
            // A range built from one value always gives that value.
            Assert.Equal(3f, new ParticleRange(3f).GetValue(0.7f));
            var axisLock = new AxisLock(false, true, true);
            // Before SetOriginal the locked y and z become 0; x passes through.
            Assert.Equal(new Vector3(1, 0, 0), axisLock.Lock(new Vector3(1, 2, 3)));
            axisLock.SetOriginal(new Vector3(9, 8, 7));
            // After SetOriginal the locked axes take the original's values: y 8, z 7.
            Assert.Equal(new Vector3(1, 8, 7), axisLock.Lock(new Vector3(1, 2, 3)));
            // x and z keep their given values while y is picked between -1 and 1.
            var direction = new AxisDirection(new Vector3(5, 6, 7), true, false, true).GetDirection();
            Assert.Equal(5f, direction.x);
            Assert.InRange(direction.y, -1f, 1f);
            Assert.Equal(7f, direction.z);
        }
    }
}
