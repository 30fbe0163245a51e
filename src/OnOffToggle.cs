/*
 * Shows either the On or the Off child object to match a state, and follows a toggle button's
 * Active flag when clicked.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
  public class OnOffToggle : MonoBehaviour
  {
    private GameObject m_Off;
    private GameObject m_On;

    private void Awake()
    {
      m_Off = transform.FindGameObject("Off");
      m_On = transform.FindGameObject("On");
    }

    public void SetState(bool state)
    {
      m_Off.SetActive(!state);
      m_On.SetActive(state);
    }

    public void OnBtnToggle(Interaction eventData)
    {
      // Clicks are ignored while this component is inactive or disabled.
      if (isActiveAndEnabled)
      {
        var button = eventData.Button as ToggleButton;
        SetState(button.Active);
      }
    }
  }
}
