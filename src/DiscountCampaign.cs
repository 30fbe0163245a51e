/*
 * Adds the discount percentage to the campaign's saved JSON under "percent" and reads it back
 * through the base class's extra-field hooks.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Takes a percentage off the price of its targets.
    /// </summary>
    public class DiscountCampaign : StockCampaign
    {
        #region Properties
        public int Percent { get; private set; }
        #endregion

        #region Methods
        protected override void SerialiseExtra(Dictionary<string, JsonObject> json)
        {
            json.Add("percent", Percent.ToJson());
        }

        protected override void DeserialiseExtra(JsonObject json)
        {
            json.Try("percent", obj => Percent = obj.ParseInt());
        }
        #endregion
    }
}
