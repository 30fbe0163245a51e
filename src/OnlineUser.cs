/*
 * Reads the basic public fields of an online user from the "user" object of server JSON, with
 * setters for building one by hand. Fields whose keys are absent keep their previous values,
 * except Status, which falls back to Offline.
 */
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    public class OnlineUser : IDeserialisable
    {
        public string UserId { get; protected set; }
        public string Username { get; protected set; }
        public string FighterId { get; protected set; }
        public string Version { get; protected set; }
        /// <summary>
        /// Parsed from the Version string on every read rather than stored.
        /// </summary>
        public int VersionInt { get { return Version.GetVersionInt(); } }
        public BobblesType Bobbles { get; protected set; }
        public PlayerStatus Status { get; protected set; }
        public bool IsOnline { get; protected set; }
        public bool IsVip { get; protected set; }

        public virtual void SetUserId(string id)
        {
            UserId = id;
        }

        public virtual void SetUsername(string name)
        {
            Username = name;
        }

        public void SetFighterId(string id)
        {
            FighterId = id;
        }

        public void SetBobbles(BobblesType type)
        {
            Bobbles = type;
        }

        public void SetVip(bool state)
        {
            IsVip = state;
        }

        public void SetVersion(string version)
        {
            Version = version;
        }

        public virtual void Deserialise(JsonObject json)
        {
            // Requires the top-level JSON to hold a "user" object; subclasses call this first and
            // then read further keys from it.
            var user = json["user"];
            user.Try("id", obj => { UserId = obj.String; });
            user.Try("active", obj => { FighterId = obj.String; });
            user.Try("username", obj => { Username = obj.String; });
            user.Try("client", client => client.Try("version", version => { Version = version.String; }));
            // Here "ib" carries an enum value, which is read as BobblesType.
            user.Try("ib", obj => { Bobbles = obj.ToEnum<BobblesType>(); });

            // Reset before reading, so a record without "status" counts as Offline rather than
            // keeping an older status.
            Status = PlayerStatus.Offline;
            user.Try("status", obj => { Status = obj.ToEnum<PlayerStatus>(); });
            user.Try("vip", obj => { IsVip = obj.Boolean; });
        }
    }
}
