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
            this.Refresh();
        }

        /// <summary>Takes in every child of the pool as available.</summary>
        public void Refresh()
        {
            this.m_Available = new List<RectTransform>();
            for (int i = 0; i < this.transform.childCount; i++)
            {
                var child = this.transform.GetChild(i) as RectTransform;
                if (child != null)
                {
                    this.m_Available.Add(child);
                }
            }
        }

        /// <summary>
        /// An available object with a component of the type, taken out of the pool and set up
        /// (its <see cref="ForceAwakeMono"/>s awoken) while still inactive; null when none is left.
        /// </summary>
        public RectTransform GetNext(Type type)
        {
            if (this.m_Available == null)
            {
                this.Refresh();
            }
            RectTransform next = this.m_Available.Find(item => item != null && item.GetComponent(type) != null);
            if (next != null)
            {
                this.m_Available.Remove(next);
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
            rect.SetParent(this.transform, false);
            if (!this.m_Available.Contains(rect))
            {
                this.m_Available.Add(rect);
            }
        }
        #endregion
    }
}
