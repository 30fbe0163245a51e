/*
 * Keeps one inbox's messages. Callers read them through a clone of the list, while AddMessage and
 * SetStatus change them and then raise MessagesUpdated. The state is saved as the list's JSON
 * under "m" and read back by replacing the list.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// An inbox of messages, the user's or a fighter's.
    /// </summary>
    public class MessageStateCollection : HybridSaveState
    {
        #region Fields
        private List<MessageState> m_Messages = new List<MessageState>();
        #endregion

        #region Events
        /// <summary>Raised when a message is added or changes.</summary>
        public event Action MessagesUpdated = delegate { };
        #endregion

        #region Properties
        public List<MessageState> Messages { get { return m_Messages.Clone(); } }
        #endregion

        #region Methods
        public void AddMessage(MessageState message, bool save)
        {
            m_Messages.Add(message);
            // Saving is optional here, but the event is always raised.
            if (save)
            {
                Save();
            }
            MessagesUpdated();
        }

        public void ClaimMessage(string id)
        {
            SetStatus(id, MessageStatus.Claimed);
        }

        /// <summary>Sets a message's status (read, claimed) and saves it.</summary>
        public void SetStatus(string id, MessageStatus status)
        {
            // An unknown id does nothing: no save and no event.
            var message = m_Messages.FindById(id);
            if (message != null)
            {
                message.SetStatus(status);
                Save();
                MessagesUpdated();
            }
        }

        /// <summary>The messages not yet read or claimed.</summary>
        public int UnreadCount()
        {
            // Unclaimed counts too. For example, one read, one unread and one unclaimed message
            // give 2.
            return m_Messages.FindAll(m => m.Status == MessageStatus.Unread || m.Status == MessageStatus.Unclaimed).Count;
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "m", m_Messages.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            // Replaces the whole list rather than merging into it.
            json.Try("m", obj => m_Messages = obj.ToList<MessageState>());
        }
        #endregion
    }
}
