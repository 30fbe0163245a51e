/*
 * Reuses the info toast, but points its text at Button/Txt after base Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    public class SaveToast : InfoToast {
        protected override void Awake() {
            base.Awake();

            m_Txt = transform.FindComponent<Text>("Button/Txt");
        }
    }
}
