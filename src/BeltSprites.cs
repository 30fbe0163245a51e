using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="DisciplineBelt"/> sprites.
    /// </summary>
    [Serializable]
    public class BeltSprites
    {
        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_None;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_White;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Red;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Yellow;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Orange;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Green;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Blue;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Purple;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Brown;

        /// <summary>
        /// Belt visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Black;

        /// <summary>
        /// Gets the belt image for a given belt.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="belt">Belt type.</param>
        public Sprite GetImage(DisciplineBelt belt)
        {
            switch (belt)
            {
                case DisciplineBelt.None:
                    return m_None;
                case DisciplineBelt.White:
                    return m_White;
                case DisciplineBelt.Red:
                    return m_Red;
                case DisciplineBelt.Yellow:
                    return m_Yellow;
                case DisciplineBelt.Orange:
                    return m_Orange;
                case DisciplineBelt.Green:
                    return m_Green;
                case DisciplineBelt.Blue:
                    return m_Blue;
                case DisciplineBelt.Purple:
                    return m_Purple;
                case DisciplineBelt.Brown:
                    return m_Brown;
                case DisciplineBelt.Black:
                    return m_Black;
            }
            // Any value without a case gives null, so the caller must handle a missing image.
            return null;
        }
    }
}
