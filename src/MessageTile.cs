/*
 * Binds one MessageState to its tile. Awaken looks up the child texts and images by name, and
 * PopulateWith fills them from the message, taking the status, kind and coach icons from the
 * serialised sprite sets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A message in the message dialog: its name, short summary and the icons of its status,
    /// its kind and the fighter's coach.
    /// </summary>
    public class MessageTile : Tile<MessageState>
    {
        #region Fields
        [SerializeField]
        private MessageStatusSprites m_StatusSprites;
        [SerializeField]
        private MessageTypeSprites m_TypeSprites;
        [SerializeField]
        private MessageCoachSprites m_CoachSprites;

        private Text m_TxtName;
        private Text m_TxtShort;
        private Image m_ImgStatus;
        private Image m_ImgType;
        private Image m_ImgCoach;
        #endregion

        #region Methods
        protected override void Awaken()
        {
            base.Awaken();
            m_TxtName = m_Transform.FindComponent<Text>("TxtName");
            m_TxtShort = m_Transform.FindComponent<Text>("TxtShort");
            m_ImgStatus = m_Transform.FindComponent<Image>("ImgStatus");
            m_ImgType = m_Transform.FindComponent<Image>("ImgType");
            m_ImgCoach = m_Transform.FindComponent<Image>("ImgCoach");
        }

        protected override void PopulateWith(MessageState data)
        {
            m_TxtName.text = data.Name;
            m_TxtShort.text = data.ShortSummary;
            Show(m_ImgStatus, m_StatusSprites.GetImage(data.Status));
            Show(m_ImgType, m_TypeSprites.GetImage(data.Type));
            // The coach icon follows the fighter's current team rather than anything in the
            // message.
            Team team = GameState.Fighter.Team.CurrentTeam;
            // With no current team the coach icon is hidden.
            Show(m_ImgCoach, team != null ? m_CoachSprites.GetImage(team) : null);
        }

        /// <summary>
        /// A null sprite turns the image's object off, so a missing icon leaves no empty box.
        /// </summary>
        private static void Show(Image image, Sprite sprite)
        {
            image.sprite = sprite;
            image.gameObject.SetActive(sprite != null);
        }
        #endregion
    }
}
