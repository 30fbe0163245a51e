/*
 * Asks for a username, validates it locally, then checks it with the server. When the check fails,
 * CheckedUsername is raised with an empty string, which sends the dialog to an unlocked question
 * screen for a new account. When it succeeds, the Found view appears and the account's id and
 * question are stored; Confirm then raises CheckedUsername with that question, so the dialog goes
 * the merge way. Cancel returns to editing, and a timeout only shows the message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
  public class UsernameStatePanel : MonoBehaviour
  {
    private const int MinUsernameLength = 3;
    private const int MaxUsernameLength = 15;

    private RectTransform m_Attempting;
    private RectTransform m_Found;
    private RectButton m_BtnContinue;
    private InputField m_InputUsername;
    private Text m_TxtUsername;
    private Text m_TxtError;
    /// <summary>
    /// Question id of the account found by the check; empty until one is found.
    /// </summary>
    private string m_FoundQuestion;

    public event Action<string> CheckedUsername = (string arg) => { };

    public string Username
    {
      // Trimmed, so leading and trailing spaces never count towards the length limits.
      get { return m_InputUsername.text.Trim(); }
    }

    /// <summary>
    /// Set in the check's success callback and read by the dialog when merging.
    /// </summary>
    public string ConflictedUserId { get; private set; }

    private void Awake()
    {
      m_Attempting = transform.FindRect("Attempting");
      m_Found = transform.FindRect("Found");
      m_InputUsername = m_Attempting.FindComponent<InputField>("Content/BtnUsername/Input");
			m_TxtError = m_Attempting.FindComponent<Text>("Content/TxtError");
      m_TxtUsername = m_Found.FindComponent<Text>("Content/TxtBody");
      m_BtnContinue = m_Attempting.FindComponent<RectButton>("Buttons/BtnContinue");
    }

    private void Start()
    {
      m_FoundQuestion = string.Empty;

      Initialise();
    }

    public void Initialise()
    {
      m_Attempting.SetActive(true);
      m_Found.SetActive(false);
      ToggleContinue(false);
			m_TxtError.SetActive(false);
      OnEndEdit();
    }

    private void ToggleContinue(bool state)
    {
      m_BtnContinue.Toggle(state);
    }

    public void OnBtnUsername(Interaction eventData)
    {
      m_InputUsername.ActivateInputField();
    }

    public void OnEndEdit()
    {
     	string username = Username.Trim();
      bool valid       = false;
      string error      = string.Empty;

      // An empty name leaves error empty, so the error text is shown blank and Continue stays off.
      if (username != string.Empty)
      {
        // Example: "ab" fails the 3 to 15 length rule, "ab cd" keeps its inner space after
        // trimming and fails the space rule, and "ab_cd" passes.
        if ((username.Length >= MinUsernameLength) && (username.Length <= MaxUsernameLength))
        {
          if (!username.Contains(" "))
          {
            valid = true;
          }
          else
          {
            error = Singleton<Localiser>.Instance.Localise("dialog-username-spaces");
          }
        }
        else
        {
          error = Singleton<Localiser>.Instance.Localise("dialog-username-length");
        }
      }

      if (valid)
      {
        m_TxtError.SetActive(false);
        ToggleContinue(true);
      }
      else
      {
        m_TxtError.SetActive(true);
				m_TxtError.text = error;
        ToggleContinue(false);
      }
    }

    public void OnBtnCheckUsername(Interaction eventData)
    {
      if(this != null)
      {
        m_FoundQuestion = string.Empty;

        Kimura.Instance.CheckUsername(Username, (string question, string id) =>
        {
          if(this != null)
          {
            // A found account with no question falls back to lcd6, so the question screen still
            // locks on a valid id.
            m_FoundQuestion = question != string.Empty ? question : "lcd6";
            ConflictedUserId = id;

            m_Attempting.SetActive(false);
            m_Found.SetActive(true);

            m_TxtUsername.LocaliseText("dialog-username-found", Username);
          }
        }, 
        () => // Fail handling 
        {  
          if(this != null)
          {
            m_Attempting.SetActive(false);
            m_Found.SetActive(false);
            // The empty string makes the dialog open the question screen unlocked, which leads to
            // creating a new account.
            CheckedUsername.AttemptInvoke(string.Empty);
          }
        },
        () => // Timeout handling
        {  
          if(this != null)
          {
            m_TxtError.SetActive(true);
            // On timeout the panel stays on the attempting view, so the player can retry the same
            // name.
            m_TxtError.text = Kimura.Message;
          }
        });
      }
    }

    public void OnBtnConfirm(Interaction eventData)
    {
      m_Attempting.SetActive(false);
      m_Found.SetActive(false);
      // Passes the found question, so the dialog locks the question screen on it in merge mode.
      CheckedUsername.AttemptInvoke(m_FoundQuestion);
    }

    public void OnBtnCancel(Interaction eventData)
    {
      m_Attempting.SetActive(true);
      m_Found.SetActive(false);
    }
  }
}
