using System.Collections.Generic;
using System.Linq;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The computer's side: it makes every hand of its skills that its stamina pays for, weighs
    /// them with its <see cref="AiWeight"/> and draws one, the heavier hands the likelier as its
    /// difficulty is harder. Easiest favours the light hands, Rand draws evenly, Agressive weighs
    /// the skills without their secondaries and Fixed plays the first hand.
    /// </summary>
    public class ComputerAi : CombatAi
    {
        #region Fields
        public List<AiHand> m_Hands = new List<AiHand>();

        protected AiWeight m_Weight;
        protected AiType m_Difficulty;
        #endregion

        #region Constructors
        public ComputerAi(AiWeight weight)
        {
            m_Weight = weight;
        }
        #endregion

        #region Methods
        public void SetDifficulty(AiType type)
        {
            m_Difficulty = type;
        }

        public virtual List<Skill> ChooseMoves()
        {
            bool secondary = m_Difficulty != AiType.Agressive;
            double power = GetPower();
            var draw = new WeightedRandom<AiHand>();

            m_Hands = new List<AiHand>();
            foreach (var skills in Skills.GetPermutations())
            {
                if (skills.Sum(s => s.Stamina) <= Fighter.Stamina)
                {
                    var hand = new AiHand(skills, skills.Sum(s => s.CalculateWeight(m_Weight, true, secondary)), power);
                    m_Hands.Add(hand);
                    draw.Add(hand, hand.Chance);
                }
            }

            var chosen = m_Difficulty == AiType.Fixed ? null : draw.GetNext();
            m_Chosen = (chosen ?? m_Hands[0]).Skills;
            return m_Chosen;
        }

        private double GetPower()
        {
            switch (m_Difficulty)
            {
                case AiType.Hardest:
                case AiType.Calculating:
                    return 8d;
                case AiType.Hard:
                    return 3d;
                case AiType.Medium:
                case AiType.Agressive:
                    return 1d;
                case AiType.Easy:
                    return 0.5d;
                case AiType.Easiest:
                    return -2d;
                default:
                    return 0d;
            }
        }
        #endregion
    }
}
