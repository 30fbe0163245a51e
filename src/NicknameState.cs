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
            this.Owned = new List<string>();
        }

        public NicknameState(FighterPreset preset) : this()
        {
            this.CurrentName = preset.Name;
        }

        public NicknameState(FighterInfo info) : this()
        {
            this.CurrentName = info.Name;
        }
        #endregion

        #region Properties
        public string CurrentName { get; private set; }

        /// <summary>The ids of the nicknames the fighter has been given.</summary>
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
            return new Dictionary<string, JsonObject> { { "n", this.CurrentName.ToJson() }, { "o", this.Owned.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("n", obj => this.CurrentName = obj.String);
            json.Try("o", obj => this.Owned = obj.ToListString());
        }
        #endregion
    }
}
