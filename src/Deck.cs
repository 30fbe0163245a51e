using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The moves a fighter takes into a fight.
    /// </summary>
    public class Deck
    {
        #region Constructors
        public Deck(List<Skill> skills)
        {
            Skills = skills;
        }
        #endregion

        #region Properties
        public List<Skill> Skills { get; private set; }
        #endregion
    }
}
