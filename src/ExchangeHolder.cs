namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// One exchange of a turn: the attacking skill, the defending one (null when nothing
    /// defends), which side the player is on and the result.
    /// </summary>
    public class ExchangeHolder
    {
        #region Constructors
        public ExchangeHolder(Skill offence, Skill defence, bool playerOffence)
        {
            Offence = offence;
            Defence = defence;
            PlayerOffence = playerOffence;
            Result = new ExchangeResult(offence, defence);
        }
        #endregion

        #region Properties
        public Skill Offence { get; private set; }
        public Skill Defence { get; private set; }
        public bool PlayerOffence { get; private set; }
        public ExchangeResult Result { get; private set; }
        #endregion
    }
}
