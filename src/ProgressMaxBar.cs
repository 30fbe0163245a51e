using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A bar of an amount that has a maximum (a fighter's energy): shows "current/max" in
    /// its child text "Txt" and its child "Max" once full.
    /// </summary>
    public class ProgressMaxBar : ProgressBar
    {
        #region Fields
        private Text m_Txt;
        private GameObject m_Full;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            m_Txt = transform.FindComponent<Text>("Txt");
            m_Full = transform.FindGameObject("Max");
        }

        /// <summary>Moves the bar to the energy held, out of the fighters' maximum.</summary>
        public void UpdateToCurrent(CurrencyState state)
        {
            int max = Data.Instance.Fighter.MaxEnergy;
            SetMax(max);
            IncreaseTo(state.Current);

            if (m_Txt != null)
                m_Txt.text = state.Current + "/" + max;
            if (m_Full != null)
                m_Full.SetActive(state.Current >= max);
        }
        #endregion
    }
}
