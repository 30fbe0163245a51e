using System;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Essentially makes no sense
    /// It is a specific info message that aligns the type explicitly as a message,
    /// but cannot be broken down system wide as a measure for the general messages
    /// are doing that.
    /// </summary>
    public class CustomInfoServerMessage : ServerMessage
    {
        public CustomInfoServerMessage()
        {
            Type = ServerMessageType.CustomInfo;
        }

        public string Title { get; private set; }
        public string ShortSummary { get; private set; }
        public string LongSummary { get; private set; }


        /// <summary>
        /// This message is only read, never serialised here. The language is checked once, while
        /// deserialising, so changing language afterwards does not reload the text.
        /// </summary>
        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);

            // Only Brazilian Portuguese and Spanish read suffixed keys ("BR", "ES"). Every other
            // language uses the plain keys.
            if (Localiser.Instance.GetLanguage() == LanguageType.BrazilianPortuguese)
            {
                //Use Brazilian fields.
                Title = json["titleBR"].String;
                ShortSummary = json["shortSummaryBR"].String;
                LongSummary = json["longSummaryBR"].String;
            }
            else if (Localiser.Instance.GetLanguage() == LanguageType.Spanish)
            {
                Title = json["titleES"].String;
                ShortSummary = json["shortSummaryES"].String;
                LongSummary = json["longSummaryES"].String;
            }
            else
            {
                Title = json["title"].String;
                ShortSummary = json["shortSummary"].String;
                LongSummary = json["longSummary"].String;
            }
        }
    }
}
