using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The equipment a fighter owns, kept as read.
    /// </summary>
    public class EquipmentState : FighterSaveState
    {
        #region Fields
        private JsonObject m_Items;
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            return this.m_Items ?? new Dictionary<string, JsonObject>().ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            this.m_Items = json;
        }
        #endregion
    }
}
