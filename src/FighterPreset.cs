using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A ready-made start for a new fighter: its look (as the customise state is saved), its
    /// nickname and its team.
    /// </summary>
    public class FighterPreset : GameData, IDeserialisable
    {
        #region Properties
        public JsonObject Look { get; private set; }
        public string Team { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("look", obj => Look = obj);
            json.Try("team", obj => Team = obj.String);
        }
        #endregion
    }
}
