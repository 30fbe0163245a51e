using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A training session played as a minigame: its type, the coach it is played with (the
    /// team's head coach when none), its timing, scoring and multipliers, the emotes of the
    /// player, and the numbered parameters each minigame reads in its own way.
    /// </summary>
    public class MinigameSession : TrainingSession
    {
        #region Fields
        private string m_CoachId;
        private Dictionary<int, float> m_Params = new Dictionary<int, float>();
        #endregion

        #region Properties
        public MinigameType Type { get; private set; }
        public FighterInfo Coach { get { return this.m_CoachId == null ? null : Singleton<Data>.Instance.Fighter.GetInfo(this.m_CoachId); } }
        public float InitialDelay { get; private set; }
        public float SessionTime { get; private set; }
        public int ScoreIncrement { get; private set; }

        /// <summary>The lowest multiplier, the one the game starts with.</summary>
        public int Multiplier { get; private set; } = 1;
        public int MaxMultiplier { get; private set; } = 1;
        public string SuccessEmote { get; private set; }
        public string FailEmote { get; private set; }
        #endregion

        #region Methods
        public int GetIntParam(int index, int defaultValue)
        {
            float value;
            return this.m_Params.TryGetValue(index, out value) ? (int)value : defaultValue;
        }

        public float GetFloatParam(int index, float defaultValue)
        {
            float value;
            return this.m_Params.TryGetValue(index, out value) ? value : defaultValue;
        }

        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);
            json.Try("type", obj => this.Type = obj.ToEnum<MinigameType>());
            json.Try("coach", obj => this.m_CoachId = obj.String);
            json.Try("delay", obj => this.InitialDelay = obj.Float);
            json.Try("time", obj => this.SessionTime = obj.Float);
            json.Try("score", obj => this.ScoreIncrement = obj.Int);
            json.Try("multiplier", obj => this.Multiplier = obj.Int);
            json.Try("max-multiplier", obj => this.MaxMultiplier = obj.Int);
            json.Try("success-emote", obj => this.SuccessEmote = obj.String);
            json.Try("fail-emote", obj => this.FailEmote = obj.String);
            json.Try("params", obj =>
            {
                foreach (var pair in obj.Object)
                {
                    this.m_Params[int.Parse(pair.Key)] = pair.Value.Float;
                }
            });
        }
        #endregion
    }
}
