using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The equipment a fighter owns, by the ids of its variations.
    /// </summary>
    public class EquipmentState : FighterSaveState
    {
        #region Constructors
        public EquipmentState()
        {
            this.Owned = new List<string>();
        }
        #endregion

        #region Properties
        public List<string> Owned { get; private set; }
        #endregion

        #region Methods
        public void Add(string id)
        {
            if (!this.Owned.Contains(id))
            {
                this.Owned.Add(id);
                this.Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "o", this.Owned.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("o", obj => this.Owned = obj.ToListString());
        }
        #endregion
    }
}
