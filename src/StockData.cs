using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The shop's table: the currency packs, the sale packs, how each piece of equipment is shown
    /// off, and the campaigns the server has sent (kept in the PlayerPrefs).
    /// </summary>
    public class StockData : IDeserialisable
    {
        #region Constants
        /// <summary>The id of the animation entry for a null equipment or one without its own entry.</summary>
        private const string DefaultAnimation = "default";
        #endregion

        #region Fields
        private List<SalePack> m_SalePacks = new List<SalePack>();
        private List<CurrencyProduct> m_Products = new List<CurrencyProduct>();
        private List<EquipmentAnimation> m_Animations = new List<EquipmentAnimation>();
        private List<StockCampaign> m_Campaigns = new List<StockCampaign>();
        #endregion

        #region Methods
        /// <summary>Every sale pack, or when available only those the user has not bought.</summary>
        public List<SalePack> GetSalePacks(bool available)
        {
            return available ? m_SalePacks.FindAll(p => !GameState.User.FirstTime.HasBoughtSalePack(p.Id)) : m_SalePacks.Clone();
        }

        /// <summary>The store's packs of that currency.</summary>
        public List<CurrencyProduct> GetProducts(CurrencyType type)
        {
            return m_Products.FindAll(p => p.Reward.IsCurrency() && p.Reward.GetCurrencyType() == type);
        }

        /// <summary>Keeps the campaigns, each in place of an earlier one of the same type and target.</summary>
        public void AddCampaigns(List<StockCampaign> campaigns)
        {
            campaigns.ForEach(c => m_Campaigns.RemoveAll(o => o.GetType() == c.GetType() && o.Target == c.Target));
            m_Campaigns.AddRange(campaigns);
            Prefs.SetCampaigns(m_Campaigns);
        }

        /// <summary>How the equipment is shown off; a null or unknown one gets the default entry.</summary>
        public EquipmentAnimation FindEquipmentAnimation(EquipmentProduct equipment)
        {
            return (equipment == null ? null : m_Animations.FindById(equipment.Id)) ?? m_Animations.FindById(DefaultAnimation);
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("products", obj => m_Products = obj.ToList<CurrencyProduct>());
            json.Try("salepacks", obj => m_SalePacks = obj.ToList<SalePack>());
            json.Try("animations", obj => m_Animations = obj.ToList<EquipmentAnimation>());
            m_Campaigns = Prefs.GetDiscounts().FindAll(c => c.IsActive);
        }
        #endregion
    }
}
