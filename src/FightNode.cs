namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A node of the story map that is a fight: its place in the career and its energy cost.
    /// </summary>
    public class FightNode : GameData
    {
        #region Constructors
        public FightNode(string id, string name, int number, Cost cost) : base(id, name)
        {
            Number = number;
            Cost = cost;
        }
        #endregion

        #region Properties
        /// <summary>The fight's number along the career.</summary>
        public int Number { get; private set; }
        public Cost Cost { get; private set; }
        #endregion
    }
}
