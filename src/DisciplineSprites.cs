using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="Discipline"/> sprites.
    /// </summary>
    [Serializable]
    public class DisciplineSprites
    {
        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_None;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Basic;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Misc;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Boxing;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Kickboxing;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_MuayThai;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_JuJitsu;

        /// <summary>
        /// <see cref="Discipline"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Wrestling;

        /// <summary>
        /// Gets the discipline image for a given discipline.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="discipline">Discipline.</param>
        public Sprite GetImage(Discipline discipline)
        {
            switch (discipline)
            {
                case Discipline.None:
                    return m_None;
                case Discipline.Basic:
                    return m_Basic;
                case Discipline.Misc:
                    return m_Misc;
                case Discipline.Boxing:
                    return m_Boxing;
                case Discipline.Kickboxing:
                    return m_Kickboxing;
                case Discipline.MuayThai:
                    return m_MuayThai;
                case Discipline.Wrestling:
                    return m_Wrestling;
                case Discipline.JuJitsu:
                    return m_JuJitsu;
            }
            // An unknown discipline gives null.
            return null;
        }
    }
}
