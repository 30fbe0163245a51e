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
            this.Max = 1;
            this.Linked = new List<string>();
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
            json.Try("id", obj => this.m_Id = obj.String);
            json.Try("name", obj => this.m_Name = obj.String);
            json.Try("max", obj => this.Max = obj.Double);
            json.Try("session", obj => this.Session = obj.String);
            json.Try("linked", obj => this.Linked = obj.ToListString());
            json.Try("google", obj => this.GoogleId = obj.String);
            json.Try("apple", obj => this.AppleId = obj.String);
        }
        #endregion
    }
}
