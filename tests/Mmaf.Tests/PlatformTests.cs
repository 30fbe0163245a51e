/*
 * Exercises the device services end to end against SDK classes that record each call as a string.
 * Every test class derives from PlatformWorld, whose constructor resets the shared static state so
 * no test sees another's calls: environment switches, SDK delegate fields, recorded call lists,
 * scheduled notifications, the notify preference and the user. Tests call the game's singletons
 * and run engine frames with RunUntil or Wait until an asynchronous answer arrives, then compare
 * the Sent lists against exact call strings. Variables such as MMAF_TEST_IDENTITY, MMAF_AD_FILL
 * and IronSource.RewardsSetting choose what the SDK classes answer, so they are set before Boot or
 * Device.Initialise and cleared again in Dispose. The expansion-file tests load the real first
 * scene and check the file it writes to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.adjust.sdk;
using com.adjust.sdk.purchase;
using GameAnalyticsSDK;
using Helpshift;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>A fresh app for the SDK stand-ins (no listeners, nothing recorded, no identity, ads filled) and a new user.</summary>
    public abstract class PlatformWorld : TestWorld
    {
        /// <summary>
        /// Every text Unity logs during the test, in order; several tests look for a message prefix
        /// here rather than at a return value, such as the failed OneSignal send or the message
        /// that the expansion file is already present.
        /// </summary>
        protected readonly List<string> m_Log = new List<string>();

        protected PlatformWorld()
        {
            // Subscribed before the resets so their messages are captured too; Dispose removes the
            // handler so a finished test's list stops receiving messages.
            Application.logMessageReceived += OnLog;
            // These switches steer the SDK classes' answers; a test that needs another answer sets
            // them after construction and before it boots the services.
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", null);
            Environment.SetEnvironmentVariable("MMAF_AD_FILL", null);
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, null);
            // Nulls every non-public static delegate field on the SDK event classes, which drops
            // the handlers that an earlier test's services attached, so an SDK callback cannot
            // reach objects left from another test.
            foreach (var type in new[] { typeof(IronSourceEvents), typeof(Prime31.FacebookManager), typeof(GoogleIABManager), typeof(EtceteraAndroidManager) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    field.SetValue(null, null);
            // The assertions compare whole Sent lists, so each must start empty.
            foreach (var sent in new[] { GameAnalytics.Sent, Adjust.Sent, AdjustPurchase.Sent, OneSignal.Sent, IronSource.Sent, EtceteraAndroid.Sent, GoogleIAB.Sent, HelpshiftSdk.Sent })
                sent.Clear();
            // Scheduled holds the pending local notifications, whose exact order and content the
            // notification tests assert.
            EtceteraAndroid.Scheduled.Clear();
            // On by default; the test that turns it off puts it back in a finally block as well.
            Prefs.AllowNotify = true;
            // A new profile without an id, so a test that talks to the server first calls Account
            // or Initialise.
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", null);
            Environment.SetEnvironmentVariable("MMAF_AD_FILL", null);
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, null);
            // Boot sets the user to null, so a profile is put back to leave the shared GameState
            // with a user after the test.
            if (GameState.User == null) MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        private void OnLog(string text, string stack, LogType type)
        {
            // Only the message text is kept; the stack trace and log type are dropped.
            m_Log.Add(text);
        }

        /// <summary>An account on the game server, made the game's user.</summary>
        protected GameServer.Account Account(string name)
        {
            // The server record is made first, then the game user is bound to its id, so the
            // user's later requests match this record.
            var account = NewAccount(name);
            GameState.User.Initialise(account.Id, name);
            return account;
        }

        protected GameServer.Account NewAccount(string name)
        {
            var state = Server.State;
            // Accounts are added under state.Sync; NewId gives a fresh id on each call, so
            // repeated names still make separate accounts.
            lock (state.Sync)
            {
                var account = new GameServer.Account { Id = state.NewId(), Username = name };
                state.Accounts[account.Id] = account;
                return account;
            }
        }

        /// <summary>Starts the services as the boot does, before the game state is loaded (no user yet).</summary>
        protected static void Boot()
        {
            // Sets the static User property to null through reflection, as it is before a save is
            // loaded, so the services start as on a cold boot.
            typeof(GameState).GetProperty("User").SetValue(null, null);
            Device.Initialise();
        }

        protected static void Wait(int frames = 3)
        {
            // Runs a few frames so work queued by the previous call can finish; three unless the
            // caller asks for more.
            Engine.RunFrames(frames);
        }
    }

    public class PlatformDeviceTests : PlatformWorld
    {
        [Fact]
        public void InitialiseStartsTheServicesAndLinksTheOneSignalIdToTheAccount()
        {
            // The account exists before Initialise so the OneSignal id obtained later has a server
            // record to be linked to.
            var account = Account("Kim");

            Device.Initialise();

            // Initialise starts each SDK once: one install call, one IronSource init with the
            // device's id and one OneSignal Init.
            Assert.Single(HelpshiftSdk.Sent, s => s.StartsWith("install("));
            Assert.Equal(new[] { "init(" + Device.IronSourceId + ")" }, IronSource.Sent);
            Assert.Single(OneSignal.Sent, s => s.StartsWith("Init("));
            // It also registers the device implementations behind the dependant singletons that
            // game code resolves.
            Assert.IsType<DeviceVideoAds>(DependantSingleton<VideoAds>.Instance);
            Assert.IsType<DeviceOfferWall>(DependantSingleton<OfferWall>.Instance);
            Assert.IsType<DeviceFacebook>(DependantSingleton<LanbeTia.Unity.Mmaf.Facebook>.Instance);
            Assert.IsType<Billing>(DependantSingleton<Billing>.Instance);

            // The OneSignal id arrives asynchronously; after the wait it must be on the server
            // account under onesignal and inside the cached user saved under user-cache.
            Assert.True(RunUntil(() => GameState.User.OneSignalId != null));
            Assert.Equal(GameState.User.OneSignalId, account.Socials["onesignal"]);
            Assert.Contains(GameState.User.OneSignalId, PlayerPrefs.GetString("user-cache"));
        }

        [Fact]
        public void OneSignalIdRefusedByTheServerIsNotKept()
        {
            // No account was created with this id, so the server has nothing to link the OneSignal
            // id to.
            GameState.User.Initialise("5f0000000000000000000bad", "Kim");
            // Asserted so the failure below comes from the server's answer and not from a missing
            // server.
            Assert.NotNull(Server);
            Device.Initialise();

            // The failure shows only in the log; the id must then stay unset on the user.
            Assert.True(RunUntil(() => m_Log.Exists(l => l.StartsWith("Failed to send onesignal id"))));
            Assert.Null(GameState.User.OneSignalId);
        }
    }

    public class PlatformVideoTests : PlatformWorld
    {
        [Fact]
        public void ShownVideoHandsThePlacementsRewardToTheCallback()
        {
            // Maps the placement name to its reward amount: currency_energy pays 3.
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, "currency_energy=3");
            Boot();
            var ads = DependantSingleton<VideoAds>.Instance;
            bool ready = false;
            ads.Initialise(() => ready = true);
            Wait();
            var rewards = new List<Reward>();

            // Show is called twice before any answer; only one video is shown and one reward comes
            // back, as the assertions below check.
            ads.Show(VideoAds.Placement.CurrencyEnergy, rewards.Add);
            ads.Show(VideoAds.Placement.CurrencyEnergy, rewards.Add);
            Assert.True(RunUntil(() => rewards.Count > 0));
            // Extra frames give a second, unwanted callback time to arrive before the count is
            // checked.
            Wait();

            Assert.True(ready);
            var reward = Assert.Single(rewards);
            Assert.Equal(RewardType.Energy, reward.Type);
            // The amount comes from the setting above: currency_energy=3 gives an Energy reward of
            // 3.
            Assert.Equal(3, reward.GetInt());
            Assert.Equal(new[] { "init(" + Device.IronSourceId + ")", "showRewardedVideo(currency_energy)" }, IronSource.Sent);
            // Analytics records the open with 0 and the completion with the amount paid.
            Assert.Equal(new[] { "Design(incentvideo:open, 0)", "Design(incentvideo:complete, 3)" }, GameAnalytics.Sent);
            Assert.Contains("SendTag(adViewed, true)", OneSignal.Sent);
        }

        [Fact]
        public void WithNoVideoToShowTheCallbackGetsNoReward()
        {
            // A fill of 0 leaves no video, so Enabled is false after Initialise.
            Environment.SetEnvironmentVariable("MMAF_AD_FILL", "0");
            Boot();
            var ads = DependantSingleton<VideoAds>.Instance;
            // A null ready callback must be accepted.
            ads.Initialise(null);
            Wait();
            var rewards = new List<Reward>();

            // The callback still runs, with a null reward, and with no frames run before the
            // assertions it must have run inside Show.
            ads.Show(VideoAds.Placement.CurrencySoft, rewards.Add);

            Assert.False(ads.Enabled);
            Assert.Null(Assert.Single(rewards));
            Assert.DoesNotContain(IronSource.Sent, s => s.StartsWith("showRewardedVideo"));
        }
    }

    public class PlatformOfferWallTests : PlatformWorld
    {
        /// <summary>
        /// Shared by both tests, which set the environment first because Boot and Initialise read
        /// it; shows the wall once, waits for its callback, then runs frames so an extra callback
        /// would be caught.
        /// </summary>
        private List<Reward> Show()
        {
            Boot();
            var wall = DependantSingleton<OfferWall>.Instance;
            wall.Initialise(null);
            var rewards = new List<Reward>();
            wall.Show(rewards.Add);
            Assert.True(RunUntil(() => rewards.Count > 0));
            Wait();
            return rewards;
        }

        [Fact]
        public void OfferWallPaysItsCreditsAsHardCurrency()
        {
            // Gives the default offer wall 25 credits, which arrive as a Hard reward of 25.
            Environment.SetEnvironmentVariable(IronSource.RewardsSetting, "DefaultOfferWall=25");
            var reward = Assert.Single(Show());

            Assert.Equal(RewardType.Hard, reward.Type);
            Assert.Equal(25, reward.GetInt());
            Assert.Equal(new[] { "Design(offerwall:open, 0)", "Design(offerwall:complete, 25)" }, GameAnalytics.Sent);
            // A completed offer is also tracked with Adjust under its event token.
            Assert.Equal(new[] { "trackEvent(ADJUST_OFFER_COMPLETE_TOKEN)" }, Adjust.Sent);
        }

        [Fact]
        public void OfferWallThatFailsToShowPaysNothing()
        {
            // With no fill the wall cannot show: the callback gets null and only a fail event is
            // sent.
            Environment.SetEnvironmentVariable("MMAF_AD_FILL", "0");

            Assert.Null(Assert.Single(Show()));
            Assert.Equal(new[] { "Design(offerwall:fail, 0)" }, GameAnalytics.Sent);
        }
    }

    public class PlatformFacebookTests : PlatformWorld
    {
        private static LanbeTia.Unity.Mmaf.Facebook Facebook
        {
            get { return DependantSingleton<LanbeTia.Unity.Mmaf.Facebook>.Instance; }
        }

        /// <summary>Boots the services and waits for the server to be reached (a second request while the probe runs is refused), then logs in.</summary>
        private static FacebookLoginStatus Login(out string id)
        {
            Device.Initialise();
            Assert.True(RunUntil(() => CanvasSingleton<Server>.Instance.HasConnection));
            Facebook.Initialise();
            // Nullable so the wait can tell no answer yet from any status value.
            FacebookLoginStatus? status = null;
            string linked = null;
            Facebook.Login((s, i) => { status = s; linked = i; });
            Assert.True(RunUntil(() => status != null));
            // The id handed to the callback: the Base64 Facebook id on success, null on failure.
            id = linked;
            return status.Value;
        }

        private static List<Friend> LoadFriends()
        {
            // Null until the callback runs; an empty list is a valid answer, so the wait tests for
            // null.
            List<Friend> friends = null;
            Facebook.LoadFriends(f => friends = f);
            Assert.True(RunUntil(() => friends != null));
            return friends;
        }

        [Fact]
        public void LoginLinksTheAccountAndFriendsAreMatchedToGameUsers()
        {
            var account = Account("Kim");
            var ann = NewAccount("Ann");
            // Facebook ids are stored on accounts in Base64, so the friend's link is written the
            // same way for matching.
            ann.Socials["facebook"] = "fb2".EncodeStringToBase64();
            // Comma-separated id and name, pairs split by semicolons: the first pair is the user
            // who logs in, the rest come back as friends.
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", "fb1,Kim;fb2,Ann;fb3,Bob");

            Assert.Equal(FacebookLoginStatus.Success, Login(out string id));
            Assert.Equal("fb1".EncodeStringToBase64(), id);
            Assert.Equal(id, account.Socials["facebook"]);
            Assert.True(Facebook.IsSessionValid());

            var friends = LoadFriends();
            // Friend ids come back as given, while UserId is filled only for a friend whose Base64
            // id is on a server account: fb2 matches the second account, fb3 matches none.
            Assert.Equal(new[] { "fb2", "fb3" }, friends.Select(f => f.Id));
            Assert.Equal(ann.Id, friends[0].UserId);
            Assert.Null(friends[1].UserId);
            // Each friend gets a texture, with or without a game account.
            Assert.All(friends, f => Assert.NotNull(f.Texture));
        }

        [Fact]
        public void LoginWithNoIdentityFailsAndFriendsComeBackEmpty()
        {
            // MMAF_TEST_IDENTITY stays unset, so there is no identity to log in with.
            Account("Kim");

            Assert.Equal(FacebookLoginStatus.LoginFail, Login(out string id));
            Assert.Null(id);
            Assert.False(Facebook.IsSessionValid());
            // Loading friends still answers, with an empty list rather than null.
            Assert.Empty(LoadFriends());
        }

        [Fact]
        public void LoginThatTheServerCannotLinkIsAMergeFailure()
        {
            // An id no account was created with, so the server cannot link the Facebook id and the
            // login ends as MergeFail with no id.
            GameState.User.Initialise("5f0000000000000000000bad", "Kim");
            Assert.NotNull(Server);
            Environment.SetEnvironmentVariable("MMAF_TEST_IDENTITY", "fb1,Kim");

            Assert.Equal(FacebookLoginStatus.MergeFail, Login(out string id));
            Assert.Null(id);
        }
    }

    public class PlatformNotificationTests : PlatformWorld
    {
        private static NotificationManager Notifications
        {
            get { return Singleton<NotificationManager>.Instance; }
        }

        [Fact]
        public void ScheduleKeepsOnePerTypeStoredAndCancelReschedulesTheRest()
        {
            // Energy is scheduled twice and the second call replaces the first, so three calls
            // leave two entries, sponsor first since the new energy one is added after it.
            Notifications.ScheduleLocal(NotificationType.Energy, 60);
            Notifications.ScheduleLocal(NotificationType.Sponsor, 7200);
            Notifications.ScheduleLocal(NotificationType.Energy, 3600);
            Assert.Equal(new[] { "local-sponsor", "local-energy" }, EtceteraAndroid.Scheduled.Select(n => n.extraData));
            var energy = EtceteraAndroid.Scheduled.Last();
            // The replacement keeps the later delay, 3600 seconds, and the energy title.
            Assert.Equal(("Energy full", 3600L), (energy.title, energy.secondsFromNow));
            var stored = GameState.User.Notifications.GetNotifications().Single(n => n.Type == NotificationType.Energy);
            // The stored record keeps the Android request code, which is what later cancelling
            // matches on.
            Assert.Equal(energy.requestCode, stored.AndroidId);
            // ExpireTime is the game time plus the delay; the range allows for time passing
            // between scheduling and the check.
            Assert.InRange((stored.ExpireTime - Game.Time).TotalSeconds, 3590, 3600);
            Assert.True(PlayerPrefs.HasKey("user-cache"));

            // Cancelling energy with true also schedules the rest again, with the delay worked out
            // from its stored expiry: just under 7200 seconds, as little time has passed.
            Notifications.CancelLocalNotification(NotificationType.Energy, true);

            var rest = Assert.Single(EtceteraAndroid.Scheduled);
            Assert.Equal("local-sponsor", rest.extraData);
            Assert.InRange(rest.secondsFromNow, 7190, 7200);
            Assert.Equal(NotificationType.Sponsor, Assert.Single(GameState.User.Notifications.GetNotifications()).Type);
        }

        [Fact]
        public void NothingIsScheduledWhileNotificationsAreOff()
        {
            // Restored in finally so a throwing call cannot leave notifications off for later
            // tests.
            Prefs.AllowNotify = false;
            try
            {
                Notifications.ScheduleLocal(NotificationType.Energy, 60);
            }
            finally
            {
                Prefs.AllowNotify = true;
            }

            // Nothing reaches the SDK and nothing is stored on the user.
            Assert.Empty(EtceteraAndroid.Scheduled);
            Assert.Empty(GameState.User.Notifications.GetNotifications());
        }

        [Fact]
        public void TheNotificationTheAppWasOpenedFromIsReported()
        {
            Notifications.ScheduleLocal(NotificationType.Sponsor, 60);
            Notifications.ScheduleLocal(NotificationType.Energy, 60);
            // Acts as if the app opened from the first scheduled notification, the sponsor one, by
            // its request code.
            EtceteraAndroid.launchFromNotification(EtceteraAndroid.Scheduled[0].requestCode);

            // Called twice: the launch is reported only once, so the second call sends nothing
            // more.
            Notifications.CheckForNotificationData();
            Notifications.CheckForNotificationData();

            Assert.Equal(new[] { "Design(notification:local-sponsor)" }, GameAnalytics.Sent);
            // Handling the launch clears every scheduled and stored notification, not only the one
            // opened from.
            Assert.Empty(EtceteraAndroid.Scheduled);
            Assert.Empty(GameState.User.Notifications.GetNotifications());
        }
    }

    public class PlatformBillingTests : PlatformWorld
    {
        /// <summary>
        /// The analytics test expects 499 for this product: the price 4990000 divided by 10000.
        /// </summary>
        internal static readonly CurrencyProduct Cash = new CurrencyProduct("cur1", "Cash", new IapInfo("com.example.cash1", 4990000, "USD"), false);

        /// <summary>Starts billing as the boot does, then buys the product.</summary>
        internal static InAppPurchase Buy(CurrencyProduct product)
        {
            // Boot registers the device Billing; the purchase waits until Initialise has signalled
            // ready.
            Boot();
            var billing = DependantSingleton<Billing>.Instance;
            bool ready = false;
            billing.Initialise(() => ready = true);
            Assert.True(RunUntil(() => ready));
            bool answered = false;
            InAppPurchase purchase = null;
            // answered separates no answer yet from a null purchase, which the callback may pass.
            billing.Purchase(product, p => { answered = true; purchase = p; });
            Assert.True(RunUntil(() => answered));
            return purchase;
        }
    }

    public class PlatformAnalyticsTests : PlatformWorld
    {
        [Fact]
        public void PaidPurchaseSendsABusinessEventAndAsksAdjustToVerifyIt()
        {
            // The business event names the screen the purchase came from, so a ShopHud becomes the
            // current screen first.
            var hud = new GameObject("ShopHud", typeof(RectTransform), typeof(Canvas)).AddComponent<ShopHud>();
            MonoSingleton<SceneController>.Instance.Initialise(hud);
            // Makes the IAB class complete the next purchase of this product.
            GoogleIAB.SetTestPurchase("com.example.cash1");
            var purchase = PlatformBillingTests.Buy(PlatformBillingTests.Cash);

            // Reporting a paid purchase sends one business event to GameAnalytics and hands
            // verification to AdjustPurchase, with no plain Adjust event.
            Singleton<MMAFAnalytics>.Instance.IapComplete(purchase);

            Assert.Equal(new[] { "Business(USD, 499, cash, com.example.cash1, ShopHud, " + purchase.Receipt + ", )" }, GameAnalytics.Sent);
            Assert.Equal(new[] { "VerifyPurchaseAndroid(" + purchase.OrderId + ", " + purchase.PurchaseToken + ", cur1)" }, AdjustPurchase.Sent);
            Assert.Empty(Adjust.Sent);
        }

        [Fact]
        public void ResourceFlowProgressionAndErrorEventsReachGameAnalytics()
        {
            var analytics = Singleton<MMAFAnalytics>.Instance;

            // Buying energy records two resource events: 20 cash sunk and 5 energy gained.
            analytics.PurchaseEnergy(20, 5);
            // The status is passed as an int; the score appears in the event only when given, as
            // the Start entry shows.
            analytics.StoryProgress((int)GAProgressionStatus.Complete, "node3", 250);
            analytics.StoryProgress((int)GAProgressionStatus.Start, "node4");
            // A server timeout becomes a Critical error event whose message ends with a newline.
            analytics.ServerTimeout("login timed out");

            Assert.Equal(new[]
            {
                "Resource(Sink, cash, 20, energyPurchase, energy)",
                "Resource(Source, energy, 5, purchaseScreen, energy)",
                "Progression(Complete, fightStory, node3, 250)",
                "Progression(Start, fightStory, node4)",
                "Error(Critical, login timed out\n)"
            }, GameAnalytics.Sent);
        }

        [Fact]
        public void BootTagsTheReviewStateUnderItsOwnKey()
        {
            // A new profile has not rated, so the boot tags hasRated as False.
            MMAFAnalytics.OsBoot(GameState.User);

            Assert.Contains("SendTag(hasRated, False)", OneSignal.Sent);
            // The moves collected are tagged only once the deck part of the tutorial is done.
            Assert.DoesNotContain(OneSignal.Sent, s => s.StartsWith("SendTag(movesCollected"));
        }
    }

    /// <summary>The first scene on the phone: the expansion file is made present before the start scene.</summary>
    public class PlatformObbTests : PlatformWorld
    {
        /// <summary>
        /// Name of the expansion file as the server serves it and as the loader stores it.
        /// </summary>
        private const string Obb = "main.1.com.example.mmaf.obb";

        private static string Stored
        {
            // Where the loader must leave the file, under the app's persistent data folder, so
            // tests can pre-create it or compare it with the served bytes.
            get { return Path.Combine(Application.persistentDataPath, "sdcard", "Android", "obb", "com.example.mmaf", Obb); }
        }

        /// <summary>Loads the first scene as the engine does and runs until it is left or its message says the key's text.</summary>
        private static bool Load(string key = null)
        {
            // Loading the scene starts its loader; the message text is read each frame so a
            // failure's localised text can end the wait early.
            SceneManager.LoadScene("LoadingHud");
            var message = UnityEngine.Object.FindObjectOfType<LoadingHud>().transform.Find("TxtMessage").GetComponent<Text>();
            // Up to 900 frames, as the download spans many; true when the start scene is active or
            // when the message equals the key's localised text.
            return RunUntil(() => SceneManager.GetActiveScene().name == "StartHud" ||
                (key != null && !string.IsNullOrEmpty(message.text) && message.text == Singleton<Localiser>.Instance.Localise(key)), 900);
        }

        [Fact]
        public void FirstSceneDownloadsTheExpansionFileOpensItAndGoesOnToTheStartScene()
        {
            // 200000 seeded random bytes, so the byte-for-byte comparison catches a truncated or
            // garbled copy.
            var served = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "served")).FullName;
            var file = new byte[200000];
            new System.Random(7).NextBytes(file);
            File.WriteAllBytes(Path.Combine(served, Obb), file);
            // Points the server at this folder so it hands out the file written above.
            Server.State.ObbFolder = served;

            Assert.True(Load());

            Assert.Equal(file, File.ReadAllBytes(Stored));
            // Exactly one pause and one resume are logged during the download, in that order.
            Assert.Equal(new[] { "Application Paused: True", "Application Paused: False" }, m_Log.Where(l => l.StartsWith("Application Paused")));
            // The loading screen is gone once the start scene is active.
            Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingHud>());
            AssertNoErrors();
        }

        [Fact]
        public void WithTheFileAlreadyStoredTheFirstSceneGoesStraightOn()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Stored));
            // One byte suffices, since only the file's presence is checked: no download and no
            // pause follow.
            File.WriteAllBytes(Stored, new byte[] { 1 });

            Assert.True(Load());

            Assert.Contains(m_Log, l => l.StartsWith("Obb already available"));
            Assert.DoesNotContain(m_Log, l => l.StartsWith("Application Paused"));
        }

        [Theory]
        [InlineData(null, "loading-obb-downloadfailed")]
        [InlineData("removed", "loading-obb-storageunavailable")]
        public void WhenTheFileCannotBeHadTheFirstSceneSaysWhyAndStays(string storage, string key)
        {
            // With null the storage state is normal and the failure comes from the server being
            // down; removed makes storage unavailable. Each case expects its own localised
            // message.
            Environment.SetEnvironmentVariable("MMAF_ANDROID_STORAGE_STATE", storage);
            try
            {
                // The server is down.
                Server.Dispose();

                Assert.True(Load(key));

                // The loader stays on its scene and writes no file.
                Assert.Equal("LoadingHud", SceneManager.GetActiveScene().name);
                Assert.False(File.Exists(Stored));
            }
            finally
            {
                // Cleared even when an assertion fails, so later tests see normal storage.
                Environment.SetEnvironmentVariable("MMAF_ANDROID_STORAGE_STATE", null);
            }
        }

        [Fact]
        public void OnAFirstInstallTheFileIsStoredWithoutItsFolderAndAPauseAfterwardsDoesNotCompleteAgain()
        {
            var served = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "served")).FullName;
            File.WriteAllBytes(Path.Combine(served, Obb), new byte[] { 1, 2, 3 });
            Server.State.ObbFolder = served;
            // The scene is loaded directly rather than through Load, so the handler is attached
            // before any progress is reported.
            SceneManager.LoadScene("LoadingHud");
            int completes = 0;
            // Counts only Complete reports.
            UnityEngine.Object.FindObjectOfType<ObbLoader>().ProgressHandler += (status, progress, www) => completes += status == ObbStatus.Complete ? 1 : 0;
            // The phone stand-in makes the expansion folder when its path is read: a first install has none.
            var folder = Path.GetDirectoryName(Stored);
            // Waits for the folder to appear, then deletes it, so the loader has to store the file
            // into a folder that no longer exists.
            Assert.True(RunUntil(() => Directory.Exists(folder)));
            Directory.Delete(folder);

            Assert.True(RunUntil(() => completes > 0, 900));
            // A pause and resume after completion must not report Complete again: the count stays
            // 1.
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "StartHud"));

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Stored));
            Assert.Equal(1, completes);
            AssertNoErrors();
        }
    }
}
