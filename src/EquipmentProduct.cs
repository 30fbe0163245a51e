using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A piece of equipment (or a bundle of pieces) that the shop sells, in its variations.
    /// </summary>
    public class EquipmentProduct : GameData
    {
        #region Constructors
        public EquipmentProduct(string id, string name, List<EquippableVariation> variations) : base(id, name)
        {
            Variations = variations;
        }
        #endregion

        #region Properties
        /// <summary>For a bundle, the variations of the pieces it holds.</summary>
        public List<EquippableVariation> Variations { get; private set; }
        #endregion

        #region Methods
        /// <summary>This product in the variation of that id, or null when it has none.</summary>
        public EquippableVariant GetVariant(string variationId)
        {
            var variation = Variations.Find(v => v.Id == variationId);
            return variation == null ? null : new EquippableVariant(this, variation);
        }
        #endregion
    }
}
