namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// One variation (colour, style) of a piece of equipment, as the shop sells it.
    /// </summary>
    public class EquippableVariant : IGameData
    {
        #region Constructors
        public EquippableVariant(EquipmentProduct product, EquippableVariation variation)
        {
            Product = product;
            Variation = variation;
        }
        #endregion

        #region Properties
        public string Id { get { return Variation.Id; } }
        public EquipmentProduct Product { get; private set; }
        public EquippableVariation Variation { get; private set; }

        /// <summary>The piece of equipment this is a variation of.</summary>
        public EquipmentProduct Equipment { get { return Product; } }
        #endregion
    }
}
