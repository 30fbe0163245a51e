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
            m_On = state;
            Refresh();
        }

        /// <summary>Whether the indicator may show at all.</summary>
        public void ToggleAllowed(bool state)
        {
            m_Allowed = state;
            Refresh();
        }

        /// <summary>Whether this is the style in use (standard or combat).</summary>
        public void ToggleActivated(bool state)
        {
            m_Activated = state;
            Refresh();
        }

        private void Refresh()
        {
            gameObject.SetActive(m_On && m_Allowed && m_Activated);
        }
        #endregion
    }
}
