using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A tutorial event: the area it belongs to and, for an onboarding, the area it leads to.
    /// </summary>
    public class Tutorial : GameData, IDeserialisable
    {
        #region Properties
        public TutorialArea Area { get; private set; }
        public TutorialArea NextArea { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("area", obj => Area = obj.ToEnum<TutorialArea>());
            json.Try("next", obj => NextArea = obj.ToEnum<TutorialArea>());
        }
        #endregion
    }
}
