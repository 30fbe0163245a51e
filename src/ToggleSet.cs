using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public class ToggleSet : MonoBehaviour
	{
		[SerializeField] private ToggleButton m_Default;
		[SerializeField] private bool m_AllowSwitchOff;
		[SerializeField] private InteractionEvent m_OnToggle;

		private readonly List<ToggleButton> m_Buttons = new List<ToggleButton>();

		// Properties -------------------------------------------------------------

		public bool AllowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		/// <summary>
		/// Returns the ToggleButton that is currently on.
		/// </summary>
		public ToggleButton ActiveToggle { get; private set; }

		// Methods ----------------------------------------------------------------

		private void Awake()
		{
			ActiveToggle = null;
		}

		private void Start()
		{
			if (m_Default == null) {
				Debug.LogWarning("No default specified", this);
				// With no default set, the first registered toggle is used. This needs at least
				// one registered button by Start.
				m_Default = m_Buttons[0];
			}

			ResetSelection();
		}

		/// <summary>
		/// Ensure that the default toggle is activated (unless switching off is allowed)
		/// </summary>
		public void ResetSelection()
		{
			if (!m_AllowSwitchOff) {
				m_Default.SetToggle(true, false);
			}
		}

		public void RegisterToggle(ToggleButton btn)
		{
			if (!m_Buttons.Contains(btn)) {
				m_Buttons.Add(btn);
			}
		}

		public void UnregisterToggle(ToggleButton btn)
		{
			if (m_Buttons.Contains(btn)) {
				m_Buttons.Remove(btn);
			}
		}

		public bool NotifyToggleState(ToggleButton btn, bool state, Interaction eventData)
		{
			// Don't allow toggles to be flipped off, unless specified
			if (ActiveToggle == btn && !state && !m_AllowSwitchOff) {
				return true;
			}

			if (state) {
				m_OnToggle.Invoke(eventData);
				var current = ActiveToggle;
				// The new toggle is recorded before the old one is switched off. The old one's own
				// call then sees it is no longer active, so it can go off.
				ActiveToggle = btn;

				if (current != null && current != btn) {
					current.SetToggle(false);
				}
			}

			return state;
		}

		/// <summary>
		/// Turn all toggles off.
		/// </summary>
		public void DeactivateAllToggles()
		{
			var allowSwitch = m_AllowSwitchOff;
			// Switch-off is allowed for the moment so the active toggle can also be turned off,
			// and the setting is restored afterwards.
			m_AllowSwitchOff = true;
			m_Buttons.ForEach(obj => obj.SetToggle(false));
			m_AllowSwitchOff = allowSwitch;
		}
	}
}
