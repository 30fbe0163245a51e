using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The standalone tutorial run of an area, played once after the main tutorial.
    /// </summary>
    public class TutorialStandalone : GameData, IDeserialisable
    {
        #region Properties
        public TutorialArea Area { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("area", obj => Area = obj.ToEnum<TutorialArea>());
        }
        #endregion
    }
}
