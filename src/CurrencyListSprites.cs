using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing lists of <see cref="CurrencyType"/> sprites.
    /// </summary>
    [Serializable]
    public class CurrencyListSprites
    {
        /// <summary>
        /// Configured per instance.
        /// </summary>
        [SerializeField]
        private List<CurrencySprites> m_Sprites;

        /// <summary>
        /// Tracks the usage of each currency for cycling through options.
        /// </summary>
        private static Dictionary<CurrencyType, int> m_Indices;

        /// <summary>
        /// Gets the currency image for a given currency.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">Currency type.</param>
        public Sprite GetImage(CurrencyType type)
        {
            // ClearIndices must have run first, or the dictionary is null and this throws.
            int i = m_Indices[type];
            // The counter is static and shared by all instances, so every call moves all lists on
            // to the next entry for that currency.
            m_Indices[type]++;
            // Past the last entry the cycle starts again from the first.
            return m_Sprites[i % m_Sprites.Count].GetImage(type);
        }

        /// <summary>
        /// Resets the tracker of the usage of each currency.
        /// </summary>
        public static void ClearIndices()
        {
            // This makes a new dictionary with every currency at the default count, which resets
            // all the cycles together.
            m_Indices = Utilities.FillWithAllEnum<CurrencyType, int>();
        }
    }
}
