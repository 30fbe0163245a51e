namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A variation of a piece of equipment: its id, its price, and the bundle that holds it when it
    /// is sold only in one.
    /// </summary>
    public class EquippableVariation : GameData
    {
        #region Constructors
        public EquippableVariation(string id, string name, Cost cost, EquipmentProduct bundle = null) : base(id, name)
        {
            Cost = cost;
            Bundle = bundle;
        }
        #endregion

        #region Properties
        public Cost Cost { get; private set; }
        public EquipmentProduct Bundle { get; private set; }
        public bool IsInBundle { get { return Bundle != null; } }
        #endregion
    }
}
