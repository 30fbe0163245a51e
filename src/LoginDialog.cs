/*
 * Runs the sign-in flow as a small state machine over four child panels: login, username check,
 * security question, and a create/progress panel. Panel events call SetState, which records the
 * previous state and shows exactly one panel; for Creating and Merge it also submits the account
 * request. OnAttemptLogin is the hub every login passes through. It hashes the password and starts
 * the server login. Success goes on to OnLoggedIn and Close, the failure callback goes to the
 * username step, and a timeout goes back to the previous state. Closing by hand clears pending
 * server calls and, when a local social user exists, signs out and may demote the user to a guest.
 */
using LanbeTia.Unity.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System;
using GooglePlayGames;

namespace LanbeTia.Unity.Mmaf
{
  public class LoginDialog : Dialog
  {
    private LoginStatePanel m_LoginPanel;
    private UsernameStatePanel m_UsernamePanel;
    private LoginQuestionPanel m_QuestionPanel;
    private LoginCreatePanel m_CreatePanel;
    /// <summary>
    /// m_PreviousState is overwritten on every SetState call, so it only remembers one step back.
    /// The failure paths in OnAttemptLogin rely on it to return to the screen the login was started
    /// from.
    /// </summary>
    private State m_CurrentState;
    private State m_PreviousState;
    
    /// <summary>
    /// Both events start with a logging handler, so they hold a handler even when nothing has
    /// subscribed.
    /// </summary>
    public event Action OnManualClose = () => 
    { 
      Debug.Log("Closed by Hand\n");
    };

    public event Action OnLoggedIn = () =>
    {
      Debug.Log("Logged In\n");
    };

    protected override void Awake()
    {
      base.Awake();

      // Enables the event system for the dialog's lifetime; Destroy turns it back off.
      MonoSingleton<Game>.Instance.ToggleEventSystem(true);

      m_LoginPanel = m_Transform.FindComponent<LoginStatePanel>("Login");
      m_UsernamePanel = m_Transform.FindComponent<UsernameStatePanel>("Username");
      m_QuestionPanel = m_Transform.FindComponent<LoginQuestionPanel>("Question");
      m_CreatePanel = m_Transform.FindComponent<LoginCreatePanel>("Creating");

      m_LoginPanel.AttemptLogin += OnAttemptLogin;

      m_UsernamePanel.CheckedUsername += OnCheckedUsername;

      m_QuestionPanel.Back += () => 
      {
        SetState(State.Username, string.Empty);
      };
      // The flag says whether the question panel was opened on an existing account's question:
      // true goes to Merge, false to Creating.
      m_QuestionPanel.Continue = (bool merge) =>
      {
        if (!merge)
        {
          SetState(State.Creating, string.Empty);
          return;
        }
        SetState(State.Merge, string.Empty);
      };

      m_CreatePanel.AttemptLogin += OnAttemptLogin;

      // m_CurrentState is read before SetState changes it. A failed merge reopens the question
      // screen locked on the existing account's question, while a failed create reopens it
      // unlocked with an empty value.
      m_CreatePanel.Failed += () => 
      {
        SetState(State.Question, m_CurrentState == State.Merge ? m_QuestionPanel.ChosenQuestion : string.Empty);
      };
    }

    protected override void Start()
    {
      base.Start();

      // m_CurrentState starts at its default, Login, so this first call records Login as the
      // previous state too.
      SetState(State.Login);
    }

    private void OnNotFoundSignIn()
    {
      SetState(State.Username);
    }

    private void OnCheckedUsername(string question)
    {
      SetState(State.Question, question);
    }

    private void OnCreate()
    {
      // Username is already trimmed by the panel, and the answer is passed through HashToMD5, so
      // the raw answer is never handed to the create panel.
      string name = m_UsernamePanel.Username;

      string question = m_QuestionPanel.ChosenQuestion;
      string answer = m_QuestionPanel.Answer.HashToMD5();

      // Unity's overloaded null check is false once this dialog has been destroyed, so no request
      // is sent from a dead object.
      if(this != null)
      {
        var localUser = Social.localUser;
        Debug.Log("User OnCreate = " + localUser);

        if (localUser != null)
        {
          m_CreatePanel.Create(name, question, answer, localUser.id, localUser.id);
	      }
      }
    }

    private void OnMerge()
    {
      // Merge pairs the account found by the username check (ConflictedUserId) with the local
      // social user's id and sends the hashed answer with them.
      string answer = m_QuestionPanel.Answer.HashToMD5();

      if(this != null)
      {
        var localUser = Social.localUser;
        Debug.Log("User OnMerge = " + localUser);

        if (localUser != null)
        {
          m_CreatePanel.Merge(m_UsernamePanel.ConflictedUserId, localUser.id, answer);
	      }
      }
    }

    /// <summary>
    /// Both the login panel and the create panel use this handler. username is stored as the social
    /// id before the call. fail is the caller's own handler and runs only after the dialog has
    /// stepped back to its previous state.
    /// </summary>
    private void OnAttemptLogin(string email, string password, string username, Action fail)
    {
      Kimura.SocialId = username;

      Kimura.Instance.AllowDeserialise = true;
      Kimura.Instance.Login(email, password.HashToMD5(), (UserProfile user) =>  // Success handling
      {
        if(this != null)
        {
          // A successful login is checked again; only when that check passes is OnLoggedIn raised
          // and the dialog closed.
          Kimura.Instance.CheckLogin(user, ()=>
          {
            OnLoggedIn.AttemptInvoke();
		    		Close();
          },
          () =>
          {
            if(this != null)
            {
              SetState(m_PreviousState);
              fail.AttemptInvoke();
            }
          });
        }

      }, 
      () => // Fail handling
      {  
        // The failure callback, as opposed to a timeout, sends the player to choose a username,
        // which starts the create-or-merge path.
        if(this != null)
          OnNotFoundSignIn();
      }, () => // Timeout handling
      {  
        if(this != null)
        {
          SetState(m_PreviousState);
          fail.AttemptInvoke();
        }
      });

      // The state switches after the call is issued, so when the callbacks run later,
      // m_PreviousState holds the screen the attempt came from. The timeout and check-failure
      // branches restore that screen.
      SetState(State.AttemptLogin);
    }

    /// <summary>
    /// value only matters for Question: it is the question id to lock the panel on, and an empty
    /// string opens it unlocked.
    /// </summary>
    private void SetState(State state, string value = "")
    {
      m_PreviousState = m_CurrentState;
      m_CurrentState = state;

      switch (m_CurrentState)
      {
        case State.Login:
          {
            m_LoginPanel.SetActive(true);
            m_LoginPanel.Initialise();
            m_UsernamePanel.SetActive(false);
            m_QuestionPanel.SetActive(false);
            m_CreatePanel.SetActive(false);
          }
          break;
        case State.Username:
          {
            m_LoginPanel.SetActive(false);
            m_UsernamePanel.SetActive(true);
            m_UsernamePanel.Initialise();
            m_QuestionPanel.SetActive(false);
            m_CreatePanel.SetActive(false);
          }
          break;
        case State.Question:
          {
            m_LoginPanel.SetActive(false);
            m_UsernamePanel.SetActive(false);
            m_QuestionPanel.SetActive(true);
            m_QuestionPanel.Initialise(value, value != string.Empty);
            m_CreatePanel.SetActive(false);
          }
          break;
        case State.Creating:
          {
            m_LoginPanel.SetActive(false);
            m_UsernamePanel.SetActive(false);
            m_QuestionPanel.SetActive(false);
            m_CreatePanel.SetActive(true);
            // Skipping the submit when coming back from AttemptLogin stops a repeat request. For
            // example, Creating then AttemptLogin then a timeout restores Creating with previous
            // set to AttemptLogin, so OnCreate is not called again.
            if (m_PreviousState != State.AttemptLogin) OnCreate();
          }
          break;
        case State.Merge:
          {
            m_LoginPanel.SetActive(false);
            m_UsernamePanel.SetActive(false);
            m_QuestionPanel.SetActive(false);
            m_CreatePanel.SetActive(true);
            // Same guard as Creating, so returning here after a failed login does not resend the
            // merge.
            if (m_PreviousState != State.AttemptLogin) OnMerge();
          }
          break;
        case State.AttemptLogin:
          {
            m_LoginPanel.SetActive(false);
            m_UsernamePanel.SetActive(false);
            m_QuestionPanel.SetActive(false);
            m_CreatePanel.SetActive(true);
            // While waiting, the create panel shows the login service's current message.
            m_CreatePanel.SetText(Kimura.Message);
          }
          break;
      }
    }

    public override void OnBtnClose(Interaction eventData)
    {
      base.OnBtnClose(eventData);

      // Queued server calls of the connection, login and messages kinds are cleared first. Finish,
      // and with it OnManualClose, only runs when a local social user exists.
      CanvasSingleton<Server>.Instance.RemoveAllNuggets(CallType.Connection, true);
      CanvasSingleton<Server>.Instance.RemoveAllNuggets(CallType.Login, true);
      CanvasSingleton<Server>.Instance.RemoveAllNuggets(CallType.Messages, true);

      if(this != null)
      {
        var localUser = Social.localUser;
        Debug.Log("User Close = " + localUser);

        if (localUser != null)
        {
          PlayGamesPlatform.Instance.SignOut();
          Finish();
	      }
      }
    }

    private void Finish()
    {
      // Only an existing user who is neither logged in nor Active is reset to Guest, with the
      // localised guest name and an empty email. Active or logged-in accounts are left as they
      // are.
      if ((GameState.User != null) && (!GameState.User.Network.LoggedIn && (GameState.User.Network.State != AccountState.Active)))
      {
        GameState.User.Network.SetState(AccountState.Guest);

        string guestName = Singleton<Localiser>.Instance.Localise("guest");
        GameState.User.SetName(guestName, false);

        GameState.User.Email = string.Empty;
      }

      OnManualClose.AttemptInvoke();

      Close();
    }

    public override void Destroy()
    {
      // Undoes what Awake turned on, before the base teardown.
      MonoSingleton<Game>.Instance.ToggleEventSystem(false);

      base.Destroy();
    }

    /// <summary>
    /// Login is the first member, so it is the default value of both state fields.
    /// </summary>
    private enum State
    {
      Login,
      Username,
      Question,
      Creating,
      Merge,
      AttemptLogin
    }
  }
}
