using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The ids of the moves a fighter has collected.
    /// </summary>
    public class SkillStateCollection : FighterSaveState
    {
        #region Constructors
        public SkillStateCollection()
        {
            this.States = new List<string>();
        }

        /// <summary>The moves of a fighter of the game, saved as this state saves.</summary>
        public SkillStateCollection(FighterInfo info) : this()
        {
            if (info.Skills != null)
            {
                this.Deserialise(info.Skills);
            }
        }
        #endregion

        #region Properties
        public List<string> States { get; private set; }
        #endregion

        #region Methods
        /// <summary>Collects the move, once.</summary>
        public void Add(string id)
        {
            if (!this.States.Contains(id))
            {
                this.States.Add(id);
                this.Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "s", this.States.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("s", obj => this.States = obj.ToListString());
        }
        #endregion
    }
}
