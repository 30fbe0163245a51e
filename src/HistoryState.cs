/*
 * Keeps a fighter's history as one JSON object that is never read here, so deserialising stores it
 * as given and serialising returns it unchanged.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's past, kept as read.
    /// </summary>
    public class HistoryState : FighterSaveState
    {
        #region Fields
        private JsonObject m_History;
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            // With no history loaded yet, an empty dictionary is serialised in its place.
            return m_History ?? new Dictionary<string, JsonObject>().ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            m_History = json;
        }
        #endregion
    }
}
