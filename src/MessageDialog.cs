/*
 * Start merges the user's and the fighter's inboxes into one list for the tile panel. Picking a
 * tile marks it read in whichever inbox holds it and fills the detail pane, whose buttons depend
 * on the message's kind and state. m_Message holds the message on show, and the claim, friend and
 * go handlers act on it, so a message must have been shown before they are pressed. Friend answers
 * go to the server asynchronously and re-show the message only when the dialog still exists and
 * still shows that message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog of the player's messages: lists the fighter's and the user's messages, newest
    /// first; a tapped message is read and shows its long summary and what it offers (a reward to
    /// claim, a friend request to answer, a screen to go to). Raises <see cref="Refresh"/> when it
    /// closes, so the screen updates what the messages changed, and <see cref="ToScreen"/> when a
    /// message sends the player elsewhere.
    /// </summary>
    public class MessageDialog : Dialog
    {
        #region Fields
        private MessageTilePanel m_Panel;
        private GameObject m_TxtEmpty;
        private GameObject m_Detail;
        private Text m_TxtName;
        private Text m_TxtLong;
        private RectButton m_BtnClaim;
        private RectButton m_BtnAccept;
        private RectButton m_BtnDecline;
        private RectButton m_BtnGo;
        private MessageState m_Message;
        #endregion

        #region Events
        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public event Action Refresh = () => { };
        public event ToScreenHandler ToScreen = (environment, screen) => { };
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            // Refresh is raised on every close, whatever the messages did.
            Closing += () => Refresh();
            m_Panel = GetComponentInChildren<MessageTilePanel>();
            m_Panel.Selected += OnMessageSelected;
            m_TxtEmpty = m_RectContent.FindGameObject("TxtEmpty");
            m_Detail = m_RectContent.FindGameObject("Detail");
            m_TxtName = m_RectContent.FindComponent<Text>("Detail/TxtName");
            m_TxtLong = m_RectContent.FindComponent<Text>("Detail/TxtLong");
            m_BtnClaim = m_RectContent.FindComponent<RectButton>("Detail/BtnClaim");
            m_BtnAccept = m_RectContent.FindComponent<RectButton>("Detail/BtnAccept");
            m_BtnDecline = m_RectContent.FindComponent<RectButton>("Detail/BtnDecline");
            m_BtnGo = m_RectContent.FindComponent<RectButton>("Detail/BtnGo");
        }

        protected override void Start()
        {
            base.Start();
            // User messages come first, the fighter's are appended, then the whole list is
            // reversed. For example, [u1, u2, f1, f2] becomes [f2, f1, u2, u1], so the last added
            // come first and the fighter's sit above the user's.
            var messages = GameState.User.Messages.Messages;
            messages.AddRange(GameState.Fighter.Messages.Messages);
            messages.Reverse();
            m_TxtEmpty.SetActive(messages.Count == 0);
            m_Panel.Populate(messages, TransitionDirection.None, null);
            // The detail pane starts hidden until a tile is picked.
            ShowMessage(null);
        }

        /// <summary>The inbox that holds the message.</summary>
        private static MessageStateCollection InboxOf(MessageState message)
        {
            var user = GameState.User.Messages;
            // The message is matched by id in the user's inbox; anything not found there is taken
            // to be the fighter's.
            return user.Messages.Any(m => m.Id == message.Id) ? user : GameState.Fighter.Messages;
        }

        private void ShowMessage(MessageState message)
        {
            m_Message = message;
            m_Detail.SetActive(message != null);
            if (message == null)
            {
                return;
            }
            m_TxtName.text = message.Name;
            m_TxtLong.text = message.LongSummary;
            RewardServerMessage reward = message.GetRewardMessage();
            // Claim shows only for an unclaimed message whose first item parses to a reward that
            // is valid and valid for this version.
            m_BtnClaim.SetActive(message.Status == MessageStatus.Unclaimed && reward != null && reward.IsValid && reward.IsValidVersion);
            // The first item is checked against the user's pending requests, so a request no
            // longer pending shows no answer buttons.
            bool request = message.Type == MessageAreaType.Friend && GameState.User.Friends.Contains(FriendList.Requests, message.Items[0]);
            m_BtnAccept.SetActive(request);
            m_BtnDecline.SetActive(request);
            m_BtnGo.SetActive(message.Type == MessageAreaType.Discipline);
            // Marks the tile as selected and redraws the shown tiles so status icons follow the
            // change.
            m_Panel.SetSelected(message.Id);
            m_Panel.RefreshDisplayedTiles();
        }

        private void OnMessageSelected(MessageTile tile)
        {
            MessageState message = tile.Item;
            // Only Unread turns into Read; an Unclaimed message keeps its status so its claim
            // button stays.
            if (message.Status == MessageStatus.Unread)
            {
                InboxOf(message).SetStatus(message.Id, MessageStatus.Read);
            }
            ShowMessage(message);
        }

        /// <summary>Pays the reward's prizes once and marks it claimed, in the cache and on the server.</summary>
        public void OnBtnClaim(Interaction eventData)
        {
            // Awards each prize, then sets the status to Claimed. The re-show at the end then
            // hides the claim button, since the status is no longer Unclaimed.
            m_Message.GetRewardMessage().Prizes.ForEach(p => p.Reward.Award());
            InboxOf(m_Message).ClaimMessage(m_Message.Id);
            // Saves to the cache first, then to the server.
            GameState.SaveToCache(false);
            GameState.SaveToServer(null);
            ShowMessage(m_Message);
        }

        public void OnBtnAccept(Interaction eventData)
        {
            AnswerFriend(FriendRequestState.Accept);
        }

        public void OnBtnDecline(Interaction eventData)
        {
            AnswerFriend(FriendRequestState.Reject);
        }

        public void OnBtnGo(Interaction eventData)
        {
            // Asks the listener to open the discipline select screen in the gym.
            ToScreen(typeof(GymController).Name, typeof(DisciplineSelectHud).Name);
        }

        private void AnswerFriend(FriendRequestState state)
        {
            // The message is captured so the callbacks can tell whether the dialog has since moved
            // to another message. Both buttons are turned off to stop a second answer while the
            // first is pending.
            MessageState message = m_Message;
            m_BtnAccept.Toggle(false);
            m_BtnDecline.Toggle(false);
            var answer = new FriendMessage(GameState.User.Id, GameState.User.Name, message.Items[0], state);
            Kimura.Instance.AnswerFriendRequest(answer, () =>
            {
                // this != null uses Unity's check for a destroyed object; success re-shows only
                // the same message.
                if (this != null && m_Message == message)
                {
                    ShowMessage(message);
                }
            }, () =>
            {
                if (this != null)
                {
                    // On failure the buttons come back so the user can try again.
                    m_BtnAccept.Toggle(true);
                    m_BtnDecline.Toggle(true);
                }
            });
        }
        #endregion
    }
}
