/*
 * Holds one notification's type, fire time and platform id, and writes and reads them as a JSON
 * object under the keys "t", "e" and "a".
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A scheduled local notification: its type, when it fires and the platform's id for it.
    /// </summary>
    public class NotificationState : ISerialisable, IDeserialisable
    {
        #region Constructors
        /// <summary>
        /// Leaves every property at its default until Deserialise fills it.
        /// </summary>
        public NotificationState()
        {
        }

        public NotificationState(NotificationType type, DateTime expireTime, int androidId)
        {
            Type = type;
            ExpireTime = expireTime;
            AndroidId = androidId;
        }
        #endregion

        #region Properties
        public NotificationType Type { get; private set; }
        public DateTime ExpireTime { get; private set; }
        public int AndroidId { get; private set; }
        #endregion

        #region Methods
        public JsonObject Serialise()
        {
            // The type is stored as its integer value, so renumbering NotificationType would
            // change what saved data reads back as.
            return new Dictionary<string, JsonObject>
            {
                { "t", ((int)Type).ToJson() },
                { "e", ExpireTime.ToJson() },
                { "a", AndroidId.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            // A missing key leaves that property as it was.
            json.Try("t", obj => Type = obj.ToEnum<NotificationType>());
            json.Try("e", obj => ExpireTime = obj.ToDateTime());
            json.Try("a", obj => AndroidId = obj.Int);
        }
        #endregion
    }
}
