/*
 * Reads another player's public record and active fighter from server JSON and turns them into
 * local profile objects. ChallengeableUser extends OnlineUser. Deserialise fills the user fields
 * and works out Availability, and DeserialiseFighter or SetFighter supplies the FighterProfile.
 * OnDeserialised must then be called to build the UserProfile and attach the fighter to it.
 * FightOpponent is a separate, lighter reader of the same "user" object for a match opponent.
 */
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ChallengeableUser : OnlineUser
    {
        public bool IsFacebook { get { return !string.IsNullOrEmpty(FacebookId); } }

        public string FacebookId { get; protected set; }
        public UserAvailability Availability { get; protected set; }
        public VisibilityStatus Visibility { get; protected set; }

        public UserProfile User { get; protected set; }
        public FighterProfile Fighter { get; protected set; }
        public LeaderboardState Leaderboard { get; protected set; }

        public void SetAvailability(UserAvailability available)
        {
            Availability = available;
        }

        /// <summary>
        /// Order matters here: CreateUser must run first so that Fighter.Initialise receives the
        /// new UserProfile rather than null or an older one.
        /// </summary>
        public void OnDeserialised()
        {
            CreateUser();
            UpdateFighter();
            if (Fighter != null)
                User.AddFighter(Fighter);
        }

        void CreateUser()
        {
            User = new UserProfile();
            User.SetId(UserId);
            User.SetName(Username, false);
            User.Bobbles = Bobbles;
            User.FacebookId = FacebookId;
            if (IsVip)
                User.VipComplete();
            User.SetStatus(Status, false);
            User.SetVisibilityStatus(Visibility, false);

            // Leaderboard is only set when the JSON had an "ldb" entry; otherwise the UserProfile
            // keeps its own leaderboard unchanged.
            if (Leaderboard != null)
                User.Leaderboard.Apply(Leaderboard);
        }

        void UpdateFighter()
        {
            if (Fighter != null)
                Fighter.Initialise(User);
        }

        public void SetFighter(FighterProfile profile)
        {
            Fighter = profile;
        }

        public override void Deserialise(JsonObject json)
        {
            // The base call sets Status, falling back to Offline when absent, and the availability
            // choice below depends on it.
            base.Deserialise(json);

            var user = json["user"];
            user.Try("fb", obj => { FacebookId = obj.String; });
            user.Try("online", obj => { IsOnline = obj.Boolean; }); // Ensure this picks up an online user in a match
            user.Try("vip", obj => { IsVip = obj.Boolean; });
            user.Try("visible", obj => { Visibility = obj.ToEnum<VisibilityStatus>(); });

            // Availability is Online only when the user is online, visible and in the gym. For
            // example, online and visible with any other status gives Busy, while offline or
            // hidden gives Offline.
            if (IsOnline && Visibility == VisibilityStatus.Online)
            {
                if(Status == PlayerStatus.InGym)
                    Availability = UserAvailability.Online;
                else
                    Availability = UserAvailability.Busy;
            }
            else
            {
                Availability = UserAvailability.Offline;
            }

            user.Try("ldb", obj =>
            {
                Leaderboard = obj.To<LeaderboardState>();
            });
        }

        public void DeserialiseFighter(JsonObject json)
        {
            var fighters = json["fighters"];

            // An empty fighters list clears FighterId, so the active fighter is treated as gone.
            if (fighters.Count == 0)
            {
                Debug.Log("Dead Fighter : " + UserId + " - " + FighterId);
                FighterId = string.Empty;
            }
            else
            {
                // Only the first element is searched, keyed by the current FighterId; if that key
                // is missing, Fighter keeps its previous value.
                fighters[0].Try(FighterId, obj => { Fighter = obj.To<FighterProfile>(); });

                if (Fighter != null)
                    Fighter.Customisation.OnDeserialised(null, Fighter);
            }
        }        
    }

    public class FightOpponent : IDeserialisable, IOpponent
    {
        public string Version { get; private set; }
        public int VersionInt { get; private set; }

        public string UserId { get; private set; }
        public string Username { get; private set; }
        public string FighterId { get; private set; }

        public bool Bobbles { get; private set; }
        public PlayerStatus Status { get; private set; }
        /// <summary>
        /// Unlike OnlineUser, online here is derived purely from Status being InGym, so a missing
        /// "status" means offline.
        /// </summary>
        public bool IsOnline { get { return Status == PlayerStatus.InGym; } }
        public bool IsVip { get; private set; }

        public void Deserialise(JsonObject json)
        {
            // Reset first so that a missing "id" leaves an empty id instead of a leftover value;
            // Status is reset to Offline below for the same reason.
            UserId = string.Empty;
            json = json["user"];

            json.Try("id", obj => { UserId = obj.String; });
            json.Try("active", obj => { FighterId = obj.String; });
            json.Try("username", obj => { Username = obj.String; });
            json.Try("client", client => client.Try("version", version =>
            {
                VersionInt = version.String.GetVersionInt();
                Version = version.String;
            }));
            Bobbles = json.Contains("ib"); // No payload - it's in the request, 'ib' = i[b]bble...

            Status = PlayerStatus.Offline;
            json.Try("status", obj => { Status = obj.ToEnum<PlayerStatus>(); });
            json.Try("vip", obj => { IsVip = obj.Boolean; });
        }
    }
}
