/*
 * Base for server messages: it holds the message type and an optional default value, writes them
 * under type and def, and reads them back in Deserialise. Subclasses call Deserialise first and
 * then read their own keys.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public class ServerMessage : ISerialisable, IDeserialisable
    {
        public ServerMessage()
        { }

        public ServerMessage(ServerMessageType type)
        {
            Type = type;

            DefaultValue = string.Empty;
        }

        #region Instance Variables
        /// <summary>
        /// The message type
        /// </summary>
        public ServerMessageType Type { get; protected set; }

        /// <summary>
        /// A default value that can be attributed to the result of given messages
        /// </summary>
        public string DefaultValue { get; set; }
        #endregion

        #region Matching
        public virtual JsonObject Serialise()
        {
            Dictionary<string, JsonObject> dict = new Dictionary<string, JsonObject>();
            dict.Add("type", Type.ToString().ToJson());

            // def is written only when DefaultValue differs from string.Empty.
            if (DefaultValue != string.Empty)
            {
                dict.Add("def", DefaultValue.ToJson());
            }

            return dict.ToJson();
        }

        public virtual void Deserialise(JsonObject json)
        {
            json.Try("type", obj =>
            {
                // A type string that names no ServerMessageType member is ignored, so Type keeps
                // the value the subclass constructor set.
                if (Utilities.IsEnum<ServerMessageType>(obj.String))
                {
                    Type = obj.String.ParseEnum<ServerMessageType>(false);
                }
            });

            // If def is not read, DefaultValue keeps whatever value it had before.
            json.Try("def", obj => { DefaultValue = obj.String; });
        }
        #endregion
    }
}
