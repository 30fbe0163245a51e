using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// An achievement: the training sessions it counts (any when no session is named), the count
    /// that completes it, the achievements it opens once complete, and its store ids.
    /// </summary>
    public class Achievement : GameData, IDeserialisable
    {
        #region Constructors
        public Achievement()
        {
            Max = 1;
            Linked = new List<string>();
        }
        #endregion

        #region Properties
        public double Max { get; private set; }
        public string Session { get; private set; }
        public List<string> Linked { get; private set; }
        public string GoogleId { get; private set; }
        public string AppleId { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("max", obj => Max = obj.Double);
            json.Try("session", obj => Session = obj.String);
            json.Try("linked", obj => Linked = obj.ToListString());
            json.Try("google", obj => GoogleId = obj.String);
            json.Try("apple", obj => AppleId = obj.String);
        }
        #endregion
    }
}
