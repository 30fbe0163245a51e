// Plain stand-in of Prime31's Etcetera plugin for Android: share, e-mail and web view are recorded
// and printed; local notifications are kept in a list until cancelled. The app is opened from a
// notification only by a test's own call to launchFromNotification.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        static int s_LastId;
        static string s_LaunchPayload;

        /// <summary>What the plugin was asked to show, in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        /// <summary>The notifications scheduled and not yet cancelled or opened.</summary>
        public static readonly List<AndroidNotificationConfiguration> Scheduled = new List<AndroidNotificationConfiguration>();

        public static void shareImageWithNativeShareIntent(string pathToImage, string chooserText)
        {
            StandIn.Record(Sent, "Etcetera", "share(" + pathToImage + ")");
        }

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            StandIn.Record(Sent, "Etcetera", "email(" + toAddress + ", " + subject + ")");
        }

        public static void showWebView(string url)
        {
            StandIn.Record(Sent, "Etcetera", "webView(" + url + ")");
        }

        /// <summary>Returns the notification's request code, which cancels it.</summary>
        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            config.requestCode = ++s_LastId;
            Scheduled.Add(config);
            StandIn.Record(Sent, "Etcetera", "notification(" + config.requestCode + ", " + config.title + ", " + config.secondsFromNow + "s)");
            return config.requestCode;
        }

        public static void cancelNotification(int notificationId)
        {
            Scheduled.RemoveAll(n => n.requestCode == notificationId);
        }

        public static void cancelAllNotifications()
        {
            Scheduled.Clear();
        }

        /// <summary>Reports the extra data of the notification the app was opened from, if any.</summary>
        public static void checkForNotifications()
        {
            var payload = s_LaunchPayload;
            s_LaunchPayload = null;
            if (payload != null)
            {
                EtceteraAndroidManager.RaiseNotification(payload);
            }
        }

        /// <summary>Not of the SDK: a test's call, the player opens the app from a scheduled notification.</summary>
        public static void launchFromNotification(int notificationId)
        {
            var config = Scheduled.Find(n => n.requestCode == notificationId);
            Scheduled.Remove(config);
            s_LaunchPayload = config == null ? null : config.extraData ?? string.Empty;
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> notificationReceivedEvent;

        internal static void RaiseNotification(string extraData)
        {
            notificationReceivedEvent?.Invoke(extraData);
        }
    }

    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string smallIcon;
        public string largeIcon;
        public string extraData;
        public int requestCode;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }
}
