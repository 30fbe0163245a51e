using System;
using BestHTTP;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public partial class Kimura
    {
        #region Fields
        private bool m_ConfigRead;
        #endregion

        #region Config
        /// <summary>Reads the server's config once a run: the seconds between two polls and the daily video limit.</summary>
        public void GetConfig()
        {
            if (m_ConfigRead)
            {
                return;
            }
            m_ConfigRead = true;
            Server.GetConfig((response) =>
            {
                JsonObject data = Answer(response);
                if (data == null)
                {
                    m_ConfigRead = false;
                    return;
                }
                data.Try("fightPollTime", (t) => FightPollTime = t.Float);
                data.Try("LimEng", (l) => Config.LimEng = l.Int);
            }, () => m_ConfigRead = false);
        }

        /// <summary>The data of an answer of 200, else null; the answer's text is not kept, as a call in the background tells the player nothing.</summary>
        private static JsonObject Answer(HTTPResponse response)
        {
            return response.StatusCode == (int)StatusCode.Ok ? response.DataAsText.ParseJson()["data"] : null;
        }
        #endregion

        #region Inbox
        /// <summary>
        /// Reads the player's inbox and hands each message on by its type; opened gets a challenge
        /// dialog that a request opened. Done runs once the poll is over. A guest has no inbox.
        /// </summary>
        public void PollMessages(Action<ChallengeDialog> opened, Action done)
        {
            if (string.IsNullOrEmpty(GameState.User.Id))
            {
                done.AttemptInvoke();
                return;
            }
            Server.PollMessage(GameState.User.Id, (response) =>
            {
                JsonObject data = Answer(response);
                if (data != null)
                {
                    data.Array.ForEach((message) => HandleServerMessage(message, opened));
                    MonoSingleton<SceneController>.Instance.Hud.PopupToast();
                }
                done.AttemptInvoke();
            }, done);
        }

        private void HandleServerMessage(JsonObject json, Action<ChallengeDialog> opened)
        {
            switch (json.To<ServerMessage>().Type)
            {
                case ServerMessageType.Challenge:
                    HandleChallengeMessage(json.To<ChallengeMessage>(), opened);
                    break;
                case ServerMessageType.Friend:
                    HandleFriendMessage(json.To<FriendMessage>());
                    break;
                case ServerMessageType.Reward:
                    HandleRewardServerMessage(json);
                    CanvasSingleton<Toaster>.Instance.AddSlice(ToastFactory.Reward());
                    break;
                case ServerMessageType.Info:
                    GameState.User.Messages.AddMessage(MessageFactory.Info(json.To<InfoServerMessage>().Message), true);
                    break;
                case ServerMessageType.CustomInfo:
                    var info = json.To<CustomInfoServerMessage>();
                    GameState.User.Messages.AddMessage(MessageFactory.CustomInfo(info.Title, info.ShortSummary, info.LongSummary), true);
                    break;
                case ServerMessageType.Version:
                    HandleVersionMessage(json.To<VersionMessage>());
                    break;
            }
        }

        /// <summary>A request opens a challenge dialog; any other answer goes to the open one.</summary>
        private void HandleChallengeMessage(ChallengeMessage message, Action<ChallengeDialog> opened)
        {
            ChallengeDialog dialog = CanvasSingleton<Dialogger>.Instance.GetComponentInChildren<ChallengeDialog>(true);
            if (message.MessageState == ChallengeState.Request)
            {
                dialog = CanvasSingleton<Dialogger>.Instance.ChallengeDialog();
                opened.AttemptInvoke(dialog);
            }
            if (dialog != null)
            {
                dialog.SetChallenge(message);
                dialog.SetState(message.MessageState);
            }
        }

        /// <summary>A newer player could not be challenged by this one: the dialog tells which side is to update.</summary>
        private void HandleVersionMessage(VersionMessage message)
        {
            GetFriendInfo(message.SenderId, (data) =>
            {
                var opponent = new ChallengeableUser();
                opponent.Deserialise(data);
                ChallengeDialog dialog = CanvasSingleton<Dialogger>.Instance.ChallengeDialog();
                dialog.SetOpponent(opponent);
                dialog.SetState(ChallengeState.Old);
            }, null, null);
        }

        /// <summary>A request is kept in the friend lists and in the player's messages, an accept in the friend list; a refusal or a removal drops the other side.</summary>
        private void HandleFriendMessage(FriendMessage message)
        {
            FriendState friends = GameState.User.Friends;
            friends.Remove(FriendList.Pending, message.UserId);
            friends.Remove(FriendList.Requests, message.UserId);
            switch (message.MessageState)
            {
                case FriendRequestState.Request:
                    friends.Add(FriendList.Requests, message.UserId);
                    CanvasSingleton<Toaster>.Instance.AddSlice(ToastFactory.FriendReceived(message.Username));
                    GameState.User.Messages.AddMessage(MessageFactory.Friend(message.UserId, message.Username, MessageStatus.Unread), true);
                    break;
                case FriendRequestState.Accept:
                    friends.Add(FriendList.Friend, message.UserId);
                    CanvasSingleton<Toaster>.Instance.AddSlice(ToastFactory.FriendAccepted(message.Username));
                    break;
                case FriendRequestState.Remove:
                    friends.Remove(FriendList.Friend, message.UserId);
                    break;
            }
        }
        #endregion
    }
}
