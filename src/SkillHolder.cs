using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A skill a <see cref="ThoughtfulAi"/> weighs: its own weight, the opponent's skills linked to
    /// it (sharing a target) and the weight it is chosen by once they are counted.
    /// </summary>
    public class SkillHolder
    {
        #region Constructors
        public SkillHolder(Skill skill, double weight)
        {
            Skill = skill;
            Weight = weight;
            ChoiceWeight = weight;
            Linked = new List<SkillHolder>();
        }
        #endregion

        #region Properties
        public Skill Skill { get; private set; }
        public double Weight { get; private set; }
        public double ChoiceWeight { get; set; }
        public List<SkillHolder> Linked { get; set; }
        #endregion
    }
}
