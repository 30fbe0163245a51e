using System.Collections.Generic;
using System.Linq;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A computer side that reads the opponent's choice, seeing each chosen skill with a chance
    /// set by its difficulty: a defence is worth more for each seen attack on its targets, an
    /// attack less for each seen defence of them. It plays the skills left worth something, the
    /// best first, while its stamina pays.
    /// </summary>
    public class ThoughtfulAi : ComputerAi
    {
        #region Fields
        public List<SkillHolder> m_MyHolders;
        #endregion

        #region Constructors
        public ThoughtfulAi(AiWeight weight) : base(weight)
        {
        }
        #endregion

        #region Methods
        public override List<Skill> ChooseMoves()
        {
            int notice = m_Difficulty == AiType.HardThoughtful ? 100 : m_Difficulty == AiType.EasyThoughtful ? 33 : 66;
            var seen = m_Opponent == null ? new List<Skill>() : m_Opponent.m_Chosen.FindAll(s => Utilities.GetRandomBool(notice));

            m_MyHolders = new List<SkillHolder>();
            foreach (var skill in Skills)
            {
                var holder = new SkillHolder(skill, skill.CalculateWeight(m_Weight));
                holder.Linked = seen.FindAll(s => s.Move.Targets.Exists(skill.HasTarget)).Extract(s => new SkillHolder(s, s.CalculateWeight(m_Weight)));
                int sign = skill.Move.Category == Category.Defence ? 1 : -1;
                holder.ChoiceWeight = holder.Weight + (sign * holder.Linked.Sum(l => l.Weight));
                m_MyHolders.Add(holder);
            }

            var best = m_MyHolders.OrderByDescending(h => h.ChoiceWeight).ToList();
            int stamina = Fighter.Stamina;
            m_Chosen = new List<Skill>();
            foreach (var holder in best)
            {
                if (holder.ChoiceWeight > 0 && holder.Skill.Stamina <= stamina)
                {
                    m_Chosen.Add(holder.Skill);
                    stamina -= holder.Skill.Stamina;
                }
            }
            return m_Chosen;
        }
        #endregion
    }
}
