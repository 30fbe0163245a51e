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
        public NotificationState()
        {
        }

        public NotificationState(NotificationType type, DateTime expireTime, int androidId)
        {
            this.Type = type;
            this.ExpireTime = expireTime;
            this.AndroidId = androidId;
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
            return new Dictionary<string, JsonObject>
            {
                { "t", ((int)this.Type).ToJson() },
                { "e", this.ExpireTime.ToJson() },
                { "a", this.AndroidId.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("t", obj => this.Type = obj.ToEnum<NotificationType>());
            json.Try("e", obj => this.ExpireTime = obj.ToDateTime());
            json.Try("a", obj => this.AndroidId = obj.Int);
        }
        #endregion
    }
}
