/*
 * Carries a friend request between users. The full constructor sets the sender, friend and request
 * state, Serialise writes them as a flat JSON object beside the type, and Deserialise reads the
 * same keys back after the base class has read type and def.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public class FriendMessage : ServerMessage
    {
        public FriendMessage()
        {
            Type = ServerMessageType.Friend;
        }

        public FriendMessage(string userId, string username, string friendId, FriendRequestState state) : base(ServerMessageType.Friend)
        {
            UserId = userId;
            Username = username;
            FriendId = friendId;
            MessageState = state;
        }

        /// <summary>
        /// Used to get the sender name
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Used to get the name
        /// </summary>
        public string Username { get; private set; }

        public string FriendId { get; private set; }

        public FriendRequestState MessageState { get; private set; }

        public override JsonObject Serialise()
        {
            Dictionary<string, JsonObject> dict = new Dictionary<string, JsonObject>();
            dict.Add("type", Type.ToString().ToJson());
            dict.Add("userId", UserId.ToJson());
            dict.Add("username", Username.ToJson());
            // The state is written as the FriendRequestState member name, and Deserialise parses
            // that name back from the same state key.
            dict.Add("state", MessageState.ToString().ToJson());
            dict.Add("friendId", FriendId.ToJson());

            return dict.ToJson();
        }

        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);

            // Each key is read by direct indexing, so the payload needs userId, username, friendId
            // and state, all of which Serialise writes.
            UserId = json["userId"].String;
            Username = json["username"].String;
            FriendId = json["friendId"].String;
            MessageState = json["state"].String.ParseEnum<FriendRequestState>(false);
        }
    }
}
