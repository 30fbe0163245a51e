using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Takes every press on a minigame (one per finger) while its game timer runs: a press on a
    /// child of the button is a hit on that child at the press's position, a press on the button
    /// itself a miss.
    /// </summary>
    public class MultiTapButton : MonoBehaviour, IPointerDownHandler
    {
        #region Fields
        private Timer m_Timer;
        #endregion

        #region Events
        public event Action<Transform, Vector3> Hit = delegate { };
        public event Action Miss = delegate { };
        #endregion

        #region Methods
        public void Initialise(Timer timer)
        {
            m_Timer = timer;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_Timer == null || !m_Timer.IsEnabled)
                return;

            GameObject pressed = eventData.pointerPress ?? eventData.pointerEnter;
            if (pressed != null && pressed != gameObject)
                Hit(pressed.transform, eventData.position);
            else
                Miss();
        }
        #endregion
    }
}
