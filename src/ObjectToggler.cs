/*
 * Shows one of two objects, the "on" object or the "off" object, according to a state. The
 * inspector default is applied only on the first enable, so later re-enables keep whatever
 * SetState last set.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ObjectToggler : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_On = null;

        [SerializeField]
        private GameObject m_Off = null;

        [SerializeField]
        private bool m_DefaultState = true;

        private bool m_Initialised = false;

        private void OnEnable()
        {
            if (!m_Initialised)
            {
                SetState(m_DefaultState);
                m_Initialised = true;
            }
        }

        public void SetState(bool state)
        {
            // Both references must be assigned in the inspector.
            m_Off.SetActive(!state);
            m_On.SetActive(state);
        }
    }
}
