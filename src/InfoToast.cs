/*
 * Shows a toast's localised text in the Text component at Button/Body/Txt; Initialise copies
 * ToastData.Text there, or logs a message when the data is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    public class InfoToast : Toast {
        protected Text m_Txt;

        protected override void Awake() {
            base.Awake();

            m_Txt = transform.FindComponent<Text>("Button/Body/Txt");
        }

        public override void Initialise(ToastData data) {
            if(data != null) {
                m_Txt.text = data.Text;
            }
            else {
                Debug.Log("Trying to butter toast without any butter :(\n");
            }
        }
    }
}
