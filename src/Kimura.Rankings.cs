using System;
using System.Collections.Generic;
using BestHTTP;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public partial class Kimura
    {
        #region Rankings
        /// <summary>The board of the user's league.</summary>
        public void GetLeaderboardUsers(GetLeaderboardHandler callback, Action fail)
        {
            GetTournamentUsers(GameState.User.Leaderboard.LeagueId, callback, fail);
        }

        /// <summary>The board of the user's league, among the user's friends.</summary>
        public void GetLeaderboardFriends(GetLeaderboardHandler callback, Action fail)
        {
            string friends = string.Join(",", GameState.User.Friends.Get(FriendList.Friend));
            Server.GetLeaderboardFriends(GameState.User.Id, GameState.User.Name, GameState.User.Leaderboard.LeagueId, friends,
                Board(callback, fail), Lost(fail));
        }

        /// <summary>The standings of a tournament, or of any board by its league.</summary>
        public void GetTournamentUsers(string id, GetLeaderboardHandler callback, Action fail)
        {
            Server.GetLeaderboardUsers(GameState.User.Id, GameState.User.Name, id, Board(callback, fail), Lost(fail));
        }

        private Action<HTTPResponse> Board(GetLeaderboardHandler callback, Action fail)
        {
            return On((data) => callback(data["player"].To<LeaderboardUser>(), data["users"].ToList<LeaderboardUser>()), fail);
        }

        public void GetLeaderboardLeagues(Action<List<LeaderboardLeague>> callback, Action fail)
        {
            Server.GetLeaderboardLeagues(On((data) => callback.AttemptInvoke(data.ToList<LeaderboardLeague>()), fail), Lost(fail));
        }

        public void GetTournaments(Action<List<Tournament>> callback, Action fail)
        {
            Server.GetTournaments(On((data) => callback.AttemptInvoke(data.ToList<Tournament>()), fail), Lost(fail));
        }

        /// <summary>Enters the user in a tournament; the entry is kept in the user's tournaments.</summary>
        public void JoinTournament(Tournament tournament, Action callback, Action fail)
        {
            Server.JoinTournament(GameState.User.Id, GameState.User.Name, tournament.Id, On((data) =>
            {
                GameState.User.Tournaments.AddTournament(tournament, data["joinId"].String);
                callback.AttemptInvoke();
            }, fail), Lost(fail));
        }
        #endregion

        #region Day and campaigns
        /// <summary>The callback gets the server's day and the seconds till the next one.</summary>
        public void GetDay(Action<int, int> callback, Action fail)
        {
            Server.GetDay(On((data) => callback.AttemptInvoke(data["day"].Int, data["next"].Int), fail), Lost(fail));
        }

        /// <summary>The callback gets a campaign; fail runs when the server refuses it and timeout when no answer came.</summary>
        public void GetServerCampaign(string id, Action<JsonObject> callback, Action fail, Action timeout)
        {
            Server.GetServerCampaigns(GameState.User.Id, id, On(callback, fail), Lost(timeout));
        }

        /// <summary>Puts a reward from the server in the user's messages (broken when not valid), and claims it when automatic.</summary>
        public void HandleRewardServerMessage(JsonObject json)
        {
            bool valid = json.To<RewardServerMessage>().IsValid;
            GameState.User.Messages.AddMessage(valid ? MessageFactory.Reward(json, MessageStatus.Unclaimed) : MessageFactory.BrokenReward(json), true);
            RewardServerMessage.CheckForReward(GameState.User.Messages, null);
        }
        #endregion
    }
}
