namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Makes the rewards that the game hands out by amount.
    /// </summary>
    public static class RewardFactory
    {
        #region Methods
        /// <summary>An amount of hard currency (cash).</summary>
        public static Reward Hard(int amount)
        {
            return new Reward(RewardType.Hard, amount);
        }
        #endregion
    }
}
