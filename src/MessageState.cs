/*
 * Stores a message's kind, status and string items, and builds its texts when asked. Each text is
 * the forced value when one is set, otherwise the localised key message-<kind>-<part> filled with
 * the matching summary argument. Serialise always writes id, kind, status and items, but writes
 * the five optional strings only when they are not null, so texts never forced stay null and fall
 * back to localisation.
 */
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
        /// <summary>
        /// Id stays null here; only the other constructor assigns one.
        /// </summary>
        public MessageState()
        {
            Items = new List<string>();
        }

        /// <summary>A new message, unread or already read.</summary>
        public MessageState(MessageAreaType type, bool unread) : this()
        {
            // The "N" format gives 32 hex digits without hyphens.
            Id = Guid.NewGuid().ToString("N");
            Type = type;
            Status = unread ? MessageStatus.Unread : MessageStatus.Read;
        }
        #endregion

        #region Properties
        public string Id { get; private set; }
        public MessageAreaType Type { get; private set; }
        public MessageStatus Status { get; private set; }
        public List<string> Items { get; private set; }
        /// <summary>
        /// The title passes no argument of its own, so it is the plain localised title unless
        /// forced.
        /// </summary>
        public string Name { get { return m_Name ?? Localise("title", null); } }
        /// <summary>
        /// For example, a Reward message with no forced short text looks up "message-reward-short"
        /// and fills it with the argument from SetShortSummary.
        /// </summary>
        public string ShortSummary { get { return m_Short ?? Localise("short", m_ShortArg); } }
        public string LongSummary { get { return m_Long ?? Localise("long", m_LongArg); } }
        #endregion

        #region Methods
        public void SetStatus(MessageStatus status)
        {
            Status = status;
        }

        /// <summary>Adds an item.</summary>
        public void SetItem(string item)
        {
            // This overload appends a single item to the current list.
            Items.Add(item);
        }

        /// <summary>Replaces the items.</summary>
        public void SetItem(List<string> items)
        {
            // This overload stores the given list itself in place of the current one.
            Items = items;
        }

        public void SetShortSummary(string summary)
        {
            // Sets only the argument used in the localised text; ForceShortSummary overrides the
            // whole text.
            m_ShortArg = summary;
        }

        public void SetLongSummary(string summary)
        {
            m_LongArg = summary;
        }

        public void ForceName(string name)
        {
            m_Name = name;
        }

        public void ForceShortSummary(string summary)
        {
            m_Short = summary;
        }

        public void ForceLongSummary(string summary)
        {
            m_Long = summary;
        }

        /// <summary>The reward that a reward message carries as its first item, or null.</summary>
        public RewardServerMessage GetRewardMessage()
        {
            // The first item is parsed from JSON on each call; other kinds, or a message with no
            // items, give null.
            return Type == MessageAreaType.Reward && Items.Count > 0 ? Items[0].ParseJson().To<RewardServerMessage>() : null;
        }

        /// <summary>
        /// The string argument is passed as one element even when null, so formatting always runs
        /// and a null argument fills {0} with empty text.
        /// </summary>
        private string Localise(string part, string arg)
        {
            return Singleton<Localiser>.Instance.Localise("message-" + Type.ToString().ToLower() + "-" + part, arg);
        }

        public JsonObject Serialise()
        {
            var json = new Dictionary<string, JsonObject>
            {
                { "id", Id.ToJson() },
                { "t", ((int)Type).ToJson() },
                { "s", ((int)Status).ToJson() },
                { "i", Items.ToJson() },
            };
            // Null strings are left out, keeping the JSON to the values actually set.
            Add(json, "sa", m_ShortArg);
            Add(json, "la", m_LongArg);
            Add(json, "n", m_Name);
            Add(json, "sh", m_Short);
            Add(json, "lo", m_Long);
            return json.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => Id = obj.String);
            json.Try("t", obj => Type = obj.ToEnum<MessageAreaType>());
            json.Try("s", obj => Status = obj.ToEnum<MessageStatus>());
            json.Try("i", obj => Items = obj.ToListString());
            json.Try("sa", obj => m_ShortArg = obj.String);
            json.Try("la", obj => m_LongArg = obj.String);
            json.Try("n", obj => m_Name = obj.String);
            json.Try("sh", obj => m_Short = obj.String);
            json.Try("lo", obj => m_Long = obj.String);
        }

        /// <summary>
        /// Adds the key only for a non-null value.
        /// </summary>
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
