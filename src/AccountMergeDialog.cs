/*
 * Lets the player pick between the profile held in GameState.User and a loaded profile, confirm
 * the pick, and then save it. Awake finds the panels and wires each compare panel's button, so it
 * must run before Initialise uses them. Control moves from the compare panel to the confirm panel,
 * then to the saving panel and finally to the exit panel. On Yes the chosen profile becomes the
 * user, and the caller's login callback receives Continue, which saves to cache and server. Finish
 * invokes the caller's finish callback and closes the dialog.
 */
using UnityEngine;

using P31.Analytics.MMAF;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class AccountMergeDialog : Dialog 
	{
		UserProfile m_LoadedProfile;

		UserProfile m_ChosenProfile;

		System.Action<System.Action> m_FinishLogin;

		System.Action m_FinishDialog;

		RectTransform m_Compare;
		
		RectTransform m_Confirm;
		
		RectTransform m_Saving;

		RectTransform m_Exit;

		SyncInfoPanel m_Cache;

		SyncInfoPanel m_Server;

		SyncInfoPanel m_ConfirmSync;
		
		protected override void Awake ()
		{
			base.Awake ();

			m_Compare = m_Transform.FindRect("ComparePanel");

			m_Cache = m_Compare.FindComponent<SyncInfoPanel>("Cache");
			m_Server = m_Compare.FindComponent<SyncInfoPanel>("Server");

			m_Confirm = m_Transform.FindRect("ConfirmPanel");

			m_ConfirmSync = m_Confirm.FindComponent<SyncInfoPanel>("Info");

			m_Saving = m_Transform.FindRect("SavingPanel");

			m_Exit = m_Transform.FindRect("ExitPanel");

			// The server panel selects the loaded profile, while the cache panel selects whatever
			// GameState.User holds when it is pressed.
			m_Server.BtnPressed += delegate {
				GoToConfirm(m_LoadedProfile);
			};

			m_Cache.BtnPressed += delegate {
				GoToConfirm(GameState.User);
			};
		}

		public void Initialise(UserProfile loaded, System.Action<System.Action> login, System.Action finish)
		{
			m_LoadedProfile = loaded;

			m_FinishLogin = login;

			m_FinishDialog = finish;

			m_Compare.SetActive(true);

			// Each panel also receives the other profile as a second argument only when the loaded
			// profile has at least one fighter.
			if (m_LoadedProfile.Fighters.Count > 0) {
				m_Cache.Initialise(GameState.User, m_LoadedProfile);
				m_Server.Initialise(m_LoadedProfile, GameState.User);
			} else {
				m_Cache.Initialise(GameState.User);
				m_Server.Initialise(m_LoadedProfile);
			}
		}

		void GoToConfirm(UserProfile profile) 
		{
			m_ChosenProfile = profile;

			m_Compare.SetActive (false);
			
			m_Confirm.SetActive (true);

			m_ConfirmSync.Initialise (profile);
		}

		public void OnBtnYes(Interaction eventData)
		{
			m_Confirm.SetActive (false);
			
			m_Saving.SetActive (true);

			MonoSingleton<GameState>.Instance.SetUser(m_ChosenProfile);

			// Tokens come from the loaded profile after the swap, so even choosing the cached
			// profile leaves it carrying the loaded profile's network tokens.
			GameState.User.Network.SetTokens(m_LoadedProfile.Network);

			// Saving does not start here; it waits until the login callback invokes Continue.
			m_FinishLogin.Invoke (Continue);
		}

		public void OnBtnNo(Interaction eventData)
		{
			m_Compare.SetActive (true);
			
			m_Confirm.SetActive (false);
			
			// The choice is cleared, and a compare-panel press sets it again before the confirm
			// panel can be shown.
			m_ChosenProfile = null;
		}

		void Continue() 
		{
			GameState.SaveToCache(false);

			// The exit panel only appears once SaveToServer invokes its callback.
			GameState.SaveToServer(delegate {

				m_Saving.SetActive (false);
				
				m_Exit.SetActive (true);
			});
		}

		public void OnBtnFinish(Interaction eventData) 
		{
			m_FinishDialog.Invoke();

			Close ();
		}
	}
}
