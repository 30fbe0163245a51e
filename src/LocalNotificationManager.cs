/*
 * Schedules and cancels local notifications behind an abstract base, with platform subclasses
 * doing the actual scheduling. The base turns a NotificationType into a key "local-<lowercased
 * name>" and looks up text as "<key>-<suffix>". DeviceLocalNotificationManager resolves the
 * subtitle and passes key and subtitle to a platform override. The Google subclass adds title and
 * ticker, builds an Android configuration and returns the scheduler's integer id. The editor
 * variant schedules nothing and returns 0.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public abstract class DeviceLocalNotificationManager : LocalNotificationManager
    {
        protected DeviceLocalNotificationManager()
        {

        }

        /// <summary>
        /// The subtitle is looked up here for every device subclass, so an override receives it
        /// already localised and only resolves any extra fields it needs.
        /// </summary>
        public override int ScheduleNotification(NotificationType type, long duration)
        {
            string baseKey = GetKey(type);
            string subtitle = LocaliseText(baseKey, "subtitle");

            return ScheduleNotification(baseKey, subtitle, duration);
        }

        protected abstract int ScheduleNotification(string baseKey, string subtitle, long duration);
    }

    public class EditorLocalNotificationManager : LocalNotificationManager
    {
        public EditorLocalNotificationManager()
        {

        }

        public override int ScheduleNotification(NotificationType type, long duration)
        {
            // Returns 0 as the id because nothing is scheduled in the editor.
            return 0;
        }

        public override void CancelAllNotifications()
        {

        }
    }

    public class GoogleLocalNotificationManager : DeviceLocalNotificationManager
    {
        public GoogleLocalNotificationManager()
        {
            
        }

        protected override int ScheduleNotification(string baseKey, string subtitle, long duration)
        {
            string title = LocaliseText(baseKey, "title");
            string ticker = LocaliseText(baseKey, "ticker");

            var notification = new AndroidNotificationConfiguration(duration, title, subtitle, ticker);

            notification.largeIcon = "ic_onesignal_large_icon_default";
            notification.smallIcon = "ic_stat_onesignal_default";

            // The base key is attached as extra data, so the notification carries which type it
            // was.
            notification.extraData = baseKey;

            Debug.Log("Scheduling notification : " + title + " : " + subtitle + " : " + ticker + " : " + duration);

            return EtceteraAndroid.scheduleNotification(notification);
        }

        /// <summary>
        /// Cancels each Android id recorded in the user's stored notifications, then asks the
        /// plugin to cancel everything.
        /// </summary>
        public override void CancelAllNotifications()
        {
            List<NotificationState> notifications = GameState.User.Notifications.GetNotifications();

            notifications.ForEach(n => EtceteraAndroid.cancelNotification(n.AndroidId));

            EtceteraAndroid.cancelAllNotifications();
        }

        public override void CheckForNotificationData()
        {
            // Removing the handler before adding it keeps a single subscription even if this is
            // called repeatedly.
            EtceteraAndroidManager.notificationReceivedEvent -= NotificationEvent;
            EtceteraAndroidManager.notificationReceivedEvent += NotificationEvent;

            EtceteraAndroid.checkForNotifications();
        }

        private void NotificationEvent(string payload)
        {
            // The handler unsubscribes itself, so it runs at most once for each call to
            // CheckForNotificationData.
            EtceteraAndroidManager.notificationReceivedEvent -= NotificationEvent;
            
            if (!string.IsNullOrEmpty(payload))
            {
                Singleton<MMAFAnalytics>.Instance.Notification(payload);
            }
        }
    }

    public abstract class LocalNotificationManager
    {
        protected LocalNotificationManager()
        {

        }

        public abstract int ScheduleNotification(NotificationType type, long duration);
        public abstract void CancelAllNotifications();

        public virtual void CheckForNotificationData()
        {

        }

        protected static string LocaliseText(string baseKey, string suffix)
        {
            string messageKey = baseKey + "-" + suffix;
            return Singleton<Localiser>.Instance.Localise(messageKey);
        }

        /// <summary>
        /// For example, a type named Daily gives "local-daily", and LocaliseText then looks up
        /// "local-daily-title".
        /// </summary>
        protected static string GetKey(NotificationType type)
        {
            string name = type.ToString().ToLower();
            return "local-" + name;
        }
    }
}
