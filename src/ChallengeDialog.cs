/*
 * Runs one challenge between two players as a state machine. SetState stores a ChallengeState and
 * dispatches to a handler that sets the title, text and visible buttons, and rebinds the delegate
 * fields that the primary, close, accept and reject buttons invoke. An outgoing challenge goes
 * Requesting, then Waiting; an incoming one goes Request, where accepting polls for a match. Both
 * paths can reach Join, which also polls. BeginMatch sets up CombatInfo and raises FoundMatch.
 * Join, accept, reject and cancel calls on Kimura.Instance retry themselves from their second
 * callback. Leave clears the challenge, raises Cleanup and closes.
 */
using UnityEngine;
using UnityEngine.UI;


using P31.Analytics.MMAF;

using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class ChallengeDialog : Dialog 
	{
		Transform m_ConfirmButtons;

		Text m_TxtBtnAccept;
		Text m_TxtBtnReject;

		ChallengeMessage m_Challenge;
			
		ChallengeableUser m_Opponent;

		ChallengeState m_State;

		public event System.Action FoundMatch = delegate {};

		public event System.Action Cleanup = delegate {};

		/// <summary>
		/// The primary and close buttons never act directly; Awake routes them to whatever these
		/// fields hold, and each state handler reassigns them.
		/// </summary>
		System.Action m_OverrideBtnPrimary = delegate {};
		System.Action m_OverrideBtnClose = delegate {};

		/// <summary>
		/// Only Old and Request assign these, so the confirm row's buttons do nothing in the other
		/// states.
		/// </summary>
		System.Action m_BtnReject = delegate {};
		System.Action m_BtnAccept = delegate {}; 

		protected override void Awake ()
		{
			base.Awake();

			var buttons = m_Transform.FindRect("Buttons");

			m_ConfirmButtons = buttons.FindChild("Confirm");

			m_TxtBtnAccept = m_ConfirmButtons.FindComponent<Text>("BtnAccept/Txt");
			m_TxtBtnReject = m_ConfirmButtons.FindComponent<Text>("BtnReject/Txt");

			BtnPrimary += delegate {
				m_OverrideBtnPrimary.AttemptInvoke();
			};

			BtnClose += delegate {
				m_OverrideBtnClose.AttemptInvoke();
			};
		}

		public void SetOpponent(ChallengeableUser opponent)
		{
			m_Opponent = opponent;
		}

		public void SetChallenge(ChallengeMessage message)
		{
			m_Challenge = message;
		}

		public void SetState(ChallengeState state)
		{
			m_State = state;
			
			OnStateChanged();
		}

		void OnStateChanged ()
		{
			switch (m_State) {
			case ChallengeState.None : 
				None();
				break;
				
			case ChallengeState.Requesting : 
				Requesting();
				break;
				
			case ChallengeState.Old : 
				Old();
				break;
				
			case ChallengeState.Waiting : 
				Waiting();	
				break;
				
			case ChallengeState.Request : 
				Request();
				break;
				
			case ChallengeState.Accepted : 
			// The incoming and outgoing forms of acceptance share one handler, and so do the two
			// forms of rejection.
			case ChallengeState.Accept : 
				Accepted();
				break;
				
			case ChallengeState.Rejected : 
			case ChallengeState.Reject : 
				Rejected();
				break;
					
			case ChallengeState.Cancelled : 
				Cancelled();
				break;
				
			case ChallengeState.Join : 
				Join();
				break;
			} 
		}

		/// <summary>
		/// The confirm row and the primary button are always shown in opposite states.
		/// </summary>
		void ToggleConfirm(bool state)
		{
			m_ConfirmButtons.SetActive(state);
			m_BtnPrimary.SetActive(!state);
		}

		void SetConfirmButtonText(string accept, string reject) 
		{
			// For example, the accept key "server-challenge-accept" becomes the localisation key
			// "dialog-server-challenge-accept-button".
			m_TxtBtnAccept.LocaliseText(string.Format("dialog-{0}-button", accept));
			m_TxtBtnReject.LocaliseText(string.Format("dialog-{0}-button", reject));
		}

		void None()
		{
			m_OverrideBtnClose = Cancel;

			m_BtnPrimary.SetActive (false);

			m_ConfirmButtons.SetActive (false);

			SetTitle ("server-sent-challenge-waiting");
			SetText ("server-sending-challenge");
		}

		void Requesting() 
		{
			int versionInt = Application.version.GetVersionInt();

			// A challenge is sent only when both version ints match exactly; any difference fires
			// Cleanup and moves to Old, which works out which side is behind.
			if (versionInt == m_Opponent.VersionInt) {

				var message = new ChallengeMessage (GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Request, m_Opponent.UserId, m_Opponent.FighterId, string.Empty);

				SetTitle ("server-challenge");
				SetText ("server-sending-challenge");

				SetBtnPrimaryText ("server-sending-challenge-cancel");

				ToggleConfirm (false);
				ToggleBtnPrimary (true);

				m_OverrideBtnPrimary = Cancel;
				m_OverrideBtnClose = Cancel;

				SendChallenge (message);

			} else {

				Cleanup.AttemptInvoke();
				
				SetState(ChallengeState.Old);
			}
		}

		void Old() 
		{
			int versionInt = Application.version.GetVersionInt();

			// For example, a local version of 10 against an opponent's 12 gives iAmOld true, so
			// accepting opens a URL; otherwise accepting posts a VersionMessage to the opponent
			// and leaves.
			bool iAmOld = versionInt < m_Opponent.VersionInt;

			SetTitle ("old");
			SetText (iAmOld ? "i-am-old" : "they-are-old", m_Opponent.Username);

			SetConfirmButtonText(iAmOld ? "i-am-old-update" : "they-are-old-confirm", "i-am-old-cancel");

			ToggleConfirm (true);

			m_BtnAccept = delegate {

				if(iAmOld) {

					Application.OpenURL("market://details?id=com.example.mmaf");

				} else {

					var message = new VersionMessage(m_Opponent.UserId , GameState.User.Name,  GameState.User.Id);

					Kimura.Instance.PostMessage(m_Opponent.UserId, message);
					
					Leave();
				}	
			};

			m_BtnReject = Leave;
		}
		
		protected void SendChallenge(ChallengeMessage message) 
		{
			ToggleConfirm(false);
			
			m_OverrideBtnClose = Cancel;
			m_OverrideBtnPrimary = Cancel;
			
			// On success the message is stored so later states can read its SessionId and
			// Username. On failure only the text changes, and Cancel stays bound to both buttons.
			Kimura.Instance.SendChallenge(message, delegate {
				
				SetChallenge(message);
				
				SetState(ChallengeState.Waiting);
				
			}, delegate {
				
				SetTitle ("server-sent-challenge-fail");
				SetText ("server-sent-challenge-fail", Kimura.Message);
				
			});
		}

		void Waiting() 
		{
			SetTitle ("server-challenge");
			SetText ("server-sent-challenge-waiting");
			SetBtnPrimaryText ("server-sending-challenge-cancel");
		}

		void Accepted()
		{
			SetTitle ("server-challenge");
			SetText ("server-challenge-accepted", m_Challenge.Username);

			ToggleBtnPrimary(false);
			
			// If the client holds no challenge, or holds one with a different session id, a
			// Cancelled message is sent instead of joining.
			if(Kimura.Instance.Challenge == null || Kimura.Instance.Challenge.SessionId != m_Challenge.SessionId) {

				var message = new ChallengeMessage(GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Cancelled, m_Challenge.UserId, m_Challenge.FighterId, m_Challenge.SessionId);

				Cancel(message);

				return;
			}

			Kimura.Instance.HandleChallengeAccept(m_Challenge);

			SetState (ChallengeState.Join);
		}

		void Join()
		{
			var message = new ChallengeMessage (GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Join, m_Challenge.UserId, m_Challenge.FighterId, m_Challenge.SessionId);

			JoinChallenge (message);
		}

		void JoinChallenge(ChallengeMessage message)
		{
			Kimura.Instance.JoinChallenge (message, delegate {
				
				SetTitle ("server-challenge");
				ForceText (Kimura.Message);

				ToggleBtnPrimary(false);
				
				PollMatch();

			}, delegate {

				// A failed join retries at once with the same message, with no limit or delay in
				// this code.
				JoinChallenge(message);
			});		
		}

		void Rejected()
		{
			Kimura.Instance.HandleChallengeReject ();

			SetTitle ("server-challenge");
			SetText ("server-challenge-rejected", m_Challenge.Username);
		
			SetBtnPrimaryText ("save-user-fail-close");

			m_OverrideBtnClose = Leave;
			m_OverrideBtnPrimary = Leave;

			Cleanup.AttemptInvoke ();
		}

		void Cancelled() 
		{
			Kimura.Instance.HandleChallengeCancel();

			SetTitle ("server-challenge");
			SetText ("server-challenge-cancelled");

			SetBtnPrimaryText ("save-user-fail-close");
			
			ToggleConfirm (false);

			m_OverrideBtnClose = Leave;
			m_OverrideBtnPrimary = Leave;

			Cleanup.AttemptInvoke ();				
		}

		void PollMatch()
		{
			// Unity's overloaded equality reports a destroyed dialog as null, so poll callbacks
			// that arrive after destruction stop here.
			if(this == null) {
				return;
			}

			if(Kimura.Instance.Challenge == null) {
				
				Leave();

				return;
			}

			Kimura.Instance.PollMatch(delegate(FighterProfile fighter) {

				bool requestFriendDetails = false;

				// Without a known opponent, a blank one is created and filled from GetFriendInfo
				// before the match begins; either failure callback cancels instead.
				if(m_Opponent == null) {

					requestFriendDetails = true;

					m_Opponent = new ChallengeableUser();
				}

				string userId = Kimura.Instance.Challenge.Message.UserId;

				if(requestFriendDetails) {

					Kimura.Instance.GetFriendInfo(userId, delegate(JsonObject data) {

						m_Opponent.Deserialise(data);

						BeginMatch(fighter);		
					
					}, delegate {

						Cancel();

					}, delegate {

						Cancel();

					});

				} else {
					BeginMatch(fighter);
				}


			}, delegate {

				// A poll that finds no match waits Kimura.FightPollTime and polls again. Polling
				// continues until a match is found, the challenge is cleared or the dialog is
				// destroyed.
				this.WaitFor(Kimura.FightPollTime, () => {
					
					if(this != null) {
						
						PollMatch();
					}
				});				
			});
		}

		void BeginMatch(FighterProfile fighter) 
		{
			m_Opponent.SetFighter(fighter);

			m_Opponent.OnDeserialised();

			CombatInfo.Instance.Opponent = m_Opponent.Fighter;

			string userId = Kimura.Instance.Challenge.Message.UserId;

			// The challenger's UserId being in the friend list picks a friend game; otherwise a
			// ranked game starts.
			if(GameState.User.Friends.Contains(FriendList.Friend, userId)) {
				
				CombatInfo.Instance.StartFriendGame();

			} else {

				CombatInfo.Instance.StartRankedGame();
			}

			FoundMatch.AttemptInvoke();
		}

		void Request() 
		{
			Kimura.Instance.HandleChallengeRequest (m_Challenge);

			SetTitle ("server-challenge");
			SetText ("server-challenge-request", m_Challenge.Username);

			SetConfirmButtonText ("server-challenge-accept", "server-challenge-decline");

			ToggleConfirm(true);

			m_BtnAccept = delegate {

				m_ConfirmButtons.SetActive(false);

				var message = new ChallengeMessage (GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Accept, m_Challenge.UserId, m_Challenge.FighterId, m_Challenge.SessionId);
				
				AcceptChallenge(message);

			};

			m_BtnReject =  delegate {

				m_ConfirmButtons.SetActive(false);

				var message = new ChallengeMessage (GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Reject, m_Challenge.UserId, m_Challenge.FighterId, m_Challenge.SessionId);
				
				RejectChallenge(message);
			};

			// Closing the dialog while a request is shown declines it.
			m_OverrideBtnClose = m_BtnReject;
		}

		void AcceptChallenge(ChallengeMessage message) 
		{
			Kimura.Instance.AcceptChallenge (message, delegate {
				
				SetTitle ("server-challenge");
				ForceText (Kimura.Message);
				SetBtnPrimaryText ("server-sending-challenge-cancel");
				
				m_OverrideBtnClose = delegate {
					
					// The cancel is built from Kimura.Instance.Challenge at the moment of the
					// press, not from m_Challenge.
					var cancel = new ChallengeMessage (GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Cancelled, Kimura.Instance.Challenge.Message.UserId, Kimura.Instance.Challenge.Message.FighterId, Kimura.Instance.Challenge.SessionId);
					
					Cancel(cancel);
				};
				
				m_OverrideBtnPrimary = m_OverrideBtnClose;
				
				PollMatch();
					
			}, delegate {

				AcceptChallenge(message);

			}, delegate {

				SetTitle ("server-challenge");
				ForceText (Kimura.Message);

				ToggleConfirm (false);
				
				m_OverrideBtnPrimary = Leave;
				m_OverrideBtnClose = Leave;
			});
		}

		void RejectChallenge(ChallengeMessage message, bool withDialog = true) 
		{
			// Both the success and the third callback run RejectSuccess, so the dialog ends in the
			// same state either way.
			Kimura.Instance.RejectChallenge (message, RejectSuccess, delegate {

				RejectChallenge(message);
				
			}, RejectSuccess);
		}

		void RejectSuccess()
		{
			SetTitle ("server-challenge");
			SetBtnPrimaryText ("save-user-fail-close");
			ForceText (Kimura.Message);
			
			Kimura.Instance.HandleChallengeReject ();

			m_OverrideBtnClose = Leave;
			m_OverrideBtnPrimary = Leave;
			
			ToggleConfirm (false);

			Cleanup.AttemptInvoke ();
		}

		public void OnBtnAccept(Interaction eventData)
		{
			m_BtnAccept.AttemptInvoke();
		}

		public void OnBtnReject(Interaction eventData) 
		{
			m_BtnReject.AttemptInvoke();
		}
		
		void Cancel(ChallengeMessage toSend)
		{
			ToggleBtnPrimary(false);

			// A message is sent only when the client still holds a challenge; otherwise the dialog
			// just leaves.
			if(Kimura.Instance.Challenge != null) {

				CancelChallenge(toSend);

			} else {
				
				Leave();
			}		
		}

		void Cancel()
		{
			// There are three cases. Opponent and challenge both set sends Cancelled to the
			// opponent's ids. A challenge with no opponent sends Reject to the challenger. Any
			// other combination leaves.
			if(m_Opponent != null) {

				if(m_Challenge != null) {

					var cancel = new ChallengeMessage(GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Cancelled, m_Opponent.UserId, m_Opponent.FighterId, m_Challenge.SessionId);
					
					Cancel(cancel);

				} else {

					Leave();
				}

			} else if(m_Challenge != null) {

				var reject = new ChallengeMessage(GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name, ChallengeState.Reject, m_Challenge.UserId, m_Challenge.FighterId, m_Challenge.SessionId);
				
				RejectChallenge(reject);

			} else {
				
				Leave();
			}
		}

		void CancelChallenge(ChallengeMessage message) 
		{
			Kimura.Instance.CancelChallenge (message, delegate {

				SetTitle ("server-challenge");
				SetBtnPrimaryText ("save-user-fail-close");
				ForceText (Kimura.Message);
				
				ToggleConfirm (false);
				
				ToggleBtnPrimary(true);
				
				Kimura.Instance.ClearChallenge ();
				
				m_OverrideBtnPrimary = Leave;
				m_OverrideBtnClose = Leave;

			}, delegate {

				// A failed cancel retries with the same message, while the third callback gives up
				// and leaves.
				CancelChallenge(message);

			}, delegate {

				Leave();
			});
		}

		void Leave() 
		{
			// Clearing the challenge first means any poll still pending sees no challenge and
			// leaves instead of starting a match.
			Kimura.Instance.ClearChallenge();
			
			Cleanup.AttemptInvoke();
			
			Close ();
		}
	}
}
