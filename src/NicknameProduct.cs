/*
 * Pairs a nickname's id and name, which go to GameData, with the price the shop asks, fixed when
 * constructed.
 */
namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A nickname that the shop sells.
    /// </summary>
    public class NicknameProduct : GameData, ISpendable
    {
        #region Constructors
        public NicknameProduct(string id, string name, Cost cost) : base(id, name)
        {
            Cost = cost;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Only the constructor sets the cost, and it stores whatever it is given without a null
        /// check.
        /// </summary>
        public Cost Cost { get; private set; }
        #endregion
    }
}
