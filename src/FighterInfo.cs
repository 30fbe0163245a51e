using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter defined by the game (a coach, a rival): its level, team, disciplines and name,
    /// and its look, moves, deck and training written as the fighter's own states are saved.
    /// </summary>
    public class FighterInfo : GameData, IDeserialisable
    {
        #region Constructors
        public FighterInfo()
        {
            Level = 1;
            Disciplines = new List<Discipline>();
        }
        #endregion

        #region Properties
        public int Level { get; private set; }
        public string Team { get; private set; }
        public List<Discipline> Disciplines { get; private set; }
        public JsonObject Look { get; private set; }
        public JsonObject Skills { get; private set; }
        public JsonObject Deck { get; private set; }
        public JsonObject Training { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("level", obj => Level = obj.Int);
            json.Try("team", obj => Team = obj.String);
            json.Try("disciplines", obj => Disciplines = obj.ToListEnum<Discipline>());
            json.Try("look", obj => Look = obj);
            json.Try("skills", obj => Skills = obj);
            json.Try("deck", obj => Deck = obj);
            json.Try("training", obj => Training = obj);
        }
        #endregion
    }
}
