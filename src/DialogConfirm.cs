/*
 * Adds a secondary button to the base dialog, with its own label, handler event and background
 * image. Both button backgrounds can be swapped for sprites that the serialized ButtonSprites
 * asset picks by colour. The secondary lookups run after base.Awake, because they need the main
 * panel that it finds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class DialogConfirm : Dialog
    {
        [SerializeField]
        private ButtonSprites m_ButtonSprites;

        protected RectButton m_BtnSecondary;
        protected Text m_TxtBtnSecondary;

        private Image m_ImgBtnPrimary;
        private Image m_ImgBtnSecondary;

        public event Action BtnSecondary;

        protected override void Awake()
        {
            base.Awake();

            m_BtnSecondary = m_Transform.FindComponent<RectButton>("BtnSecondary");
            m_TxtBtnSecondary = m_Transform.FindComponent<Text>("BtnSecondary/Txt");

            // Backgrounds are the ImgBg children of the buttons, found on paths relative to the
            // main panel.
            m_ImgBtnPrimary = m_Transform.FindComponent<Image>("BtnPrimary/ImgBg");
            m_ImgBtnSecondary = m_Transform.FindComponent<Image>("BtnSecondary/ImgBg");
        }

        public void SetBtnSecondaryText(string key)
        {
            // For example, "cancel" becomes "dialog-cancel-button".
            m_TxtBtnSecondary.LocaliseText("dialog-" + key + "-button");
        }

        public virtual void OnBtnSecondary(Interaction eventData)
        {
            // Disabled before dispatch, as the primary is, so a second tap cannot trigger the
            // handler twice. Without a handler the secondary button acts as close.
            eventData.Button.ToggleInteractable(false);

            if (BtnSecondary == null)
            {
                OnBtnClose(eventData);
                return;
            }

            BtnSecondary.Invoke();
        }

        public void ToggleBtnSecondary(bool state)
        {
            m_BtnSecondary.Toggle(state);
        }

        public void ChangeBtnPrimaryColour(ButtonColour colour)
        {
            m_ImgBtnPrimary.sprite = m_ButtonSprites.GetImage(colour);
        }

        public void ChangeBtnSecondaryColour(ButtonColour colour)
        {
            m_ImgBtnSecondary.sprite = m_ButtonSprites.GetImage(colour);
        }
    }
}
