using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A star of a training session: the result an attempt must reach, and its text.
    /// </summary>
    public class TrainingObjective : IDeserialisable
    {
        #region Fields
        private string m_Summary;
        #endregion

        #region Properties
        public int Value { get; private set; }
        public string Summary { get { return Singleton<Localiser>.Instance.Localise(m_Summary, Value); } }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("summary", obj => m_Summary = obj.String);
            json.Try("value", obj => Value = obj.Int);
        }
        #endregion
    }
}
