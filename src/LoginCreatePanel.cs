/*
 * Creates or merges an account through Kimura.Instance, then logs in by handing Social.localUser's
 * details to the AttemptLogin delegate. Button input is turned off while a request runs and turned
 * back on in either callback. Errors appear in the error text, and Failed is raised a few seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

using P31.Analytics.MMAF;

namespace LanbeTia.Unity.Mmaf
{
	public class LoginCreatePanel : MonoBehaviour 
	{
		Text m_TxtError;

		Text m_TxtBody;

		public AttemptLoginHandler AttemptLogin = delegate {};

		public event System.Action Failed = delegate {};

		void Awake ()
		{
			m_TxtError = transform.FindComponent<Text>("Content/TxtError");

			m_TxtBody = transform.FindComponent<Text>("Content/TxtBody");

			SetError(string.Empty);

			SetText(string.Empty);
		}

		public void Create(string username, string question, string answer, string email, string password)
		{
			// Callbacks first check that the panel still exists, since it may be destroyed before
			// the request returns.
			PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

			SetError(string.Empty);

			// The password is sent as its HashToMD5 value, never as entered.
			Kimura.Instance.CreateAccount(username, email, password.HashToMD5(), question, answer, delegate {

				// Create's callbacks also require the panel to be active in the hierarchy, whereas
				// Merge's only require that it still exists.
				if(this != null && gameObject.activeInHierarchy) {

					Singleton<MMAFAnalytics>.Instance.Register();

					PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);

					Login();
				}

			}, delegate {

				if(this != null && gameObject.activeInHierarchy) {

					PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
					
					SetError(Kimura.Message);
					
					this.WaitFor(3.0f, Failed);
				}
			});
			
			// This runs as soon as the request is issued, so it shows Kimura.Message as it is
			// then, before any callback.
			SetText(Kimura.Message);
		}

		public void Merge(string userId, string password, string answer)
		{
			PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

			SetError(string.Empty);

			Kimura.Instance.MergeAccount(userId, password.HashToMD5(), answer, delegate {
				
				if(this != null) {

					PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);

					Login();
				}
				
			}, delegate {
				
				if(this != null) {

					PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
					
					SetError(Kimura.Message);
					
					this.WaitFor(3.0f, Failed);
				}
			});
			
			SetText(Kimura.Message);
		}

		public void SetText(string text)
		{
			m_TxtBody.text = text;
		}

		void SetError(string error)
		{
			m_TxtError.text = error;	
		}

		void Login() 
		{
			var localUser = Social.localUser;

			Debug.Log("User OnLoginCreatePanel = " + localUser);

			if(localUser != null) {

				// The device id, local user id and user name fill AttemptLogin's email, password
				// and username positions in that order.
				Attempt(Device.DeviceId, localUser.id, localUser.userName);
			
			} else {

				SetError("User does not exist, please try again.");

				this.WaitFor(3.0f, Failed);
			}
		}
		
		void Attempt(string email, string password, string username) 
		{
			// The callback passed here shows Kimura.Message as an error and raises Failed after
			// two seconds.
			AttemptLogin(email, password, username, delegate {

				if(this != null) {

					SetText(string.Empty);

					SetError(Kimura.Message);
					
					this.WaitFor(2.0f, Failed);
				}
			});		
			
			SetText(Kimura.Message);
		}
	}
}
