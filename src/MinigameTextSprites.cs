using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing the feedback texts of the minigames, by type and result.
    /// </summary>
    [Serializable]
    public class MinigameTextSprites
    {
        [Serializable]
        public class Entry
        {
            public MinigameType m_Type;
            public MinigameSuccess m_Success;
            public List<Sprite> m_Sprites = new List<Sprite>();
        }

        [SerializeField]
        private List<Entry> m_Entries = new List<Entry>();

        /// <summary>The texts for the type and result; empty when there are none.</summary>
        public List<Sprite> GetImages(MinigameType type, MinigameSuccess success)
        {
            Entry entry = m_Entries.Find(e => e.m_Type == type && e.m_Success == success);
            return entry == null ? new List<Sprite>() : entry.m_Sprites;
        }
    }
}
