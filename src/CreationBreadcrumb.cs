using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 One step of fighter creation in the top bar: raises <see cref="Selected"/> when
    /// tapped and shows its child "Selected" while it is the current step.
    /// </summary>
    public class CreationBreadcrumb : MonoBehaviour
    {
        #region Fields
        private GameObject m_Selected;
        #endregion

        #region Events
        public event Action<CreationBreadcrumb> Selected = arg => { };
        #endregion

        #region Methods
        private void Awake()
        {
            m_Selected = transform.FindGameObject("Selected");
        }

        public void ToggleSelected(bool state)
        {
            if (m_Selected != null)
                m_Selected.SetActive(state);
        }

        public void OnBtnCrumb(Interaction eventData)
        {
            Selected(this);
        }
        #endregion
    }
}
