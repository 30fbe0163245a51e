namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// What an attack does against a defence: a defence covering every target of the attack
    /// takes its value off the damage; otherwise the defender takes it all.
    /// </summary>
    public class ExchangeResult
    {
        #region Fields
        private readonly int m_DefenseDamage;
        #endregion

        #region Constructors
        public ExchangeResult(Skill offence, Skill defence)
        {
            bool covered = defence != null && offence.Move.Targets.TrueForAll(defence.HasTarget);
            m_DefenseDamage = covered ? (offence.Value - defence.Value).Max(0) : offence.Value;
        }
        #endregion

        #region Methods
        /// <summary>The damage the defending fighter takes.</summary>
        public int GetDefenseDamage()
        {
            return m_DefenseDamage;
        }
        #endregion
    }
}
