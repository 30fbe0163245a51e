/*
 * Drives a five-step progress bar with a row of divider toggles. Awake finds the bar and the
 * dividers and subscribes to the bar's updates. Initialise places the value at once, IncreaseTo
 * animates it, and each update turns on the dividers below the step reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ProvingGroundsBar : MonoBehaviour
    {
        RectTransform m_Transform;
        List<OnOffToggle> m_Dividers;
        ProgressBar m_Bar;

        void Awake()
        {
            m_Transform = transform.ToRect();
            m_Bar = m_Transform.FindComponent<ProgressBar>("Bar");
            m_Dividers = m_Transform.FindComponents<OnOffToggle>("Dividers");

            m_Bar.UpdatedValue += OnBarUpdated;
        }

        public void Initialise(int progress)
        {
            m_Bar.SetMax(5);
            // A zero duration places the bar straight at the given progress, so the dividers are
            // refreshed by hand just after.
            m_Bar.IncreaseTo(progress, 0, 0, null);
            RefreshDividers(progress);
        }

        public void IncreaseTo(int progress, float duration, Action callback)
        {
            // The dividers are not set here; they follow through OnBarUpdated while the bar
            // animates.
            m_Bar.IncreaseTo(progress, duration, 0, callback);
        }

        void RefreshDividers(int progress)
        {
            for (int i = 0; i < m_Dividers.Count; i++)
            {
                // Divider i is on when i < progress: a progress of 3 lights dividers 0, 1 and 2.
                m_Dividers[i].SetState(i < progress);
            }
        }

        void OnBarUpdated(float value)
        {
            // Refreshes only once the value is past the middle of a step. A value of 2.6 rounds up
            // to 3 and lights three dividers, while 3.0 has no fraction and leaves them as they
            // are.
            if (value % 1 >= 0.5f)
            {
                RefreshDividers(Mathf.CeilToInt(value));
            }
        }
    }
}
