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

        public IGameData Data { get { return this.Item; } }

        public string Id { get { return this.Item.GetIdOrDefault(); } }

        /// <summary>The tile's position, handed over with its data.</summary>
        public int Index { get; private set; }

        public GameObject RootObject { get { return this.gameObject; } }

        public RectTransform Root { get { return this.m_Root; } }
        #endregion

        #region Methods/Unity
        protected override void Awaken()
        {
            this.m_Root = this.transform.ToRect();
            this.m_Transform = this.m_Root.FindRect("Button") ?? this.m_Root;
            this.m_Button = this.m_Transform.GetComponent<RectButton>();
            this.m_Animation = this.GetComponent<AnimationPlayer>();
            this.m_Highlighted = this.m_Root.FindGameObject("Highlighted");
            this.m_Selected = this.m_Root.FindGameObject("Selected");
            this.m_Locked = this.m_Root.FindGameObject("Locked");
            this.m_Fx = this.m_Root.FindGameObject("Fx");

            if (this.m_Button != null)
            {
                this.m_Button.ForceAwake();
                this.m_Button.OnTap.End.AddListener(this.OnBtnTile);
            }
        }
        #endregion

        #region Methods/Public
        public void Initialise(IGameData data, int index)
        {
            this.gameObject.SetActive(true);
            this.ForceAwake();
            this.ToggleEmpty(false);
            this.Item = data as T;
            this.Index = index;
            this.Refresh();
        }

        public void Refresh()
        {
            if (this.Item != null)
                this.PopulateWith(this.Item);
        }

        /// <summary>Puts the tile under the parent at the position, measured from its top left corner.</summary>
        public void SetParent(RectTransform parent, Rect position)
        {
            this.ForceAwake();
            this.m_Root.SetParent(parent, false);
            this.m_Root.anchorMin = this.m_Root.anchorMax = this.m_Root.pivot = new Vector2(0f, 1f);
            this.m_Root.anchoredPosition = position.position;
            this.m_Root.sizeDelta = position.size;
            this.gameObject.SetActive(true);
        }

        public void SetSelectedHandler(Action<ITile> onSelected)
        {
            this.m_OnSelected = onSelected;
        }

        public void ToggleInteractable(bool state)
        {
            if (this.m_Button != null)
                this.m_Button.ToggleInteractable(state);
        }

        public void ToggleButton(bool state)
        {
            if (this.m_Button != null)
                this.m_Button.Toggle(state);
        }

        public virtual void ToggleHighlighted(bool state)
        {
            Toggle(this.m_Highlighted, state);
        }

        public virtual void ToggleSelected(bool state)
        {
            Toggle(this.m_Selected, state);
        }

        public virtual void ToggleLocked(bool state)
        {
            Toggle(this.m_Locked, state);
        }

        /// <summary>An empty tile drops its data and hides its content.</summary>
        public virtual void ToggleEmpty(bool state)
        {
            this.ForceAwake();
            if (state)
            {
                this.Item = null;
                this.m_OnSelected = null;
            }
            if (this.m_Transform != this.m_Root)
                this.m_Transform.gameObject.SetActive(!state);
        }

        public void ToggleFx(bool state)
        {
            Toggle(this.m_Fx, state);
        }

        public virtual void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            if (this.m_Animation != null)
                this.m_Animation.Play(type, direction, callback);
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
            if (this.m_OnSelected != null)
                this.m_OnSelected(this);
        }

        private static void Toggle(GameObject state, bool active)
        {
            if (state != null)
                state.SetActive(active);
        }
        #endregion
    }
}
