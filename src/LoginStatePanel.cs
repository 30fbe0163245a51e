/*
 * First screen of the login dialog: signs the player in with the social platform and raises
 * AttemptLogin with credentials built from the device and the social user. Only the Google button
 * is shown and toggled, since GetButton returns it. Every failure path re-enables that button and
 * shows a message in the error text.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;

namespace LanbeTia.Unity.Mmaf
{
  public class LoginStatePanel : MonoBehaviour
  {
    private RectButton m_BtnEditor;
    private RectButton m_BtnGoogle;
    private RectButton m_BtnApple;
    private Text m_TxtFail;

    /// <summary>
    /// The dialog subscribes to this event and calls the handler passed in when a login times out
    /// or its follow-up check fails.
    /// </summary>
    public event AttemptLoginHandler AttemptLogin = (string email, string password, string username, Action failHandler) => { };

    private void Awake()
    {
      var buttons = transform.FindRect("Buttons");

      m_BtnEditor = buttons.FindComponent<RectButton>("BtnEditor");
      m_BtnGoogle = buttons.FindComponent<RectButton>("BtnGoogle");
      m_BtnApple = buttons.FindComponent<RectButton>("BtnApple");
      m_TxtFail = transform.FindComponent<Text>("Content/TxtError");
    }

    private void Start()
    {
      m_BtnEditor.SetActive(false);
      m_BtnGoogle.SetActive(false);
      m_BtnApple.SetActive(false);

      GetButton().SetActive(true);
    }

    /// <summary>
    /// Hides the error and re-enables the login button; the dialog calls this each time it enters
    /// the Login state.
    /// </summary>
    public void Initialise()
    { 
      m_TxtFail.SetActive(false);
      ToggleActive(true);
    }

    public void OnBtnEditor(Interaction eventData)
    {
      m_TxtFail.SetActive(false);
      ToggleActive(false);
      
      // The device id is used as both email and password; the dialog hashes the password before
      // sending.
      AttemptLogin(Device.DeviceId, Device.DeviceId, string.Empty, () =>  // Authenticate with id
      {
        if(this != null)
        {
          ToggleActive(false);

          m_TxtFail.SetActive(true);
          m_TxtFail.text = Kimura.Message;
          
          // The two-second wait before resetting happens only while the panel is active in the
          // hierarchy; a hidden panel resets straight away.
          if(gameObject.activeInHierarchy)
            this.WaitFor(2f, Initialise);
          else
            Initialise();
        }
      });
    }

    public void OnBtnGoogle(Interaction eventData)
    {
      m_TxtFail.SetActive(false);
      ToggleActive(false);

      // Authentication reports through a callback, so the button stays disabled until it answers.
      Social.localUser.Authenticate(success =>
      {
        if(this != null)
        {
          if (success)
          {
            if (this != null)
            {
              var localUser = Social.localUser;
              Debug.Log("User OnBtnGoogle = " + localUser);

              if(localUser != null)
              {
                // The device id goes as email, the social user's id as password and its user name
                // as username, which the dialog stores as the social id.
                AttemptLogin(Device.DeviceId, localUser.id, localUser.userName, ()=>{
                  ToggleActive(true);

                  m_TxtFail.SetActive(true);
                  m_TxtFail.text = Kimura.Message;
                });
              }
              else
              {
                ToggleActive(true);

                m_TxtFail.SetActive(true);
                m_TxtFail.text = "Usuário inválido, por favor tente novamente.";
              }
            }
          }
          else
          {
            ToggleActive(true);

            m_TxtFail.SetActive(true);
            m_TxtFail.LocaliseText("dialog-login-fail");
          }
        }
      });
    }

    public void OnBtnApple(Interaction eventData)
    {
    }

    public void PlayerAuthenticateSuccessIOS()
    {
    }

    public void PlayerAuthenticateFailIOS(string error)
    {
    }

    private void ToggleActive(bool state)
    {
      GetButton().Toggle(state);
    }

    private RectButton GetButton()
    {
      return m_BtnGoogle;
    }
  }
}
