/*
 * Builds the request URLs for a versioned HTTPS game API as compile-time constants and small
 * static string builders. Every endpoint starts from a shared prefix made of the scheme, host and
 * version segment. Parameterised endpoints append their arguments in a fixed order as
 * slash-separated path segments. Nothing is stored or sent here; callers take the returned string
 * and issue the request themselves.
 */
namespace Protocol {
    /// <summary>
    /// Stateless and static, so any caller can use it at any time without setup, and every method
    /// returns a new string.
    /// </summary>
    public static class KimuraProtocol
    {
        private const string HTTP = "http://";
        private const string HTTPS = "https://";

		private const string BasePath = "api.fight-server.example/";
		private const string Version = "v3/";
		/// <summary>
		/// The version segment sits between host and route, so changing Version moves every
		/// endpoint to the new API version at once.
		/// </summary>
		private const string Main = BasePath + Version;

		private const string Secure = HTTPS + Main;
		/// <summary>
		/// Secure and Normal evaluate to the same HTTPS prefix, so whether an endpoint uses Secure
		/// or Normal does not change the URL it produces.
		/// </summary>
		private const string Normal = HTTPS + Main;

		/// <summary>
		/// The public copy of the shared prefix, so a caller can compare or build URLs against the
		/// same base used by every endpoint below.
		/// </summary>
		public const string Path = HTTPS + Main;

        /// <summary>
        /// A fixed external address that sits outside the API prefix.
        /// </summary>
        public const string Connection = "https://www.google.com/";

        /// <summary>Seconds before a read gives up; LongTimeout is for writes.</summary>
        public const float Timeout = 30f;
        public const float LongTimeout = 60f;

		// login and account
		public const string Login = Secure + "login";
		/// <summary>
		/// Arguments are appended as given, with no URL encoding, and a null string concatenates as
		/// empty. For example, GetUser(null) ends in "user/data/" with no id segment.
		/// </summary>
		public const string CheckUsername = Normal + "account/check";
		public const string CreateAccount = Secure + "account/create";
		public static string MergeAccount(string id) { return Secure + "account/merge/" + id; }
        public static string Logout(string id) { return Normal + "logout/" + id; }

        public const string Day = Normal + "day";

        // user data
        public static string UpdateUser(string id) { return Normal + "user/data/" + id; }
        /// <summary>
        /// Produces exactly the same string as UpdateUser for the same id.
        /// </summary>
        public static string GetUser(string id) { return Normal + "user/data/" + id; }


        // fighter
        public static string DeleteFighter(string ownerId, string fighterId) { return Normal + "fighter/" + ownerId + "/" + fighterId; }
        public static string SwitchFighter(string userId, string fighterId) { return Normal + "switch/" + userId + "/" + fighterId; }
		
        // match
        public static string PollMatch(string matchId, string userId) { return Normal + "match/poll/" + matchId + "/" + userId; }
        /// <summary>
        /// Segments run round, turn, match id, then user id. For example, PostInit("u1", "m9", 2,
        /// 3) gives Path + "skills/2/3/m9/u1". The matching Poll method inserts "poll/" right after
        /// the route name and keeps the rest in the same order.
        /// </summary>
        public static string PostInit(string id, string matchId, int round, int turn) { return (Normal + "skills/" + round + "/" + turn + "/" + matchId + "/" + id); }
        public static string PollInit(string id, string matchId, int round, int turn) { return (Normal + "skills/poll/" + round + "/" + turn + "/" + matchId + "/" + id); }
        public static string PostChosen(string id, string matchId, int round, int turn) { return (Normal + "turn/" + round + "/" + turn + "/" + matchId + "/" + id); }
        public static string PollChosen(string id, string matchId, int round, int turn) { return (Normal + "turn/poll/" + round + "/" + turn + "/" + matchId + "/" + id); }
        /// <summary>
        /// The round comes before the match here, and there is no turn segment, unlike the skills
        /// and turn routes above.
        /// </summary>
        public static string PostIBR(string id, int round, string match) {  return (Normal + "round/" + round + "/" + match + "/" + id); }
        public static string PollIBR(string id, int round, string match) { return (Normal + "round/poll/" + round + "/" + match + "/" + id); }
        /// <summary>
        /// The result value is the first segment, ahead of round and turn. For example,
        /// PostKoas("u1", 2, 3, 1, "m9") gives Path + "koas/1/2/3/m9/u1".
        /// </summary>
        public static string PostKoas(string id, int round, int turn, int result, string match) { return (Normal + "koas/" + result + "/" + round + "/" + turn + "/" + match + "/" + id); }
        public static string PollKoas(string id, int round, int turn, int result, string match) { return (Normal + "koas/poll/" + result + "/" + round + "/" + turn + "/" + match + "/" + id); }
        /// <summary>
        /// This overload has no match id and puts round before index. The overload below adds the
        /// match id as the first segment and is chosen when the first argument is a string.
        /// </summary>
        public static string PollAttackState(int index, int round) { return (Normal + "match/who/" + round + "/" + index); }
        public static string PostEndMatch(string matchId) { return Normal + "match/end/" + matchId; }
        public static string QuitMatch(string matchId) { return Normal + "match/Quit/" + matchId; }
        /// <summary>
        /// Despite being a match operation, this routes under "challenge/cleanup/", not "match/".
        /// </summary>
        public static string ForceQuitMatch(string matchId) { return Normal + "challenge/cleanup/" + matchId; }
        public static string GetMatchReplay(string matchId) { return Normal + "replay/" + matchId; }
        public static string PollAttackState(string matchId, int index, int round) { return (Normal + "match/who/" + matchId + "/" + round + "/" + index); }
        public const string GetReplays = Normal + "replay";

        // Message
        public static string PostMessage(string recipientId) { return Normal + "message/" + recipientId; }
        /// <summary>
        /// Builds the same shape as PostMessage, "message/" plus one id, so the two differ only in
        /// which id the caller passes.
        /// </summary>
        public static string PollMessage(string userId) { return Normal + "message/" + userId; }

        // Challenge
        public const string PostChallenge = Normal + "challenge/create";
        public static string PostChallengeReject(string matchId) { return Normal + "challenge/reject/" + matchId; }
        public static string PostChallengeAccept(string matchId) { return Normal + "challenge/accept/" + matchId; }
        public static string CancelChallenge(string matchId) { return Normal + "challenge/cancel/" + matchId; }
        public static string PostChallengeJoin(string matchId) { return Normal + "challenge/join/" + matchId; }

        // Friend
        public static string SearchUsers(string userId) { return Normal + "friend/search/" + userId; }
        public static string PostFriendRequest(string userId) { return Normal + "friend/invite/" + userId; }
        public static string PostFriendAccept(string userId) { return Normal + "friend/accept/" + userId; }
        public static string PostFriendReject(string userId) { return Normal + "friend/cancel/" + userId; }

        // Account
        public static string SearchUsersPlatform(string type) { return Secure + "account/search/" + type; }
        public static string AddSocial(string userId) { return Secure + "account/social/" + userId; }

		// Leaderboard
		public const string GetLeaderboardLeagues = Normal + "leaderboard/info";
		/// <summary>
		/// Because Secure and Normal are equal, this returns the same string as GetLeaderboard for
		/// the same three arguments.
		/// </summary>
		public static string PostLeaderboard(string userId, string username, string league) { return Secure + "leaderboard/" + userId + "/" + username + "/" + league; }
        public static string GetLeaderboard(string userId, string username, string league) { return Normal + "leaderboard/" + userId + "/" + username + "/" + league; }

		// Tournament
		public const string GetTournaments = Normal + "tournament";
		public static string GetTournamentInfo(string userId, string username) { return Normal + "tournament/" + userId + "/" + username; }
		/// <summary>
		/// Extends the tournament info route with one more segment, the name.
		/// </summary>
		public static string JoinTournament(string userId, string username, string name) { return Normal + "tournament/" + userId + "/" + username + "/" + name; }

		public static string Config(string platform) { return Normal + "config/" + platform; }

        // Lobby
        public static string JoinLobby(string userId, string fighterId, int version, string lobby) { return Normal + "lobby/join/" + userId + "/" + fighterId + "/" + version + "/" + lobby; }
        /// <summary>
        /// The time value is taken as a string and inserted unchanged as the last segment.
        /// </summary>
        public static string PollLobby(string lobbyId, string time) { return Normal + "lobby/poll/" + lobbyId + "/" + time; }
        public static string LeaveAllLobbies(string userId) { return Normal + "lobby/purge/" + userId; }

        // Minigame
        public static string PostMinigameScore(string userId, int minigameType) { return Secure + "dmg/" + userId + "/" + minigameType; }
        public static string GetMinigameLeaderboard(string userId, int minigameType) { return Normal + "dmg/" + userId + "/" + minigameType; }
        public const string GetMinigamePrizes = Normal + "dmg/prize";

        // Names
        public static string GetRandomNames(string amount) { return Normal + "names/" + amount; }

        // Campaigns
        public static string GetServerCampaigns(string userId, string campaignId) { return Normal + "campaign/" + userId + "/" + campaignId; }

        // Overtake notification
        public static string Overtake(string userId, string friendId) { return Normal + "push/" + userId + "/" + friendId + "/msgOvertake"; }

        // Challenges Expiration
        public static string GetAllUnfinishedMatches(string userId) { return Normal + "challenge/find/" + userId; }
        // End Point for Random Name and Random Account
        public static string GetRandAccount(string rand) { return Normal + "account/random/" + rand; }
    }
}
