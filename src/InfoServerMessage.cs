using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Essentially makes no sense
    /// It is a specific info message that aligns the type explicitly as a message,
    /// but cannot be broken down system wide as a measure for the general messages
    /// are doing that.
    /// </summary>
    public class InfoServerMessage : ServerMessage
    {
        public InfoServerMessage()
        {
            Type = ServerMessageType.Info;
        }

        public string Message { get; private set; }

        /// <summary>
        /// This message is only read here. The text comes from the "msg" key, and Serialise falls
        /// back to the base, which writes only type and def.
        /// </summary>
        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);

            Message = json["msg"].String;
        }
    }
}
