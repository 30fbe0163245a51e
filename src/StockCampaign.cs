/*
 * Stores a shop campaign's type, target and end time as JSON and reads them back. Subclasses add
 * their own fields through the two virtual hooks. Serialise and Deserialise call these hooks after
 * handling the shared keys, so an override already sees the base fields set.
 */
using System;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A change to the shop's stock for a while, aimed at a scope (all, a brand, a product...)
    /// and the id of its target.
    /// </summary>
    public abstract class StockCampaign : ISerialisable, IDeserialisable
    {
        #region Properties
        public StockCampaignType Type { get; private set; }
        public string Target { get; private set; }
        public DateTime End { get; private set; }
        /// <summary>
        /// A campaign is active only while the game time is before End. If "end" was never read,
        /// End stays DateTime.MinValue and the campaign is never active.
        /// </summary>
        public bool IsActive { get { return Game.Time < End; } }
        #endregion

        #region Methods
        public JsonObject Serialise()
        {
            var json = new System.Collections.Generic.Dictionary<string, JsonObject>
            {
                { "type", Type.ToString().ToJson() },
                { "target", Target.ToJson() },
                { "end", End.ToJson() }
            };
            SerialiseExtra(json);
            return json.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            // Try skips missing keys, so an absent field keeps its previous value.
            json.Try("type", obj => Type = obj.ToEnum<StockCampaignType>());
            json.Try("target", obj => Target = obj.String);
            json.Try("end", obj => End = obj.ToDateTime());
            DeserialiseExtra(json);
        }

        protected virtual void SerialiseExtra(System.Collections.Generic.Dictionary<string, JsonObject> json)
        {
        }

        protected virtual void DeserialiseExtra(JsonObject json)
        {
        }
        #endregion
    }
}
