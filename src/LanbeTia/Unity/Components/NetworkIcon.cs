using UnityEngine;

namespace LanbeTia.Unity.Components
{
    /// <summary>
    /// The network activity indicator: its object is shown while toggled on, allowed and activated.
    /// </summary>
    public class NetworkIcon : MonoBehaviour
    {
        #region Fields
        private bool m_On = false;
        private bool m_Allowed = true;
        [SerializeField]
        private bool m_Activated = true;
        #endregion

        #region Methods
        /// <summary>Turns the indicator on or off.</summary>
        public void Toggle(bool state)
        {
            this.m_On = state;
            this.Refresh();
        }

        /// <summary>Whether the indicator may show at all.</summary>
        public void ToggleAllowed(bool state)
        {
            this.m_Allowed = state;
            this.Refresh();
        }

        /// <summary>Whether this is the style in use (standard or combat).</summary>
        public void ToggleActivated(bool state)
        {
            this.m_Activated = state;
            this.Refresh();
        }

        private void Refresh()
        {
            this.gameObject.SetActive(this.m_On && this.m_Allowed && this.m_Activated);
        }
        #endregion
    }
}
