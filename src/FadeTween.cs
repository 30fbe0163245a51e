/*
 * Fades every MaskableGraphic under the object together. Awake records each one's current alpha,
 * and Step moves each from its own start alpha toward one shared target. Initialise sets that
 * target and can force all starts to one value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanbeTia.Unity;

namespace LanbeTia.Unity.Mmaf
{
    public class FadeTween : Tween
    {
        /// <summary>
        /// m_Graphics and m_Start are parallel lists in which index i of each describes the same
        /// graphic, so every removal must hit both at the same index.
        /// </summary>
        List<MaskableGraphic> m_Graphics;
        List<float> m_Start;
        float m_Target;

        void Awake()
        {
            m_Graphics = GetComponentsInChildren<MaskableGraphic>().ToList();
            m_Start = new List<float>(m_Graphics.Count);
            m_Graphics.ForEach(obj => m_Start.Add(obj.color.a));
        }

        protected override void Step(float t)
        {
            for (int i = 0; i < m_Graphics.Count; i++)
            {
                // For example, a start of 1, a target of 0 and a t of 0.25 give alpha 0.75.
                float alpha = Mathf.Lerp(m_Start[i], m_Target, t);
                m_Graphics[i].SetAlpha(alpha);
            }
        }

        public void Exclude(params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                // Only the first graphic with the given name is removed; a name that matches
                // nothing logs a warning instead.
                int index = m_Graphics.FindIndex(obj => obj.name == names[i]);
                if(index >= 0)
                {
                    m_Graphics.RemoveAt(index);
                    m_Start.RemoveAt(index);
                }
                else
                {
                    Debug.LogWarning("Could not find " + names[i], gameObject);
                }
            }
        }

        public void Initialise(float alpha, float? start = null)
        {
            m_Target = alpha;

            if (start.HasValue)
            {
                for (int i = 0; i < m_Start.Count; i++)
                {
                    m_Start[i] = start.Value;
                }
            }
        }
    }
}
