using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="Category"/> sprites.
    /// </summary>
    [Serializable]
    public class CategorySprites
    {
        /// <summary>
        /// Category visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Offence;

        /// <summary>
        /// Category visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Defence;

        /// <summary>
        /// Gets the category image for a given category.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="category">Category type.</param>
        public Sprite GetImage(Category category)
        {
            switch (category)
            {
                case Category.Offence:
                    return m_Offence;
                case Category.Defence:
                    return m_Defence;
                // None and any unknown value give null, so there is no image.
                case Category.None:
                default:
                    return null;
            }
        }

        /// <summary>
        /// This maps the sparring type to its category; the Discipline and GateKeeper types give
        /// null.
        /// </summary>
        public Sprite GetImage(SparringType type)
        {
            switch (type)
            {
                case SparringType.Offence:
                    return GetImage(Category.Offence);
                case SparringType.Defence:
                    return GetImage(Category.Defence);
                case SparringType.Discipline:
                case SparringType.GateKeeper:
                default:
                    return null;
            }
        }
    }
}
