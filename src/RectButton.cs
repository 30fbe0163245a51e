/*
 * Turns an object with a trigger BoxCollider and a CanvasGroup into a button that sorts each press
 * into a tap, a drag or a long press. A press arrives as OnPointerDown, then OnPointerHold calls,
 * then OnPointerUp. Hold can switch the press to drag or long press once, and it keeps that mode
 * until release. Each mode fires Begin, Hold and End on its own InteractionHandler. The shared
 * m_EventData tracks the press and is passed to every listener. SetScale shrinks the visual while
 * pressed but counter-scales the collider so the world-space hit area stays fixed.
 */
using System.Collections.Generic;
using LanbeTia.Unity.JsonWrapper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Base for creating a rectangle-shaped button.
	/// </summary>
	[RequireComponent(typeof(BoxCollider), typeof(CanvasGroup))]
	[DisallowMultipleComponent]
	public class RectButton : ForceAwakeMono
	{
		/// <summary>
		/// Squared distance, so SqrMagnitude can be compared without a square root: a drag starts
		/// once total movement exceeds 50 units.
		/// </summary>
		private const float DragDeadZone = 50 * 50;
		private const float LongPressTime = 0.5f;
		/// <summary>
		/// Factor applied to the resting scale only while the Pressed trigger is active; None
		/// leaves the button at full size.
		/// </summary>
		private static readonly Dictionary<ButtonShrink, float> ShrinkScale = new Dictionary<ButtonShrink, float> {
			{ ButtonShrink.None	, 1f	},
			{ ButtonShrink.Small, 0.95f	},
			{ ButtonShrink.Large, 0.95f	}
		};

		[SerializeField] protected bool m_ResizeOnStart;
		[SerializeField] protected bool m_ClickThrough;
		[SerializeField] private int m_SortLayer;
		[SerializeField] private UiEffect m_FxValid;
		[SerializeField] private ButtonSfx m_Sfx;

		/// <summary>
		/// Decides which modes a press may switch to in ShouldBeDrag and ShouldBeLong; subclasses
		/// overwrite it in Awaken.
		/// </summary>
		[SerializeField, HideInInspector] protected ButtonMask m_Mask = ButtonMask.Tap;
		[SerializeField] protected InteractionHandler m_OnLong = new InteractionHandler();
		[SerializeField] protected InteractionHandler m_OnDrag = new InteractionHandler();
		[SerializeField] protected InteractionHandler m_OnTap = new InteractionHandler();
		[SerializeField] private bool m_Is2d = true;
		[SerializeField] protected ButtonShrink m_ShrinkStyle = ButtonShrink.Small;

		protected RectTransform m_Transform;
		private CanvasGroup m_CanvasGroup;

		private Interaction m_EventData;
		/// <summary>
		/// Collider centre and size at scale 1, kept so SetScale always divides the originals
		/// instead of compounding earlier scales.
		/// </summary>
		private Vector2 m_HitBoxCentre;
		private Vector3 m_HitBoxSize;
		private Vector3 m_RectScale;
		/// <summary>
		/// At most one of these is set, because OnPointerHold tests them in an else-if chain; both
		/// clear on release and on enable.
		/// </summary>
		private bool m_IsDrag;
		private bool m_IsLong;

		// Properties -------------------------------------------------------------

		public static int Layer3d
		{
			get { return LayerMask.NameToLayer("Button3d"); }
		}

		public static int Layer2d
		{
			get { return LayerMask.NameToLayer("Button2d"); }
		}

		public InteractionHandler OnLong
		{
			get { return m_OnLong; }
		}

		public InteractionHandler OnDrag
		{
			get { return m_OnDrag; }
		}

		public InteractionHandler OnTap
		{
			get { return m_OnTap; }
		}

		public Interaction EventData
		{
			get { return m_EventData; }
		}

		public bool ClickThrough
		{
			get { return m_ClickThrough; }
		}

		public bool Interactable
		{
			get { return HitBox.enabled; }
		}

		public int SortLayer
		{
			get { return m_SortLayer; }
		}

		public BoxCollider HitBox { get; private set; }

		// Methods ----------------------------------------------------------------

		protected override void Awaken()
		{
			if (!ButtonManager.IsAlive) {
				ButtonManager.Instance.Initialise();
			}

			gameObject.layer = m_Is2d ? Layer2d : Layer3d;

			// Kinematic and gravity-free so the physics simulation never moves the button.
			var rb = gameObject.ForceComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;

			m_Transform = transform.ToRect();
			// Captured before any SetScale call so the press shrink is always relative to the
			// authored scale.
			m_RectScale = m_Transform.localScale;
			m_CanvasGroup = GetComponent<CanvasGroup>();
			HitBox = GetComponent<BoxCollider>();
			HitBox.isTrigger = true;
			m_HitBoxCentre = HitBox.center;
			m_HitBoxSize = HitBox.size;
			m_EventData = new Interaction(m_Transform, this);
		}

		protected virtual void OnEnable()
		{
			// SetScale and m_EventData rely on fields assigned in Awaken, so ForceAwake runs
			// first; the lines after it return a button disabled mid-press to an idle state.
			ForceAwake();
			SetScale(1);
			m_EventData.OnRelease();
			m_IsLong = false;
			m_IsDrag = false;
		}


		protected virtual void Start()
		{
			if (m_ResizeOnStart) {
				ResizeToRect();
			}
		}

		protected virtual void Reset()
		{

		}

		public void Toggle(bool state)
		{
			ToggleInteractable(state);
			ToggleEnabled(state);
		}


		public void ToggleInteractable(bool state)
		{
			if (HitBox != null && HitBox.enabled != state) {
				HitBox.enabled = state;
			}
		}

		public void ToggleEnabled(bool state)
		{
			// 0.4 alpha is the disabled look; alpha is written only when it changes.
			float newAlpha = state ? 1 : 0.4f;
			if (m_CanvasGroup != null && m_CanvasGroup.alpha != newAlpha) {
				m_CanvasGroup.alpha = newAlpha;
			}
		}

		public void ResizeToRect()
		{
			ButtonUtility.AlignColliderToButton(this);
			// Re-cache after realigning so later SetScale calls start from the new collider.
			m_HitBoxCentre = HitBox.center;
			m_HitBoxSize = HitBox.size;
		}

		public virtual void OnPointerDown()
		{
			m_EventData.OnPointerDown();
			TriggerEffect(ButtonTrigger.Pressed);
			// Tap Begin fires on every press, even one that later becomes a drag or a long press.
			m_OnTap.Begin.Invoke(m_EventData);
		}

		/// <summary>
		/// Drag is tested before long press, so a press that has both moved past the dead zone and
		/// passed the hold time becomes a drag. Every trigger except Pressed restores full scale.
		/// </summary>
		public virtual void OnPointerHold(bool hit)
		{
			if (m_EventData.WasOnButton) {
				m_EventData.OnPointerHold(hit);

				if (m_IsDrag) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnDrag.Hold.Invoke(m_EventData);
				}
				else if (m_IsLong) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnLong.Hold.Invoke(m_EventData);
				}
				else if (ShouldBeDrag()) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnDrag.Begin.Invoke(m_EventData);
					m_IsDrag = true;
				}
				else if (ShouldBeLong()) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnLong.Begin.Invoke(m_EventData);
					m_IsLong = true;
				}
				else {
					TriggerEffect(hit ? ButtonTrigger.Normal : ButtonTrigger.InvalidTap);
					m_OnTap.Hold.Invoke(m_EventData);
				}
			}
		}

		/// <summary>
		/// A plain tap counts (ValidTap and Tap End) only when released with hit true; drag and
		/// long press end their own handler instead. OnRelease comes last so listeners still see
		/// this press's data.
		/// </summary>
		public virtual void OnPointerUp(bool hit)
		{
			if (m_EventData.WasOnButton) {
				m_EventData.OnPointerUp(hit);

				if (m_IsDrag) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnDrag.End.Invoke(m_EventData);
					m_IsDrag = false;
				}
				else if (m_IsLong) {
					TriggerEffect(ButtonTrigger.InvalidTap);
					m_OnLong.End.Invoke(m_EventData);
					m_IsLong = false;
				}
				else if (hit) {
					TriggerEffect(ButtonTrigger.ValidTap);
					m_OnTap.End.Invoke(m_EventData);
				}
				else {
					TriggerEffect(ButtonTrigger.InvalidTap);
				}

				m_EventData.OnRelease();
			}
		}

		private void TriggerEffect(ButtonTrigger trigger)
		{
			var pressed = trigger == ButtonTrigger.Pressed;
			// Only Pressed shrinks; every other trigger sets scale 1.
			SetScale(pressed ? ShrinkScale[m_ShrinkStyle] : 1);

			if (trigger == ButtonTrigger.ValidTap) {
				SFXManager.Instance.PlayButtonSfx(m_Sfx);

				if (m_FxValid != null) {
					m_FxValid.Play();
				}
			}
		}

		/// <summary>
		/// Scale must be nonzero. Example: at 0.95 a collider size of 100 becomes about 105.26
		/// locally, which the shrunk transform maps back to 100 in the world.
		/// </summary>
		private void SetScale(float scale)
		{
			m_Transform.localScale = m_RectScale * scale;
			HitBox.center = m_HitBoxCentre / scale;
			HitBox.size = m_HitBoxSize / scale;
		}

		/// <summary>
		/// A mask equal to Drag alone starts dragging on the first hold with no dead zone. A mask
		/// that also holds other flags needs movement: (30,40) gives 2500, not above the dead zone,
		/// while (30,41) gives 2581 and starts a drag.
		/// </summary>
		private bool ShouldBeDrag()
		{
			if (IsFlag(m_Mask, ButtonMask.Drag)) {
				return true;
			}

			if (HasFlag(m_Mask, ButtonMask.Drag)) {
				return Vector3.SqrMagnitude(m_EventData.TotalDeltaPos) > DragDeadZone;
			}

			return false;
		}

		/// <summary>
		/// Same rule as ShouldBeDrag: LongPress alone switches at once, a combined mask needs
		/// TotalDeltaTime above 0.5.
		/// </summary>
		private bool ShouldBeLong()
		{
			if (IsFlag(m_Mask, ButtonMask.LongPress)) {
				return true;
			}

			if (HasFlag(m_Mask, ButtonMask.LongPress)) {
				return m_EventData.TotalDeltaTime > LongPressTime;
			}

			return false;
		}

		/// <summary>
		/// Exact match, so it fails when the mask holds any other flag as well.
		/// </summary>
		public static bool IsFlag(ButtonMask bitmask, ButtonMask flag)
		{
			return bitmask == flag;
		}

		public static bool HasFlag(ButtonMask bitmask, ButtonMask flag)
		{
			// True when every bit of flag is set in bitmask, whatever other bits are set.
			return (bitmask & flag) == flag;
		}
	}
}
