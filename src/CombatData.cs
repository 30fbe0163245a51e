using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The combat table: every skill of the game, and the computer AIs, whose weights are genomes
    /// saved under Data/AI/.
    /// </summary>
    public class CombatData : IDeserialisable
    {
        #region Constants
        private const string AiPath = "Data/AI/";
        #endregion

        #region Properties
        public List<Skill> Skills { get; private set; } = new List<Skill>();
        #endregion

        #region Methods
        /// <summary>
        /// An AI of the type for the fighter, weighing skills with the saved genome of that name:
        /// the thoughtful types read the opponent, the others draw from their hands.
        /// </summary>
        public ComputerAi CreateComputerAi(AiType type, MatchFighter fighter, string weights)
        {
            var weight = Utilities.LoadJson(AiPath + weights).To<GeneticAiInfo>().Weight;
            bool thoughtful = type >= AiType.Thoughtful && type <= AiType.HardThoughtful;
            var ai = thoughtful ? new ThoughtfulAi(weight) : new ComputerAi(weight);
            ai.Initialise(fighter);
            ai.SetDifficulty(type);
            return ai;
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("skills", obj => Skills = obj.ToList<Skill>());
        }
        #endregion
    }
}
