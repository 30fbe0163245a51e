/*
 * Connects the game to Android and its outside services. Initialise hooks Game's pause and resume
 * events, starts Helpshift, OneSignal, IronSource and Google Play Games, and creates the ad, offer
 * wall, Facebook and billing managers. OnGotOneSignalIds runs at start-up and again from
 * OnUserCreated, so an id that came before an account existed is sent once there is one.
 * ShowWebpage and the pause and resume handlers share two static fields so a callback runs when
 * the player returns from a web view. CheckForReview drives a chain of rating and feedback dialogs
 * that ends in the caller's callback.
 */
using System;
using System.Collections.Generic;
using Helpshift;
using Prime31;
using LanbeTia.Unity.Json;
using TOPS.Plugins;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class Device
    {
        public const string IronSourceId = "YOUR_IRONSOURCE_APP_KEY";
        public const string StorePath = "market://details?id=com.example.mmaf";
        private static bool m_WebPagePaused;
        private static Action m_WebPageShown = null;

        public static string DeviceId
        {
            get { return GetDeviceId(); }
        }

        /// <summary>
        /// Must run after Game.Instance exists, because it subscribes to that instance's events.
        /// </summary>
        public static void Initialise()
        {
            Game.Instance.ApplicationResumed += OnAppResume;
            Game.Instance.ApplicationPaused += OnAppPause;

            Singleton<HelpshiftHandler>.Instance.Install();

            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

            IronSource.Agent.init(IronSourceId);
            GooglePlayGames.PlayGamesPlatform.Activate();

            OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", OnReceiveOneSignalMessage, false);
            OneSignal.GetIdsAvailable(OnGotOneSignalIds);

            OfferWallManager.CreateInstance();
            VideoAdManager.CreateInstance();
            FacebookManager.CreateInstance();
            BillingManager.CreateInstance();
        }

        public static void OnUserCreated()
        {
            OneSignal.GetIdsAvailable(OnGotOneSignalIds);
        }

        public static void ShowShareSheet(string imagePath)
        {
            EtceteraAndroid.shareImageWithNativeShareIntent(imagePath, "Choose an app to share via");
        }

        public static void SendEmail(string subject, string body)
        {
            EtceteraAndroid.showEmailComposer("support@studio.example", subject, body, false);
        }

        /// <summary>
        /// Only one page is tracked: while m_WebPageShown is set, later calls are ignored. It is
        /// cleared only in OnAppResume after a pause, so the callback runs on the first resume
        /// after a pause that came while the page was open. With a null callback nothing is
        /// tracked, and later calls are not blocked.
        /// </summary>
        public static void ShowWebpage(string url, Action callback = null)
        {
            if (m_WebPageShown == null)
            {
                m_WebPagePaused = false;
                m_WebPageShown = callback;
                EtceteraAndroid.showWebView(url);
            }
        }

        private static void OnWebPageLoaded(string result) {}

        private static void OnAppPause()
        {
            if (m_WebPageShown != null)
            {
                m_WebPagePaused = true;
            }
            
        }

        private static void OnAppResume()
        {
            if (m_WebPagePaused)
            {
                // The field is cleared before the callback runs, so the callback can open another
                // page with ShowWebpage.
                Action callback = m_WebPageShown;
                m_WebPageShown = null;
                callback.AttemptInvoke();
            }
        }

        public static void CheckForReview(Action<bool> callback)
        {

            // All five entries are evaluated before any check, so JustWon is read here and then
            // cleared below whether or not the prompt is shown. For example, a player with only 3
            // play sessions gets false.
            var attempts = new List<bool>
            {
                !GameState.User.FirstTime.Has(FirstTime.ReviewAsked),
                PrefabSingleton<TutorialManager>.Instance.IsComplete(),
                GameState.User.FirstTime.PlaySessions >= 4,
                GameState.Fighter.State.Wins >= 1,
                Singleton<CombatInfo>.Instance.JustWon
            };
            
            Singleton<CombatInfo>.Instance.JustWon = false;

            // ReviewAsked is recorded before any dialog opens. Accepting leads to the store rating
            // alert and declining leads to the feedback dialog. Both paths end in
            // OnHelpshiftCallback, which reports true.
            if (!attempts.Contains(false))
            {
                Action hsCallback = () => OnHelpshiftCallback(callback);
                GameState.User.FirstTime.Finish(FirstTime.ReviewAsked);
                Singleton<MMAFAnalytics>.Instance.RateApp();
                CheckForEnjoying(hsCallback, () => CheckForFeedback(hsCallback));
                return;
            }

            callback.AttemptInvoke(false);

        }

        private static void CheckForEnjoying(Action onAccept, Action onDecline)
        {
            var dialog = CanvasSingleton<Dialogger>.Instance.RateApp();
            dialog.SetTitle("review-enjoying");
            dialog.SetText("review-enjoying");
            dialog.BtnSecondary += ()=>
            {
                dialog.Close();
                onDecline.AttemptInvoke();
            };
            dialog.BtnPrimary += () =>
            {
                dialog.Close();
                MMAFAnalytics.OSRated(true);
                HelpshiftSdk.getInstance().showAlertToRateAppWithURL(StorePath);
                GameState.User.FirstTime.Finish(FirstTime.ReviewEnjoyed);
                onAccept.AttemptInvoke();
            };
        }

        private static void CheckForFeedback(Action callback)
        {
            var dialog = CanvasSingleton<Dialogger>.Instance.RateApp();
            dialog.SetText("review-feedback");
            // The two close handlers run in the order they were added, so the dialog closes before
            // callback runs.
            dialog.BtnClose += dialog.Close;
            dialog.BtnClose += callback;
            dialog.BtnPrimary += () =>
            {
                dialog.Close();
                HelpshiftSdk.getInstance().showConversation();
                callback.AttemptInvoke();           //On feedback
            };
        }

        private static void OnHelpshiftCallback(Action<bool> callback)
        {
            // Reports true half a second later through the HUD's WaitFor timer, not at once.
            MonoSingleton<SceneController>.Instance.Hud.WaitFor(0.5f, () => callback.AttemptInvoke(true));    //On open ask for review
        }

        /// <summary>
        /// Reads the Android ANDROID_ID through JNI: the current activity's ContentResolver is
        /// passed to Settings.Secure.getString. This works only on Android, where these Java
        /// classes exist.
        /// </summary>
        private static string GetDeviceId()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var contentResolver= currentActivity.Call<AndroidJavaObject>("getContentResolver");
            var secure = new AndroidJavaClass("android.provider.Settings$Secure");
            return secure.CallStatic<string>("getString", contentResolver, "android_id");
        }

        private static void OnGotOneSignalIds(string id, string pushToken)
        {
            var encodedId = id.EncodeStringToBase64();

            // The stored id is the Base64 form. It is written only after the server accepts it, so
            // a failed send is retried on the next id callback. A guest has no account to send it with.
            if(GameState.User != null && !string.IsNullOrEmpty(GameState.User.Id) && GameState.User.OneSignalId != encodedId)
            {
                Kimura.Instance.AddSocial(encodedId, "onesignal", () =>
                {
                    GameState.User.OneSignalId = encodedId;
                    // Cached so the accepted id is kept after a restart and is not sent again.
                    GameState.SaveToCache(false);
                }, () => Debug.Log("Failed to send onesignal id: " + encodedId));
            }
        }

        /// <summary>
        /// Logs the notification and passes its extra data to PushHandler.Handle. There, isActive
        /// decides whether a redirect is kept.
        /// </summary>
        private static void OnReceiveOneSignalMessage(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            Debug.Log("Message from Jordan: " + message);

            Debug.Log("######## Additional data ######");

            foreach (var key in additionalData.Keys)
            {
                Debug.Log("Key : " + key + " data : " + additionalData[key]);
            }

            Debug.Log("Is Active : " + isActive);

            PushHandler.Handle(additionalData, isActive);
        }

    }
}
