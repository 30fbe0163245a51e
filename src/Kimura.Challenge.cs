using System;
using BestHTTP;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public partial class Kimura
    {
        #region Properties
        /// <summary>The challenge in hand, or null.</summary>
        public ChallengeSession Challenge { get; private set; }
        #endregion

        #region Messages and friends
        /// <summary>Posts a message to a user's inbox, whatever comes of it.</summary>
        public void PostMessage(string recipientId, ServerMessage message)
        {
            Server.PostMessage(recipientId, message.Serialise(), null, null);
        }

        public void SendFriendRequest(FriendMessage message, Action callback, Action fail)
        {
            Server.PostFriendRequest(GameState.User.Id, message.Serialise(), On((data) =>
            {
                GameState.User.Friends.Add(FriendList.Pending, message.FriendId);
                callback.AttemptInvoke();
            }, fail), Lost(fail));
        }

        /// <summary>Accepts or refuses a friend request (the message's FriendId sent it): the request goes, and an accepted sender joins the friends, also on the server.</summary>
        public void AnswerFriendRequest(FriendMessage message, Action callback, Action fail)
        {
            bool accept = message.MessageState == FriendRequestState.Accept;
            Action<string, JsonObject, Action<HTTPResponse>, Action> post = accept ? Server.PostFriendAccept : Server.PostFriendReject;
            post(GameState.User.Id, message.Serialise(), On((data) =>
            {
                GameState.User.Friends.Remove(FriendList.Requests, message.FriendId);
                if (accept)
                {
                    GameState.User.Friends.Add(FriendList.Friend, message.FriendId, true);
                }
                callback.AttemptInvoke();
            }, fail), Lost(fail));
        }

        /// <summary>The callback gets the user document of a user.</summary>
        public void GetFriendInfo(string userId, Action<JsonObject> callback, Action fail, Action timeout)
        {
            Server.GetFriendInfo(userId, On(callback, fail), Lost(timeout));
        }
        #endregion

        #region Challenge
        /// <summary>Sends a challenge; the message gets the session the server opened, which becomes the challenge in hand.</summary>
        public void SendChallenge(ChallengeMessage message, Action callback, Action fail)
        {
            Server.PostChallenge(message.Serialise(), On((data) =>
            {
                message.Deserialise(data["message"]);
                Challenge = new ChallengeSession(message);
                callback.AttemptInvoke();
            }, fail), Lost(fail));
        }

        /// <summary>
        /// Accepts the challenge with the active fighter. Each answer to a challenge runs callback
        /// when taken, closed (the challenge let go) when the match is gone or no answer came, and
        /// fail when the server refused it otherwise.
        /// </summary>
        public void AcceptChallenge(ChallengeMessage message, Action callback, Action fail, Action closed)
        {
            Server.PostChallengeAccept(message.SessionId, message.Serialise(), GameState.Fighter.MatchSerialise(),
                Step(callback, fail, closed), Lost(closed));
        }

        /// <summary>Joins the accepted challenge in hand with the active fighter; nothing is sent without one.</summary>
        public void JoinChallenge(ChallengeMessage message, Action callback, Action fail)
        {
            if (Challenge != null)
            {
                Server.PostChallengeJoin(message.SessionId, message.Serialise(), GameState.Fighter.MatchSerialise(),
                    Step(callback, fail, fail), Lost(() =>
                    {
                        ClearChallenge();
                        fail.AttemptInvoke();
                    }));
            }
        }

        public void RejectChallenge(ChallengeMessage message, Action callback, Action fail, Action closed)
        {
            Server.PostChallengeReject(message.SessionId, message.Serialise(), Step(callback, fail, closed), Lost(closed));
        }

        public void CancelChallenge(ChallengeMessage message, Action callback, Action fail, Action closed)
        {
            Server.PostChallengeCancel(message.SessionId, message.Serialise(), Step(callback, fail, closed), Lost(closed));
        }

        private Action<HTTPResponse> Step(Action callback, Action fail, Action closed)
        {
            return OnStatus((data) => callback.AttemptInvoke(), (status) =>
            {
                if (status == StatusCode.NotFound || status == StatusCode.Conflict)
                {
                    ClearChallenge();
                    closed.AttemptInvoke();
                }
                else
                {
                    fail.AttemptInvoke();
                }
            });
        }

        /// <summary>A challenge request came in: it becomes the challenge in hand.</summary>
        public void HandleChallengeRequest(ChallengeMessage message)
        {
            Challenge = new ChallengeSession(message);
        }

        /// <summary>The other side accepted the challenge in hand.</summary>
        public void HandleChallengeAccept(ChallengeMessage message)
        {
            Challenge.Message = message;
        }

        public void HandleChallengeReject()
        {
            ClearChallenge();
        }

        public void HandleChallengeCancel()
        {
            ClearChallenge();
        }

        public void ClearChallenge()
        {
            Challenge = null;
        }
        #endregion

        #region Match
        /// <summary>
        /// The callback gets the other side's fighter once it has joined the match of the challenge
        /// in hand; fail runs while it has not, and when the match is over (the challenge let go).
        /// </summary>
        public void PollMatch(Action<FighterProfile> callback, Action fail)
        {
            Server.PollMatch(Challenge.SessionId, GameState.User.Id, OnStatus((data) =>
            {
                JsonObject fighter = data["fighter"];
                fighter.Try(data["fighterId"].String, (f) => fighter = f);
                callback.AttemptInvoke(fighter.To<FighterProfile>());
            }, (status) =>
            {
                if (status == StatusCode.NotFound || status == StatusCode.Conflict)
                {
                    ClearChallenge();
                }
                fail.AttemptInvoke();
            }), fail);
        }

        /// <summary>Tells the other side the match of the challenge in hand is quit, and lets it go.</summary>
        public void QuitMatch()
        {
            ChallengeMessage other = Challenge.Message;
            var message = new ChallengeMessage(GameState.User.Id, GameState.User.Name, GameState.Fighter.Id, GameState.Fighter.Name,
                ChallengeState.Quit, other.UserId, other.FighterId, Challenge.SessionId);
            Server.QuitMatch(Challenge.SessionId, message.Serialise(), null, null);
            ClearChallenge();
        }
        #endregion
    }
}
