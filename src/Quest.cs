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
            Target = 1;
            Rewards = new List<Reward>();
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
        public bool IsComplete { get { return Progress >= Target; } }
        #endregion

        #region Methods
        /// <summary>Marks the quest claimed; its rewards are given by whoever shows them.</summary>
        public void Claim()
        {
            IsClaimed = true;
            GameState.SaveToCache(false);
        }

        /// <summary>Sets the progress from the followed count.</summary>
        public void Track(int value)
        {
            Progress = value;
        }

        public JsonObject Serialise()
        {
            return new Dictionary<string, JsonObject>
            {
                { "id", m_Id.ToJson() },
                { "name", m_Name.ToJson() },
                { "rewards", Rewards.Extract(r => new Dictionary<string, JsonObject> { { "id", r.Id.ToJson() }, { "type", r.Type.ToString().ToJson() }, { "value", r.Value.ToJson() } }.ToJson()).ToJson() },
                { "p", Progress.ToJson() },
                { "t", Target.ToJson() },
                { "vip", IsVip.ToJson() },
                { "c", IsClaimed.ToJson() },
                { "stat", Stat.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("rewards", obj => Rewards = obj.ToList<Reward>());
            json.Try("p", obj => Progress = obj.Int);
            json.Try("t", obj => Target = obj.Int);
            json.Try("vip", obj => IsVip = obj.Boolean);
            json.Try("c", obj => IsClaimed = obj.Boolean);
            json.Try("stat", obj => Stat = obj.String);
        }
        #endregion
    }
}
