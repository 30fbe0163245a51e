/*
 * Shows one game-data item in a tile that a panel places and wires up. Awaken looks up the child
 * objects by name, and a tap on the button goes to the selection handler set on the tile.
 * Initialise makes the tile visible and non-empty, sets its item and index, then draws it through
 * the subclass's PopulateWith. ToggleEmpty(true) clears the item and the handler, so later taps do
 * nothing until a new handler is set. State overlays and the "Fx" child are optional; a missing
 * one is ignored when toggled.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A tile showing one item of game data, placed by a panel. Its root holds a child
    /// "Button" (the content, with the button that selects the tile) and optional children
    /// "Highlighted", "Selected", "Locked" and "Fx" that show those states. An empty tile holds no
    /// data and hides its content.
    /// </summary>
    public abstract class Tile<T> : ForceAwakeMono, ITile where T : class, IGameData
    {
        #region Fields
        protected RectTransform m_Root;
        protected RectTransform m_Transform;
        protected RectButton m_Button;

        private AnimationPlayer m_Animation;
        private GameObject m_Highlighted;
        private GameObject m_Selected;
        private GameObject m_Locked;
        private GameObject m_Fx;
        private Action<ITile> m_OnSelected;
        #endregion

        #region Properties
        public T Item { get; private set; }

        public IGameData Data { get { return Item; } }

        public string Id { get { return Item.GetIdOrDefault(); } }

        /// <summary>The tile's position, handed over with its data.</summary>
        public int Index { get; private set; }

        public GameObject RootObject { get { return gameObject; } }

        public RectTransform Root { get { return m_Root; } }
        #endregion

        #region Methods/Unity
        protected override void Awaken()
        {
            m_Root = transform.ToRect();
            // Without a "Button" child, the content is the root itself. ToggleEmpty then leaves
            // the tile active, because hiding it would hide the whole tile.
            m_Transform = m_Root.FindRect("Button") ?? m_Root;
            m_Button = m_Transform.GetComponent<RectButton>();
            m_Animation = GetComponent<AnimationPlayer>();
            m_Highlighted = m_Root.FindGameObject("Highlighted");
            m_Selected = m_Root.FindGameObject("Selected");
            m_Locked = m_Root.FindGameObject("Locked");
            m_Fx = m_Root.FindGameObject("Fx");

            if (m_Button != null)
            {
                // Forces the button awake so that it is ready before the tile subscribes to its
                // tap.
                m_Button.ForceAwake();
                m_Button.OnTap.End.AddListener(OnBtnTile);
            }
        }
        #endregion

        #region Methods/Public
        public void Initialise(IGameData data, int index)
        {
            gameObject.SetActive(true);
            ForceAwake();
            // This must run before Item is set, because ToggleEmpty clears Item when passed true.
            // The selection handler is not reset here, so the one already set stays in place.
            ToggleEmpty(false);
            // Data of another type than T leaves Item null, and Refresh then draws nothing.
            Item = data as T;
            Index = index;
            Refresh();
        }

        public void Refresh()
        {
            if (Item != null)
                PopulateWith(Item);
        }

        /// <summary>Puts the tile under the parent at the position, measured from its top left corner.</summary>
        public void SetParent(RectTransform parent, Rect position)
        {
            ForceAwake();
            m_Root.SetParent(parent, false);
            // The anchors and pivot sit at the top-left, so anchoredPosition is the offset of the
            // tile's corner from the parent's corner, and y grows upward. For example, Rect(10,
            // -20, 100, 50) puts the corner 10 right and 20 down, at a size of 100 by 50.
            m_Root.anchorMin = m_Root.anchorMax = m_Root.pivot = new Vector2(0f, 1f);
            m_Root.anchoredPosition = position.position;
            m_Root.sizeDelta = position.size;
            gameObject.SetActive(true);
        }

        public void SetSelectedHandler(Action<ITile> onSelected)
        {
            m_OnSelected = onSelected;
        }

        public void ToggleInteractable(bool state)
        {
            if (m_Button != null)
                m_Button.ToggleInteractable(state);
        }

        public void ToggleButton(bool state)
        {
            if (m_Button != null)
                m_Button.Toggle(state);
        }

        public virtual void ToggleHighlighted(bool state)
        {
            Toggle(m_Highlighted, state);
        }

        public virtual void ToggleSelected(bool state)
        {
            Toggle(m_Selected, state);
        }

        public virtual void ToggleLocked(bool state)
        {
            Toggle(m_Locked, state);
        }

        /// <summary>An empty tile drops its data and hides its content.</summary>
        public virtual void ToggleEmpty(bool state)
        {
            // Makes sure m_Transform and m_Root are found before they are compared.
            ForceAwake();
            if (state)
            {
                Item = null;
                m_OnSelected = null;
            }
            if (m_Transform != m_Root)
                m_Transform.gameObject.SetActive(!state);
        }

        public void ToggleFx(bool state)
        {
            Toggle(m_Fx, state);
        }

        public virtual void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            // Without an AnimationPlayer, the callback runs at once so that the caller's sequence
            // still goes on.
            if (m_Animation != null)
                m_Animation.Play(type, direction, callback);
            else
                callback.AttemptInvoke();
        }
        #endregion

        #region Methods/Protected
        /// <summary>Shows the item.</summary>
        protected abstract void PopulateWith(T data);
        #endregion

        #region Methods/Callbacks
        public void OnBtnTile(Interaction eventData)
        {
            // A tile that is empty or has no handler ignores the tap.
            if (m_OnSelected != null)
                m_OnSelected(this);
        }

        private static void Toggle(GameObject state, bool active)
        {
            if (state != null)
                state.SetActive(active);
        }
        #endregion
    }
}
