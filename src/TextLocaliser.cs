using UnityEngine;
using UnityEngine.UI;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Replaces the text of a <see cref="Text"/> with its localised version.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextLocaliser : MonoBehaviour
    {
        /// <summary>
        /// Key in the translation file.
        /// </summary>
        [SerializeField]
        private string m_LocalisationKey;

        /// <summary>
        /// Use full caps?
        /// </summary>
        [SerializeField]
        private bool m_UpperCase;

        /// <summary>
        /// Look up text in the localisation files.
        /// </summary>
        private void Awake()
        {
            var text = GetComponent<Text>();
            // Localising happens once in Awake, so a change of language later does not refresh
            // this label.
            text.LocaliseText(m_LocalisationKey);

            // The uppercase step runs after localising so that it applies to the translated
            // string.
            if (m_UpperCase)
            {
                // ToUpper is called for its effect on the Text component, because its result is
                // not assigned.
                text.ToUpper();
            }
        }
    }
}
