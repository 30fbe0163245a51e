using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The side of a fighter in combat: its hand of skills for the current state (offence or
    /// defence) and the skills chosen from it. Linked to the other side's AI, whose choice it can
    /// read.
    /// </summary>
    public class CombatAi
    {
        #region Constants
        protected const int HandSize = 3;
        #endregion

        #region Fields
        public List<Skill> m_Chosen = new List<Skill>();

        protected CombatAi m_Opponent;
        protected Category m_State;
        #endregion

        #region Properties
        public MatchFighter Fighter { get; private set; }
        public List<Skill> Skills { get; private set; } = new List<Skill>();
        #endregion

        #region Methods
        public void Initialise(MatchFighter fighter)
        {
            Fighter = fighter;
            Skills = new List<Skill>();
            m_Chosen = new List<Skill>();
        }

        public void SetOpponent(CombatAi opponent)
        {
            m_Opponent = opponent;
        }

        public void SetState(Category state)
        {
            m_State = state;
        }

        public void SetSkills(List<Skill> skills)
        {
            Skills = skills;
        }

        public void SetChosen(List<Skill> chosen)
        {
            m_Chosen = chosen;
        }

        /// <summary>
        /// A hand of the current state's skills: the first ones of the fighter's deck, or else a
        /// random draw from every skill of the game.
        /// </summary>
        public List<Skill> GetSkills(bool fromDeck)
        {
            var skills = (fromDeck ? Fighter.Skills : Data.Instance.Combat.Skills).ByCategory(m_State);
            if (!fromDeck)
            {
                skills = skills.Shuffle();
            }
            return skills.GetRange(0, skills.Count.Min(HandSize));
        }
        #endregion
    }
}
