using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The name a fighter goes by.
    /// </summary>
    public class NicknameState : FighterSaveState
    {
        #region Constructors
        public NicknameState()
        {
            this.CurrentName = string.Empty;
        }

        public NicknameState(FighterPreset preset)
        {
            this.CurrentName = preset.Name;
        }

        public NicknameState(FighterInfo info)
        {
            this.CurrentName = info.Name;
        }
        #endregion

        #region Properties
        public string CurrentName { get; private set; }
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "n", this.CurrentName.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("n", obj => this.CurrentName = obj.String);
        }
        #endregion
    }
}
