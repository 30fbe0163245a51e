/*
 * Carries a challenge between two players as a server message. The full constructor fills the
 * sender, fighter, opponent, state and session fields and stamps the local game version. Serialise
 * turns them into a flat JSON object with short keys, and Deserialise reads the same keys back
 * after the base class has read type and def. The parameterless constructor only sets the type, so
 * a receiver can create an empty instance and then fill it with Deserialise.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public class ChallengeMessage : ServerMessage
    {
        public ChallengeMessage()
        {
            Type = ServerMessageType.Challenge;
        }

        public ChallengeMessage(string userId, string username, string fighterId, string fighterName, ChallengeState state, string opponentId, string opponentFighterId, string sessionId = "") : base(ServerMessageType.Challenge)
        {
            UserId = userId;
            Username = username;
            FighterId = fighterId;
            FighterName = fighterName;
            MessageState = state;
            SessionId = sessionId;
            OpponentId = opponentId;
            OpponentFighterId = opponentFighterId;
            // Records the running game's numeric version when the message is created; it travels
            // under the ver key.
            Version = Game.VersionInt;
        }

        /// <summary>
        /// Used to get the sender name
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Used to get the name
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Used for pairing
        /// </summary>
        public string FighterId { get; private set; }

        /// <summary>
        /// Used for pairing
        /// </summary>
        public string FighterName { get; private set; }

        /// <summary>
        /// A potential challenge can be overridden
        /// </summary>
        public ChallengeState MessageState { get; private set; }

        public string SessionId { get; private set; }

        /// <summary>
        /// The game state of the opponent fighter
        /// </summary>
        public string OpponentId { get; private set; }

        public string OpponentFighterId { get; private set; }

        public int Version { get; private set; }

        public override JsonObject Serialise()
        {
            Dictionary<string, JsonObject> dict = new Dictionary<string, JsonObject>();
            // Keys here must match the ones read in Deserialise: oppId and oppFigId hold the
            // opponent fields and ver holds Version. The base class's def key is not written.
            dict.Add("type", Type.ToString().ToJson());
            dict.Add("userId", UserId.ToJson());
            dict.Add("username", this.Username.ToJson());
            dict.Add("fighterId", FighterId.ToJson());
            dict.Add("fighterName", FighterName.ToJson());
            dict.Add("state", MessageState.ToString().ToJson());
            dict.Add("sessionId", SessionId.ToJson());
            dict.Add("oppId", OpponentId.ToJson());
            dict.Add("oppFigId", OpponentFighterId.ToJson());
            dict.Add("ver", Version.ToJson());

            return dict.ToJson();
        }

        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);

            UserId = json["userId"].String;
            Username = json["username"].String;
            FighterId = json["fighterId"].String;
            FighterName = json["fighterName"].String;
            // The state key holds the ChallengeState member name that Serialise wrote through
            // ToString.
            MessageState = json["state"].String.ParseEnum<ChallengeState>(false);
            SessionId = json["sessionId"].String;
            OpponentId = json["oppId"].String;
            OpponentFighterId = json["oppFigId"].String;
            // Only ver goes through Try, while every other key is indexed directly; if Try does
            // not run the callback, Version stays 0, the default of an int property.
            json.Try("ver", o => Version = o.Int);
        }
    }
}
