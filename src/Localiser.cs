using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Gives the text of a key in the chosen language, with its arguments filled in.
    /// </summary>
    public class Localiser : Singleton<Localiser>
    {
        #region Fields
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();
        private LanguageType m_Language = LanguageType.English;
        #endregion

        #region Methods
        /// <summary>Loads the table of the language.</summary>
        public void Initialise(LanguageType language, LocalisationData data)
        {
            m_Language = language;
            m_Texts.Clear();
            TextAsset table = data == null ? null : data.GetTable(language);
            if (table == null)
            {
                Debug.LogWarning("No localisation table for " + language);
                return;
            }
            foreach (string line in table.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0 && !line.StartsWith("#"))
                {
                    m_Texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }

        public LanguageType GetLanguage()
        {
            return m_Language;
        }

        /// <summary>The text of the key with the arguments filled in; the key itself when it has no text.</summary>
        public string Localise(string key, params object[] args)
        {
            string text;
            if (key == null || !m_Texts.TryGetValue(key, out text))
            {
                return key;
            }
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
        #endregion
    }
}
