/*
 * Singleton front end that keeps the user's stored notification records in step with the platform
 * scheduler. Construct always installs the Google implementation. Because the platform layer here
 * only cancels everything at once, cancelling one type clears all platform notifications and
 * reschedules the remaining records with their time left. Records are added only when
 * Prefs.AllowNotify is set.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class NotificationManager : Singleton<NotificationManager>
    {
        private LocalNotificationManager m_Local;

        public NotificationManager()
        {

        }

        protected override void Construct()
        {
            m_Local = new GoogleLocalNotificationManager();
        }

        public void CheckForNotificationData()
        {
            // Clears both the platform schedule and the stored records without saving, then checks
            // for delivered notification data.
            CancelAllLocalNotifications(false);
            m_Local.CheckForNotificationData();
        }

        public void ScheduleLocal(NotificationType type, long duration)
        {
            if (GameState.User.Notifications.HasNotification(type))
            {
                CancelLocalNotification(type, false);
            }

            AddNotification(type, duration);
            GameState.SaveToCache(false);
        }

        public void CancelAllLocals()
        {
            CancelAllLocalNotifications(true);
        }

        public void CancelLocalNotification(NotificationType type, bool save)
        {
            Debug.Log("Cancelling " + type);

            // Everything is cancelled here, so the records that remain are rescheduled in the loop
            // below.
            m_Local.CancelAllNotifications();

            GameState.User.Notifications.RemoveNotification(type);
            GameState.User.Notifications.RemoveExpired();

            var all = GameState.User.Notifications.GetNotifications();
            for (int i = 0; i < all.Count; i++)
            {
                // A record that expires 90.7 seconds from now is scheduled again with a duration
                // of 90, because the cast truncates the fraction.
                TimeSpan span = all[i].ExpireTime.TimeRemaining();
                AddNotification(all[i].Type, (long)span.TotalSeconds);
            }
            
            if (save)
            {
                GameState.SaveToCache(false);
            }
        }

        private void CancelAllLocalNotifications(bool save)
        {
            m_Local.CancelAllNotifications();
            GameState.User.Notifications.ClearNotifications();

            if (save)
            {
                GameState.SaveToCache(false);
            }
        }

        private void AddNotification(NotificationType type, long duration)
        {
            if (Prefs.AllowNotify)
            {
                // The expiry is measured from Game.Time, and the returned id is stored so that
                // CancelAllNotifications can cancel it later.
                DateTime expire = Game.Time.AddSeconds(duration);

                int androidId = m_Local.ScheduleNotification(type, duration);
                Debug.Log("ID : " + androidId + " expire : " + expire + " Type : " + type.ToString());
                GameState.User.Notifications.AddNotification(type, expire, androidId);
            }
        }
    }
}
