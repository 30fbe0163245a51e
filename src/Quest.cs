using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A quest the user holds: its rewards, its progress towards its target, and whether it is the
    /// VIP quest and has been claimed.
    /// </summary>
    public class Quest : GameData, ISerialisable, IDeserialisable
    {
        #region Constructors
        public Quest()
        {
            this.Target = 1;
            this.Rewards = new List<Reward>();
        }
        #endregion

        #region Properties
        public List<Reward> Rewards { get; private set; }
        public int Progress { get; private set; }
        public int Target { get; private set; }
        public bool IsVip { get; private set; }
        public bool IsClaimed { get; private set; }

        /// <summary>The game-state count the quest follows (see <see cref="QuestTracker"/>).</summary>
        public string Stat { get; private set; }
        public bool IsComplete { get { return this.Progress >= this.Target; } }
        #endregion

        #region Methods
        /// <summary>Marks the quest claimed; its rewards are given by whoever shows them.</summary>
        public void Claim()
        {
            this.IsClaimed = true;
            GameState.SaveToCache(false);
        }

        /// <summary>Sets the progress from the followed count.</summary>
        public void Track(int value)
        {
            this.Progress = value;
        }

        public JsonObject Serialise()
        {
            return new Dictionary<string, JsonObject>
            {
                { "id", this.m_Id.ToJson() },
                { "name", this.m_Name.ToJson() },
                { "rewards", this.Rewards.Extract(r => new Dictionary<string, JsonObject> { { "id", r.Id.ToJson() }, { "type", r.Type.ToString().ToJson() }, { "value", r.Value.ToJson() } }.ToJson()).ToJson() },
                { "p", this.Progress.ToJson() },
                { "t", this.Target.ToJson() },
                { "vip", this.IsVip.ToJson() },
                { "c", this.IsClaimed.ToJson() },
                { "stat", this.Stat.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => this.m_Id = obj.String);
            json.Try("name", obj => this.m_Name = obj.String);
            json.Try("rewards", obj => this.Rewards = obj.ToList<Reward>());
            json.Try("p", obj => this.Progress = obj.Int);
            json.Try("t", obj => this.Target = obj.Int);
            json.Try("vip", obj => this.IsVip = obj.Boolean);
            json.Try("c", obj => this.IsClaimed = obj.Boolean);
            json.Try("stat", obj => this.Stat = obj.String);
        }
        #endregion
    }
}
