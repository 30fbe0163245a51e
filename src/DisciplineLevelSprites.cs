using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="Discipline"/> sprites.
    /// </summary>
    [Serializable]
    public class DisciplineLevelSprites
    {
        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_None;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_Basic;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_Misc;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_Boxing;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_Kickboxing;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_MuayThai;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_JuJitsu;

        /// <summary>
        /// <see cref="Discipline"/> instance of levels visual.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_Wrestling;

        /// <summary>
        /// Gets the level for a given discipline.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="discipline">Discipline.</param>
        /// <param name="level">A level, 0 is the first one.</param>
        public Sprite GetImage(Discipline discipline, int level)
        {
            // A level past the list gives its last sprite, so with 3 sprites level 4 gives index
            // 2; an empty list gives null.
            return GetImages(discipline).WrapIndex(level, null);
        }

        /// <summary>
        /// Switches between discipline instances.
        /// </summary>
        /// <returns>The images.</returns>
        /// <param name="discipline">The discipline.</param>
        private List<Sprite> GetImages(Discipline discipline)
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

            // An unknown discipline gets an empty list, so GetImage returns null.
            return new List<Sprite>();
        }
    }
}
