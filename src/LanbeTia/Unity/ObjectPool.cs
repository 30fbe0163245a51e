using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Holds reusable objects as its children: <see cref="GetNext"/> takes one out that carries a
    /// component of the asked type, <see cref="Return"/> puts it back, inactive.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        #region Fields
        private List<RectTransform> m_Available;
        #endregion

        #region Methods
        private void Awake()
        {
            Refresh();
        }

        /// <summary>Takes in every child of the pool as available.</summary>
        public void Refresh()
        {
            m_Available = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child != null)
                {
                    m_Available.Add(child);
                }
            }
        }

        /// <summary>
        /// An available object with a component of the type, taken out of the pool and set up
        /// (its <see cref="ForceAwakeMono"/>s awoken) while still inactive; null when none is left.
        /// </summary>
        public RectTransform GetNext(Type type)
        {
            if (m_Available == null)
            {
                Refresh();
            }
            RectTransform next = m_Available.Find(item => item != null && item.GetComponent(type) != null);
            if (next != null)
            {
                m_Available.Remove(next);
                foreach (var mono in next.GetComponents<ForceAwakeMono>())
                {
                    mono.ForceAwake();
                }
            }
            return next;
        }

        /// <summary>Puts the object back in the pool, inactive.</summary>
        public void Return(GameObject obj, Type type)
        {
            obj.SetActive(false);
            var rect = obj.transform as RectTransform;
            rect.SetParent(transform, false);
            if (!m_Available.Contains(rect))
            {
                m_Available.Add(rect);
            }
        }
        #endregion
    }
}
