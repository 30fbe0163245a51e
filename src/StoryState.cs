using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Where a fighter stands on the story map: the id of its current node.
    /// </summary>
    public class StoryState : FighterSaveState
    {
        #region Properties
        public string Current { get; private set; }
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>();
            if (!string.IsNullOrEmpty(Current))
            {
                json.Add("c", Current.ToJson());
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("c", obj => Current = obj.String);
        }
        #endregion
    }
}
