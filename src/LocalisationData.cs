using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The text tables of each language: lines of "key=text", where the text may hold {0}-style
    /// arguments.
    /// </summary>
    [Serializable]
    public class LocalisationData
    {
        #region Fields
        [SerializeField]
        private TextAsset m_English;
        [SerializeField]
        private TextAsset m_BrazilianPortuguese;
        [SerializeField]
        private TextAsset m_Spanish;
        #endregion

        #region Methods
        /// <summary>The table of the language, or the English one when it has none.</summary>
        public TextAsset GetTable(LanguageType language)
        {
            TextAsset table = null;
            switch (language)
            {
                case LanguageType.BrazilianPortuguese: table = m_BrazilianPortuguese; break;
                case LanguageType.Spanish: table = m_Spanish; break;
            }
            return table != null ? table : m_English;
        }
        #endregion
    }
}
