using System;
using LanbeTia.Unity.JsonWrapper;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanbeTia.Unity.Mmaf
{
	[Serializable] public class ToggleEvent : UnityEngine.Events.UnityEvent<bool> {}

	public class ToggleButton : RectButton
	{
		[SerializeField] private InteractionEvent m_OnToggle;
		[SerializeField] private GameObject m_Target;
		[SerializeField] private ToggleSet m_Set;
		[SerializeField] private bool m_IsActive;

		private OnOffToggle m_OnOffToggle;

		// Properties -------------------------------------------------------------

		public ToggleSet ToggleSet
		{
			get { return m_Set; }
		}

		public bool Active
		{
			get { return m_IsActive; }
		}

		// Methods ----------------------------------------------------------------

		protected override void Awaken()
		{
			base.Awaken();
			m_OnTap.End.AddListener(OnTapEnd);
			// Toggles always respond to taps only, whatever the inspector mask says.
			m_Mask = ButtonMask.Tap;

			m_OnOffToggle = GetComponent<OnOffToggle>();

			if (m_Set != null) {
				m_Set.RegisterToggle(this);
			}
		}

		/// <summary>
		/// Toggle this toggle button, while deactivating any other toggle.
		/// </summary>
		/// <param name="state"> Desired state </param>
		/// <param name="fireEvent">
		/// If set to <c>true</c>, fire event containing tap data.
		/// </param>
		public void SetToggle(bool state, bool fireEvent = true)
		{
			if (m_Set != null) {
				// When the button is in a set, the set decides from the requested state: it keeps
				// its active toggle on unless switching off is allowed.
				state = m_Set.NotifyToggleState(this, state, EventData);
			}

			if (m_OnOffToggle != null) {
				m_OnOffToggle.SetState(state);
			}

			if (m_Target != null) {
				m_Target.SetActive(state);
			}

			m_IsActive = state;

			if (fireEvent) {
				m_OnToggle.Invoke(EventData);
			}
		}

		private void OnTapEnd(Interaction eventData)
		{
			// Runs only for a tap that ended on the button.
			SetToggle(!m_IsActive);
		}
	}
}
