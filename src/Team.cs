using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A gym team: its brand and its head coach.
    /// </summary>
    public class Team : GameData, IDeserialisable
    {
        #region Fields
        private string m_HeadCoach;
        #endregion

        #region Properties
        public Brand Brand { get; private set; }

        /// <summary>The coach's fighter, from the fighter table.</summary>
        public FighterInfo HeadCoach { get { return Data.Instance.Fighter.GetInfo(m_HeadCoach); } }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("brand", obj => Brand = obj.ToEnum<Brand>());
            json.Try("coach", obj => m_HeadCoach = obj.String);
        }
        #endregion
    }
}
