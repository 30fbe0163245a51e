/*
 * Carries a message between two users along with the sender's name. Serialise nests type, sender,
 * name and recipient inside a data object, while Deserialise reads those keys from whatever object
 * it is given.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public class VersionMessage : ServerMessage
    {
        public VersionMessage()
        {
            Type = ServerMessageType.Version;
        }

        public VersionMessage(string recipientId, string username, string senderId) : base(ServerMessageType.Version)
        {
            RecipientId = recipientId;
            SenderId = senderId;
            Username = username;
        }

        #region Instance Variables
        /// <summary>
        /// The recipient of the info message
        /// </summary>
        public string RecipientId { get; private set; }

        /// <summary>
        /// The user that sent this library message to the server
        /// </summary>
        public string SenderId { get; private set; }

        /// <summary>
        /// The current user's username
        /// </summary>
        public string Username { get; private set; }
        #endregion

        #region Seriailse / Deserailse
        public override JsonObject Serialise()
        {
            Dictionary<string, JsonObject> dict = new Dictionary<string, JsonObject>();
            dict.Add("type", Type.ToString().ToJson());
            dict.Add("sender", SenderId.ToJson());
            dict.Add("name", Username.ToJson());
            dict.Add("recipient", RecipientId.ToJson());
            // The flat object is built first and then wrapped, giving an object whose only key is
            // data, holding type, sender, name and recipient.
            JsonObject message = dict.ToJson();

            dict = new Dictionary<string, JsonObject>();
            dict.Add("data", message);

            return dict.ToJson();
        }

        public override void Deserialise(JsonObject json)
        {
            // Keys are read at the top level of json, which matches the inner object built by
            // Serialise rather than the data wrapper around it; base.Deserialise reads type from
            // the same level.
            base.Deserialise(json);

            RecipientId = json["recipient"].String;
            SenderId = json["sender"].String;
            Username = json["name"].String;
        }
        #endregion
    }
}
