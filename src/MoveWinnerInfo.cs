namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Who won an exchange: the attack when it did damage, else the defence; and whether that
    /// was the player's skill.
    /// </summary>
    public class MoveWinnerInfo
    {
        #region Constructors
        public MoveWinnerInfo(ExchangeHolder holder)
        {
            bool offenceWon = holder.Result.GetDefenseDamage() > 0;
            Winner = offenceWon ? holder.Offence : holder.Defence;
            PlayerOffence = holder.PlayerOffence;
            PlayerHasWon = offenceWon == holder.PlayerOffence;
        }
        #endregion

        #region Properties
        public Skill Winner { get; private set; }
        public bool PlayerHasWon { get; private set; }
        public bool PlayerOffence { get; private set; }
        #endregion
    }
}
