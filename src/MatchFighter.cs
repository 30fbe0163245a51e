using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// One side of a <see cref="Match"/>: the fighter's profile, its stamina and the skills of
    /// its deck.
    /// </summary>
    public class MatchFighter
    {
        #region Constructors
        public MatchFighter(FighterProfile profile)
        {
            Profile = profile;
            Skills = new List<Skill>();
        }
        #endregion

        #region Properties
        public FighterProfile Profile { get; private set; }
        public int Stamina { get; private set; }
        public List<Skill> Skills { get; private set; }
        #endregion

        #region Methods
        public void Initialise(List<Skill> skills)
        {
            Skills = skills;
        }

        public void RegainStamina(int amount)
        {
            Stamina += amount;
        }

        public void SetStamina(int amount)
        {
            Stamina = amount;
        }
        #endregion
    }
}
