/*
 * Keeps a list of scheduled notifications, with AddNotification allowing at most one per type, and
 * stores it as a JSON array under "n"; none of these methods call Save.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user's scheduled local notifications; the notification manager saves after changing
    /// them.
    /// </summary>
    public class NotificationStateCollection : UserSaveState
    {
        #region Fields
        private List<NotificationState> m_Notifications = new List<NotificationState>();
        #endregion

        #region Methods
        public List<NotificationState> GetNotifications()
        {
            return m_Notifications.Clone();
        }

        public bool HasNotification(NotificationType type)
        {
            return m_Notifications.Exists(n => n.Type == type);
        }

        /// <summary>
        /// Removes any notification of the same type first, so adding a type again replaces its
        /// earlier entry rather than adding a second one.
        /// </summary>
        public void AddNotification(NotificationType type, DateTime expireTime, int androidId)
        {
            m_Notifications.RemoveAll(n => n.Type == type);
            m_Notifications.Add(new NotificationState(type, expireTime, androidId));
        }

        public void RemoveNotification(NotificationType type)
        {
            m_Notifications.RemoveAll(n => n.Type == type);
        }

        /// <summary>
        /// Drops each notification whose time is at or before Game.Time, so one that is due exactly
        /// now counts as expired.
        /// </summary>
        public void RemoveExpired()
        {
            m_Notifications.RemoveAll(n => n.ExpireTime <= Game.Time);
        }

        public void ClearNotifications()
        {
            m_Notifications.Clear();
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "n", m_Notifications.ToJson() } }.ToJson();
        }

        /// <summary>
        /// Replaces the whole list when the key is present; without the key, the list stays as it
        /// was.
        /// </summary>
        public override void DeserialiseState(JsonObject json)
        {
            json.Try("n", obj => m_Notifications = obj.ToList<NotificationState>());
        }
        #endregion
    }
}
