/*
 * Adds a fight button to the dialog. Pressing it logs an analytics event and raises BtnFight, or
 * behaves like the close button when nobody subscribes.
 */
using UnityEngine.UI;

using P31.Analytics.MMAF;

namespace LanbeTia.Unity.Mmaf
{
	public class FriendDialog : Dialog 
	{
		protected RectButton m_BtnFight;

		protected Text m_TxtBtnFight;

		public event System.Action BtnFight;

		protected override void Awake ()
		{
			base.Awake ();

			m_BtnFight = m_Transform.FindComponent<RectButton>("Buttons/BtnFight");

			m_TxtBtnFight = m_BtnFight.transform.FindComponent<Text>("Txt");
		}

		public void SetBtnFightText(string key)
		{
			// The key is wrapped as "dialog-{key}-button" before localising.
			m_TxtBtnFight.LocaliseText(string.Format("dialog-{0}-button", key));
		}

		public virtual void OnBtnFight(Interaction eventData)
		{
			if(BtnFight == null) {

				OnBtnClose(eventData);
			
			} else {

				MMAFAnalytics.OsPvP();

				BtnFight();
			}
		}

		public void ToggleFightButton(bool state) 
		{
			m_BtnFight.Toggle(state);
		}
	}
}
