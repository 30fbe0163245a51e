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
            States = new List<string>();
        }

        /// <summary>The moves of a fighter of the game, saved as this state saves.</summary>
        public SkillStateCollection(FighterInfo info) : this()
        {
            if (info.Skills != null)
            {
                Deserialise(info.Skills);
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
            if (!States.Contains(id))
            {
                States.Add(id);
                Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "s", States.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("s", obj => States = obj.ToListString());
        }
        #endregion
    }
}
