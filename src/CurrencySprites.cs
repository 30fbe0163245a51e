using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="CurrencyType"/> sprites.
    /// </summary>
    [Serializable]
    public class CurrencySprites
    {
        /// <summary>
        /// Currency instance.
        /// </summary>
        [SerializeField]
        private Sprite m_Real;

        /// <summary>
        /// Currency instance.
        /// </summary>
        [SerializeField]
        private Sprite m_Energy;

        /// <summary>
        /// Currency visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Hard;

        /// <summary>
        /// Currency visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Soft;

        /// <summary>
        /// Gets the currency image for a given currency.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">Currency type.</param>
        public Sprite GetImage(CurrencyType type)
        {
            switch (type)
			{
				case CurrencyType.Energy:
					return m_Energy;
                case CurrencyType.Hard:
                    return m_Hard;
                case CurrencyType.Soft:
                    return m_Soft;
                case CurrencyType.Real:
					return m_Real;
            }

			// An unknown currency gives the soft image, not null.
			return m_Soft;
        }
    }
}
