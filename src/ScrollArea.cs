/*
 * Scrolls m_Content along one axis inside its parent, using the RectButton drag events as input.
 * Drag Hold sets the Scroller's velocity. Update asks the Scroller for the next position each
 * frame, and UpdatePosition writes it, refreshes ScrollData and the scrollbar, and raises both
 * content-moved events. Release lets the Scroller coast; a tap stops all motion. ScrollTo tweens
 * or jumps, switching off Update and input during a tween. OnContentResized rebuilds the Scroller
 * and must be called when the content size changes.
 */
using System;
using System.Linq;
using LanbeTia.Unity.JsonWrapper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class ScrollArea : RectButton
	{
		/// <summary>
		/// Starts with an empty handler so it can be raised without any subscribers.
		/// </summary>
		public event Action<ScrollData> OnContentMoved = (ScrollData arg) => { };
		private const float MaxDuration = 2f;
		/// <summary>
		/// Tween speed in units per second: a 384-unit scroll takes 0.5 s, and a 3000-unit one
		/// would take about 3.9 s but is capped at MaxDuration.
		/// </summary>
		private const float LerpSpeed = 768f;

		[SerializeField] private RectTransform m_ScrollAnchor;
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private ScrollEvent m_OnContentMoved;
		[SerializeField] private ScrollDirection m_Direction;
		[SerializeField] private EaseType m_EaseType = EaseType.SineInOut;
		[SerializeField] private bool m_OmnidirectionalSwipe = true;
		[SerializeField] private bool m_CanOverflow = true;
		[SerializeField] private bool m_CanReset = true;

		private ScrollData m_ScrollData;
		private Scrollbar m_ScrollBar;
		private Scroller m_Scroller;
		private bool m_Released;
		private bool m_BadSwipe;

		// Properties -------------------------------------------------------------

		public ScrollDirection ScrollDirection
		{
			get { return m_Direction; }
		}

		/// <summary>
		/// The RectTransform that should be offset when scrolling. Must be
		/// the same as the Scroll Anchor of the scroll area.
		/// </summary>
		public RectTransform Content
		{
			get { return m_Content; }
		}

		/// <summary>
		/// Returns an object detailing the position of the scroll area.
		/// </summary>
		public ScrollData ScrollData
		{
			get { return m_ScrollData; }
		}

		// Methods ----------------------------------------------------------------

		protected override void Awaken()
		{
			base.Awaken();

			// Update moves m_ScrollAnchor, while the Scroller and ScrollData measure m_Content, so
			// they must be the same object.
			if (m_ScrollAnchor != m_Content) {
				Debug.LogError("Scroll anchor is not content!\n", this);
				Debug.Break();
			}

			m_ScrollBar = GetComponentInChildren<Scrollbar>();
			m_ScrollData = new ScrollData();

			// Builds m_Scroller before the first Update and may disable this component when the
			// content fits.
			OnContentResized();
			m_OnTap.Begin.AddListener(OnTapBegin);
			m_OnDrag.Begin.AddListener(OnDragBegin);
			m_OnDrag.Hold.AddListener(OnDragHold);
			m_OnDrag.End.AddListener(OnDragEnd);
			// Overrides the inspector values: drag and long press must be possible, and the scroll
			// surface must not shrink when pressed.
			m_Mask = ButtonMask.TapDragAndLongPress;
			m_ShrinkStyle = ButtonShrink.None;
		}

		protected override void Reset()
		{
			base.Reset();
			m_Direction = ScrollDirection.Vertical;
			m_ResizeOnStart = true;
			m_ClickThrough = true;
			UpdateScrollData();
		}

		private void Update()
		{
			var anchorPos = m_ScrollAnchor.anchoredPosition;
			// The Scroller returns a Vector2, so this calls the Vector2 overload.
			UpdatePosition(m_Scroller.UpdatePosition(anchorPos, m_Released));
		}

		/// <summary>
		/// Maps a scroll distance onto the anchor: horizontal scroll 200 gives x = -200, vertical
		/// 200 gives y = 200. The ScrollTo tween drives this overload.
		/// </summary>
		private void UpdatePosition(float pos)
		{
			var newPos = m_ScrollAnchor.anchoredPosition;

			if (m_Direction == ScrollDirection.Horizontal) {
				newPos.x = -pos;
			}
			else {
				newPos.y = pos;
			}

			UpdatePosition(newPos);
		}

		private void UpdatePosition(Vector2 newPos)
		{
			if (m_ScrollAnchor.anchoredPosition != newPos) {
				// ScrollData is updated before the assignment because it reads the old position
				// from m_Content to compute the delta.
				UpdateScrollData(newPos);
				m_ScrollAnchor.anchoredPosition = newPos;
				UpdateScrollBar(m_ScrollData.NormalisedScroll);
				m_OnContentMoved.Invoke(m_ScrollData);
				OnContentMoved(m_ScrollData);
			}
		}

		/// <summary>
		/// Scroll to the beginning of the scroll area.
		/// </summary>
		/// <param name="force"> If set to <c>true</c>, it will scroll regardless of the value set for Can Reset</param>
		public void ResetScroll(bool force)
		{
			// Content is moved only when reset is allowed or forced, but motion stops either way.
			if (m_CanReset || force) {
				m_Content.anchoredPosition = Vector2.zero;
				UpdateScrollBar(0);
			}

			StopScrolling();
		}

		/// <summary>
		/// Stop scrolling immediately.
		/// </summary>
		public void StopScrolling()
		{
			m_Scroller.Velocity = Vector2.zero;
			// Clearing m_Released keeps the Scroller from treating the next frames as post-release
			// coasting.
			m_Released = false;
			m_BadSwipe = false;
		}

		/// <summary>
		/// Call if the content of the scroll area has changed since this object was instantiated.
		/// </summary>
		public void OnContentResized()
		{
			// A new Scroller is needed because it captures content and parent sizes when it is
			// constructed; when nothing can scroll, Update is disabled and the content snaps to
			// the origin.
			m_Scroller = new Scroller(m_Content, m_Direction, m_CanOverflow);
			enabled = m_Scroller.ShouldBeScrollable;

			if (!enabled) {
				m_Content.anchoredPosition = Vector2.zero;
			}

			if (m_ResizeOnStart) {
				ResizeToRect();
			}

			UpdateScrollData();

			if (m_ScrollBar != null) {
				var refRect = m_Content.parent.GetRect();
				var boxSize = refRect.rect.size.GetSize(m_Direction);
				var mySize = m_Content.rect.size.GetSize(m_Direction);

				m_ScrollBar.SetActive(m_Scroller.ShouldBeScrollable);
				// Thumb size is the visible fraction: a 400-unit box over 1000 units of content
				// gives 0.4.
				m_ScrollBar.size = boxSize / mySize;
				m_ScrollBar.value = 0f;
			}
		}

		/// <summary>
		/// Scroll the grid to a certain position.
		/// </summary>
		/// <param name="pos"> Position to scroll to </param>
		/// <param name="instant"> If set to <c>true</c>, it will scroll without any animation </param>
		/// <param name="callback"> Method that will be invoked after scrolling has finished </param>
		public void ScrollTo(float pos, bool instant, Action callback = null)
		{
			if (m_Scroller.ShouldBeScrollable) {
				this.StopAllTweens();
				m_Scroller.Velocity = Vector2.zero;
				// Clamped to the bounds without overflow: with a maximum of 600, a request for 800
				// scrolls to 600.
				pos = ClampPosition(pos);

				if (!instant) {
					// Update and input are switched off so drag velocity cannot fight the tween;
					// the completion callback switches them back on.
					enabled = false;
					ToggleInteractable(false);

					var initial = m_ScrollData.AbsoluteScroll;
					var duration = Mathf.Abs(pos - initial) / LerpSpeed;
					duration = duration.Min(MaxDuration);
					var tween = this.Create<ValueTween>(duration, m_EaseType, () => {
						enabled = true;
						ToggleInteractable(true);
						callback.AttemptInvoke();
					});

					tween.Initialise(initial, pos, UpdatePosition);
				}
				else {
					UpdatePosition(pos);
				}
			}
			else {
				// When the content cannot scroll, the callback still runs, at once.
				callback.AttemptInvoke();
			}
		}

		/// <summary>
		/// Converts the scroll distance into an anchor vector, clamps it with the Scroller and
		/// converts back, negating x for horizontal.
		/// </summary>
		private float ClampPosition(float original)
		{
			var pos = m_Content.anchoredPosition;

			if (m_Direction == ScrollDirection.Horizontal) {
				pos.x = -original;
			}
			else {
				pos.y = original;
			}

			pos = m_Scroller.Clamp(pos);

			if (m_Direction == ScrollDirection.Horizontal) {
				return -pos.x;
			}

			return pos.y;
		}

		private void UpdateScrollBar(float value)
		{
			if (m_ScrollBar != null) {
				m_ScrollBar.value = value;
			}
		}

		private void UpdateScrollData(Vector2? newPosition = null)
		{
			var oldPos = m_Content.anchoredPosition;
			var max = m_Scroller.GetMax(m_Direction);
			// With no new position, old and new match, so the delta is zero.
			var pos = newPosition ?? oldPos;
			m_ScrollData.OnScrolled(oldPos, pos, max, m_Direction);
		}

		private void OnTapBegin(Interaction eventData)
		{
			// Stops any running ScrollTo tween, so a touch takes over from an animated scroll.
			GetComponents<Tween>().ToList().ForEach(t => t.Stop());
			StopScrolling();
		}

		private void OnDragBegin(Interaction eventData)
		{
			// A swipe that starts off the scroll axis sets m_BadSwipe, which ignores the whole
			// drag until release.
			if (!m_OmnidirectionalSwipe) {
				var swipe = ScrollUtility.GetDirection(eventData.TotalDeltaPos);
				if (!m_Direction.Matches(swipe)) {
					m_BadSwipe = true;
					return;
				}
			}

			OnDragHold(eventData);
		}

		private void OnDragHold(Interaction eventData)
		{
			if (!m_BadSwipe) {
				// Frame movement becomes units per second: 12 units in a 0.016 s frame gives 750.
				// The cross axis is zeroed so only the scroll axis moves.
				var velocity = eventData.DeltaPos/Time.deltaTime;

				if (m_Direction == ScrollDirection.Vertical) {
					velocity.x = 0;
				}
				else {
					velocity.y = 0;
				}

				m_Scroller.Velocity = velocity;
			}
		}

		private void OnDragEnd(Interaction eventData)
		{
			// Released lets the Scroller apply friction or pull back, and clearing m_BadSwipe lets
			// the next drag be tested again.
			m_Released = true;
			m_BadSwipe = false;
		}
	}
}
