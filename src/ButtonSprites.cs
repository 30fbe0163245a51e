using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="ButtonColour"/> sprites.
    /// </summary>
    [Serializable]
    public class ButtonSprites
    {
        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Blue;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Dark;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Green;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Light;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Purple;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Red;

        /// <summary>
        /// Button colour visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Yellow;

        /// <summary>
        /// Gets the <see cref="ButtonColour"/> image for a given type.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">Button type.</param>
        public Sprite GetImage(ButtonColour type)
        {
            switch (type)
            {
                case ButtonColour.Blue:
                    return m_Blue;
                case ButtonColour.Dark:
                    return m_Dark;
                case ButtonColour.Green:
                    return m_Green;
                case ButtonColour.Light:
                    return m_Light;
                case ButtonColour.Purple:
                    return m_Purple;
                case ButtonColour.Red:
                    return m_Red;
                case ButtonColour.Yellow:
                    return m_Yellow;
            }
            // A colour without a case gives null.
            return null;
        }
    }
}
