using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A message in an inbox: its kind, status and items (ids, names or a reward's JSON). Its
    /// texts are the localised texts of its kind, filled with the summaries set, unless forced.
    /// </summary>
    public class MessageState : ISerialisable, IDeserialisable, IGameData
    {
        #region Fields
        private string m_ShortArg;
        private string m_LongArg;
        private string m_Name;
        private string m_Short;
        private string m_Long;
        #endregion

        #region Constructors
        public MessageState()
        {
            this.Items = new List<string>();
        }

        /// <summary>A new message, unread or already read.</summary>
        public MessageState(MessageAreaType type, bool unread) : this()
        {
            this.Id = Guid.NewGuid().ToString("N");
            this.Type = type;
            this.Status = unread ? MessageStatus.Unread : MessageStatus.Read;
        }
        #endregion

        #region Properties
        public string Id { get; private set; }
        public MessageAreaType Type { get; private set; }
        public MessageStatus Status { get; private set; }
        public List<string> Items { get; private set; }
        public string Name { get { return this.m_Name ?? this.Localise("title", null); } }
        public string ShortSummary { get { return this.m_Short ?? this.Localise("short", this.m_ShortArg); } }
        public string LongSummary { get { return this.m_Long ?? this.Localise("long", this.m_LongArg); } }
        #endregion

        #region Methods
        public void SetStatus(MessageStatus status)
        {
            this.Status = status;
        }

        /// <summary>Adds an item.</summary>
        public void SetItem(string item)
        {
            this.Items.Add(item);
        }

        /// <summary>Replaces the items.</summary>
        public void SetItem(List<string> items)
        {
            this.Items = items;
        }

        public void SetShortSummary(string summary)
        {
            this.m_ShortArg = summary;
        }

        public void SetLongSummary(string summary)
        {
            this.m_LongArg = summary;
        }

        public void ForceName(string name)
        {
            this.m_Name = name;
        }

        public void ForceShortSummary(string summary)
        {
            this.m_Short = summary;
        }

        public void ForceLongSummary(string summary)
        {
            this.m_Long = summary;
        }

        /// <summary>The reward that a reward message carries as its first item, or null.</summary>
        public RewardServerMessage GetRewardMessage()
        {
            return this.Type == MessageAreaType.Reward && this.Items.Count > 0 ? this.Items[0].ParseJson().To<RewardServerMessage>() : null;
        }

        private string Localise(string part, string arg)
        {
            return Singleton<Localiser>.Instance.Localise("message-" + this.Type.ToString().ToLower() + "-" + part, arg);
        }

        public JsonObject Serialise()
        {
            var json = new Dictionary<string, JsonObject>
            {
                { "id", this.Id.ToJson() },
                { "t", ((int)this.Type).ToJson() },
                { "s", ((int)this.Status).ToJson() },
                { "i", this.Items.ToJson() },
            };
            this.Add(json, "sa", this.m_ShortArg);
            this.Add(json, "la", this.m_LongArg);
            this.Add(json, "n", this.m_Name);
            this.Add(json, "sh", this.m_Short);
            this.Add(json, "lo", this.m_Long);
            return json.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => this.Id = obj.String);
            json.Try("t", obj => this.Type = obj.ToEnum<MessageAreaType>());
            json.Try("s", obj => this.Status = obj.ToEnum<MessageStatus>());
            json.Try("i", obj => this.Items = obj.ToListString());
            json.Try("sa", obj => this.m_ShortArg = obj.String);
            json.Try("la", obj => this.m_LongArg = obj.String);
            json.Try("n", obj => this.m_Name = obj.String);
            json.Try("sh", obj => this.m_Short = obj.String);
            json.Try("lo", obj => this.m_Long = obj.String);
        }

        private void Add(Dictionary<string, JsonObject> json, string key, string value)
        {
            if (value != null)
            {
                json.Add(key, value.ToJson());
            }
        }
        #endregion
    }
}
