/*
 * Drives a Unity pop-up dialog. Awake finds the title, body and button parts by child path, Show
 * plays the enter animation and then raises Opened. Each button handler first disables the pressed
 * button. It then calls the subscribed BtnPrimary or BtnClose handler, or falls back: primary
 * without a handler acts as close, and close without a handler calls Close. Close raises Closing
 * and plays the exit animation. OnClosed then has the Dialogger singleton destroy the dialog and
 * raises Closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    [RequireComponent(typeof(AnimationPlayer))]
    public class Dialog : MonoBehaviour, ITransitionable
    {
        /// <summary>
        /// Used as the fallback child name for the main panel when "Dialog/Main" is missing.
        /// </summary>
        public const string Tag = "Dialog";

        public virtual bool AutoPlay { get { return true; } }

        /// <summary>
        /// Set to Forward in Awake, and Close plays its exit animation in this direction.
        /// </summary>
        protected TransitionDirection m_Direction;

        protected AnimationPlayer m_Animation;

        /// <summary>
        /// Main panel's Content child, which is where the body text is looked up.
        /// </summary>
        protected RectTransform m_RectContent;
        protected RectTransform m_Transform;
        protected RectTransform m_RectRoot;

        protected RectButton m_BtnPrimary;
        protected RectButton m_BtnClose;

        protected Text m_TxtBtnPrimary;
        protected Text m_TxtTitle;
        protected Text m_TxtBody;
        
        public event Action BtnPrimary;
        public event Action BtnClose;

        /// <summary>
        /// These three start as empty delegates, so Begin can invoke Opened with no subscribers.
        /// BtnPrimary and BtnClose start null, and null means use the default behaviour.
        /// </summary>
        public event Action Closing = () => { };
        public event Action Closed = () => { };
        public event Action Opened = () => { };

        protected virtual void Awake()
        {
            m_RectRoot = transform.ToRect();
            // Prefers the nested "Dialog/Main" layout and otherwise uses a direct child named by
            // Tag.
            m_Transform = m_RectRoot.FindRect("Dialog/Main") ?? m_RectRoot.FindRect(Tag);
            m_RectContent = m_Transform.FindRect("Content");
           
            m_Animation = GetComponent<AnimationPlayer>();
            m_Direction = TransitionDirection.Forward;

            m_BtnPrimary = m_Transform.FindComponent<RectButton>("BtnPrimary");
            m_BtnClose = m_Transform.FindComponent<RectButton>("BtnClose");

            // The close button may sit outside the main panel, so it is looked for again relative
            // to the root.
            if (m_BtnClose == null) 
                m_BtnClose = m_RectRoot.FindComponent<RectButton>("Dialog/BtnClose");

            var buttons = m_Transform.FindRect("Buttons");

            // The primary button may be a direct child of the main panel or sit in a Buttons row.
            if (m_BtnPrimary == null && buttons != null)
                m_BtnPrimary = buttons.FindComponent<RectButton>("BtnPrimary");

            // Without a primary button its label stays null.
            if (m_BtnPrimary != null)
                m_TxtBtnPrimary = m_BtnPrimary.transform.FindComponent<Text>("Txt");

            m_TxtTitle = m_Transform.FindComponent<Text>("TxtTitle");
            m_TxtBody = m_RectContent.FindComponent<Text>("TxtBody");
        }

        protected virtual void Start()
        {

        }

        public virtual void Begin()
        {
            Opened.Invoke();
        }

        public void Show()
        {
            Show(TransitionDirection.Forward);
        }

        protected void Show(TransitionDirection direction)
        {
            // Begin is passed as the completion callback, so Opened fires only after the enter
            // animation ends.
            Transition(TransitionType.Enter, direction, Begin);
        }

        public void SetTitle(string titleKey)
        {
            if (m_TxtTitle != null)
            {
                // For example, SetTitle("win") localises the key "dialog-win-title".
                m_TxtTitle.LocaliseText("dialog-" + titleKey + "-title");
                m_TxtTitle.SetActive(true);
            }
        }

        public void ForceTitle(string text, bool upper = true)
        {
            m_TxtTitle.text = text;
            m_TxtTitle.SetActive(true);

            if (upper)
                m_TxtTitle.ToUpper();
        }

        public void SetText(string key, params object[] args)
        {
            if (m_TxtBody != null)
                m_TxtBody.LocaliseText("dialog-" + key, args);
        }

        public void ForceText(string text)
        {
            m_TxtBody.text = text;
        }

        public void SetBtnPrimaryText(string key)
        {
            // For example, "ok" becomes the key "dialog-ok-button".
            m_TxtBtnPrimary.LocaliseText("dialog-" + key + "-button");
        }

        public void ClearBtnPrimary()
        {
            // Drops every subscriber, so the primary button then behaves like the close button.
            BtnPrimary = null;
        }

        public void ToggleBtnPrimary(bool state)
        {
            m_BtnPrimary.Toggle(state);
        }

        public void ToggleBtnClose(bool state)
        {
            m_BtnClose.Toggle(state);
        }

        public void SetUpdateMode(AnimatorUpdateMode mode)
        {
            m_Animation.SetUpdateMode(mode);
        }

        public virtual void Transition(TransitionType type, TransitionDirection direction, Action callback = null)
        {
            m_Animation.Play(type, direction, callback);
        }

        public virtual void Destroy()
        {
            Destroy(gameObject);
        }

        public virtual void Close()
        {
            Closing.AttemptInvoke();
            // OnClosed runs only once the exit animation has finished.
            Transition(TransitionType.Exit, m_Direction, OnClosed);
        }

        public virtual void OnBtnPrimary(Interaction eventData)
        {
            // Disabled before dispatch so that a repeated tap cannot run the handler twice.
            eventData.Button.ToggleInteractable(false);
            
            if (BtnPrimary == null)
            {
                OnBtnClose(eventData);
                return;
            }

            BtnPrimary.Invoke();
        }

        public virtual void OnBtnClose(Interaction eventData)
        {
            eventData.Button.ToggleInteractable(false);

            if (BtnClose == null)
            {
                Close();
                return;
            }

            BtnClose.Invoke();
        }

        public void ClearClosed()
        {
            // Reset to an empty delegate rather than null, which keeps later invocations of Closed
            // working.
            Closed = () => { };
        }

        public void OnClosed()
        {
            // The destroy request is made before Closed subscribers run.
            CanvasSingleton<Dialogger>.Instance.DestroyDialog(this);
            Closed.AttemptInvoke();
        }
    }
}
