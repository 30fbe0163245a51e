/*
 * Keeps a fighter's owned ids as a list without duplicates: Add appends a new id and saves at
 * once, and the saved state holds the whole list under the key "o", which deserialising reads back
 * in one piece.
 */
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
            Owned = new List<string>();
        }
        #endregion

        #region Properties
        public List<string> Owned { get; private set; }
        #endregion

        #region Methods
        public void Add(string id)
        {
            // A repeated id neither grows the list nor starts another save.
            if (!Owned.Contains(id))
            {
                Owned.Add(id);
                Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "o", Owned.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("o", obj => Owned = obj.ToListString());
        }
        #endregion
    }
}
