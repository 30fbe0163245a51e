using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="SecondaryType"/> sprites, in the enum's order.
    /// </summary>
    [Serializable]
    public class SecondarySprites
    {
        [SerializeField]
        private List<Sprite> m_Images = new List<Sprite>();

        /// <summary>The type's image, or null when there is none.</summary>
        public Sprite GetImage(SecondaryType type)
        {
            return (int)type < m_Images.Count ? m_Images[(int)type] : null;
        }
    }
}
