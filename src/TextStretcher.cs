using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 This class stretches its rect to fit the width of a child text.
    /// </summary>
    public class TextStretcher : MonoBehaviour
    {
        /// <summary>
        /// Cached rect.
        /// </summary>
        private RectTransform m_Transform;

        /// <summary>
        /// Cached text.
        /// </summary>
        private Text m_Txt;

        /// <summary>
        /// Cache.
        /// </summary>
        private void Awake()
        {
            // A child named "Txt" must exist under this object, or SetText will fail.
            m_Transform = transform.ToRect();
            m_Txt = m_Transform.FindComponent<Text>("Txt");
        }

        /// <summary>
        /// Sets the body text and resizes this.
        /// </summary>
        /// <param name="text">Elaboration.</param>
        public void SetText(string text)
        {
            m_Txt.text = text;
            // The text must be set first so the stretch measures the new string; the 2f is passed
            // through to StretchToFitWidth.
            m_Transform.StretchToFitWidth(m_Txt, 2f);
        }
    }
}
