namespace LanbeTia.Unity.Mmaf
{
    public partial class Data
    {
        #region Fields
        private CombatData m_Combat;
        #endregion

        #region Properties
        /// <summary>The combat table, read from Data/Combat on first use.</summary>
        public CombatData Combat { get { return m_Combat ?? (m_Combat = Load<CombatData>("Data/Combat")); } }
        #endregion
    }
}
