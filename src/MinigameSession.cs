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
        public FighterInfo Coach { get { return m_CoachId == null ? null : Singleton<Data>.Instance.Fighter.GetInfo(m_CoachId); } }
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
            return m_Params.TryGetValue(index, out value) ? (int)value : defaultValue;
        }

        public float GetFloatParam(int index, float defaultValue)
        {
            float value;
            return m_Params.TryGetValue(index, out value) ? value : defaultValue;
        }

        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);
            json.Try("type", obj => Type = obj.ToEnum<MinigameType>());
            json.Try("coach", obj => m_CoachId = obj.String);
            json.Try("delay", obj => InitialDelay = obj.Float);
            json.Try("time", obj => SessionTime = obj.Float);
            json.Try("score", obj => ScoreIncrement = obj.Int);
            json.Try("multiplier", obj => Multiplier = obj.Int);
            json.Try("max-multiplier", obj => MaxMultiplier = obj.Int);
            json.Try("success-emote", obj => SuccessEmote = obj.String);
            json.Try("fail-emote", obj => FailEmote = obj.String);
            json.Try("params", obj =>
            {
                foreach (var pair in obj.Object)
                {
                    m_Params[int.Parse(pair.Key)] = pair.Value.Float;
                }
            });
        }
        #endregion
    }
}
