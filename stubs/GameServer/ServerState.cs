// A plain stand-in of the game's server: the in-memory state it keeps (accounts, user and
// fighter documents, inboxes, matches, friends, leaderboards, tournaments, lobbies, minigame
// scores). Nothing is persisted; every answer is computed from what was sent and stored here.
// One lock (Sync) guards everything: the endpoints take it for the whole of a request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class Account
    {
        public string Id;
        public string Username;
        public string Email;
        public readonly List<string> EmailAliases = new List<string>();
        /// <summary>Login password (an MD5 the client computes) per platform.</summary>
        public readonly Dictionary<string, string> Passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Social ids (AddSocial: facebook, onesignal, ...) per platform.</summary>
        public readonly Dictionary<string, string> Socials = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Question;
        public string Answer;
        public string Platform;
        public string Udid;
        public bool IsBot;
        public string Token;
        public bool Online;
        public DateTime Created;
        /// <summary>The "user" object of the document, as the client sent it (id and username kept in step).</summary>
        public JsonObject User = new JsonObject();
        /// <summary>Fighter documents by fighter id, in the order they were first stored.</summary>
        public readonly List<KeyValuePair<string, JsonObject>> Fighters = new List<KeyValuePair<string, JsonObject>>();
        public readonly List<JsonNode> Inbox = new List<JsonNode>();
        public readonly HashSet<string> Friends = new HashSet<string>();
        /// <summary>Friend requests this user sent and that are not answered yet.</summary>
        public readonly HashSet<string> Outgoing = new HashSet<string>();
        /// <summary>Friend requests this user received and has not answered yet.</summary>
        public readonly HashSet<string> Incoming = new HashSet<string>();

        public JsonObject GetFighter(string id)
        {
            foreach (var pair in Fighters)
            {
                if (pair.Key == id) return pair.Value;
            }
            return null;
        }

        public void SetFighter(string id, JsonObject fighter)
        {
            for (int i = 0; i < Fighters.Count; i++)
            {
                if (Fighters[i].Key == id)
                {
                    Fighters[i] = new KeyValuePair<string, JsonObject>(id, fighter);
                    return;
                }
            }
            Fighters.Add(new KeyValuePair<string, JsonObject>(id, fighter));
        }

        public bool RemoveFighter(string id)
        {
            return Fighters.RemoveAll(p => p.Key == id) > 0;
        }

        public string ActiveFighterId
        {
            get
            {
                var node = User["active"];
                return node is JsonValue v && v.TryGetValue(out string s) ? s : null;
            }
        }
    }

    public sealed class MatchPost
    {
        public string Kind;      // skills, turn, round, koas
        public int Round;
        public int Turn;
        public int Result;
        public string Poster;    // the id in the path (user id, or fighter id for koas)
        public JsonNode Data;
        public DateTime Time;
    }

    public sealed class Match
    {
        public string Id;
        public string Kind;                 // challenge or lobby
        public string Lobby;
        public string ChallengerId;
        public string ChallengerFighterId;
        public string OpponentId;
        public string OpponentFighterId;
        public string State;                // Request, Accepted, Joined, Rejected, Cancelled, Ended, Quit
        public string QuitBy;
        public DateTime Created;
        public DateTime? Ended;
        public JsonNode ChallengeMessage;
        /// <summary>Fighter documents each side sent (accept/join), by user id.</summary>
        public readonly Dictionary<string, JsonNode> Fighters = new Dictionary<string, JsonNode>();
        public readonly List<MatchPost> Posts = new List<MatchPost>();

        public bool IsOpen
        {
            get { return State == "Request" || State == "Accepted" || State == "Joined"; }
        }

        public bool HasUser(string userId)
        {
            return userId == ChallengerId || userId == OpponentId;
        }

        public string Other(string userId)
        {
            return userId == ChallengerId ? OpponentId : userId == OpponentId ? ChallengerId : null;
        }
    }

    public sealed class ScoreEntry
    {
        public string UserId;
        public string Username;
        public int Points;
        public bool Bot;
        public DateTime Time;
    }

    public sealed class Tournament
    {
        public string Id;
        public string Title;
        public string League;       // the leaderboard league of its standings
        public int Season = 1;
        public string Type = "Repeat";
        public int MinLevel = 1;
        public int MaxLevel = 99;
        public bool IsVip;
        public bool Sponsored;
        public string Stadium = "ImmafLarge";
        public DateTime Start;
        public double DurationMinutes;
        public string Image = "default";
        public JsonObject Costs = new JsonObject();
        public JsonObject Rewards = new JsonObject();
        /// <summary>Entrants by user id: username and the join id handed back.</summary>
        public readonly Dictionary<string, KeyValuePair<string, string>> Entrants = new Dictionary<string, KeyValuePair<string, string>>();

        public DateTime End { get { return Start.AddMinutes(DurationMinutes); } }

        public string Status(DateTime now)
        {
            if (now < Start) return "Pending";
            if (now < End) return "Running";
            return "Expired";
        }
    }

    public sealed class LobbyTicket
    {
        public string Id;
        public string Lobby;
        public string UserId;
        public string FighterId;
        public int Version;
        public DateTime Joined;
        public string MatchId;
    }

    public sealed class ServerState
    {
        public readonly object Sync = new object();
        private long m_Counter;

        /// <summary>When true every endpoint answers 403 (the game reads 403 as maintenance, and only that).</summary>
        public volatile bool Maintenance;

        /// <summary>The folder the expansion files are served from (--obb at the start); none when null.</summary>
        public string ObbFolder;

        /// <summary>The server's clock (UTC). Tests may replace it to move days and tournaments.</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;

        /// <summary>Days added to the clock's day number (GET /v3/day).</summary>
        public int DayOffset;

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<string, Match> Matches = new Dictionary<string, Match>();
        /// <summary>Scores by league id, then by user id.</summary>
        public readonly Dictionary<string, Dictionary<string, ScoreEntry>> Leaderboards = new Dictionary<string, Dictionary<string, ScoreEntry>>();
        public readonly List<Tournament> Tournaments = new List<Tournament>();
        public readonly Dictionary<string, LobbyTicket> Lobbies = new Dictionary<string, LobbyTicket>();
        /// <summary>Best minigame score by minigame type, then by user id.</summary>
        public readonly Dictionary<int, Dictionary<string, ScoreEntry>> Minigames = new Dictionary<int, Dictionary<string, ScoreEntry>>();
        public readonly Dictionary<string, JsonObject> Campaigns = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Push notifications asked for (overtake), newest last.</summary>
        public readonly List<JsonObject> Pushes = new List<JsonObject>();
        public JsonObject Config = new JsonObject();
        public readonly string[] RegularLeagues = { "a", "b", "c", "d", "e" };

        private readonly Random m_Random = new Random(1234);

        public ServerState()
        {
            Seed();
        }

        public DateTime Now { get { return Clock(); } }

        public string NewId()
        {
            // 24 hex digits, the shape of the ids the game stores ("_id").
            long n = Interlocked.Increment(ref m_Counter);
            return "5f" + Now.Ticks.ToString("x14").PadLeft(14, '0').Substring(0, 14) + n.ToString("x8");
        }

        public int RandomInt(int max)
        {
            lock (m_Random) return m_Random.Next(max);
        }

        public static string Iso(DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-dd\\THH:mm:ss.fff\\Z", CultureInfo.InvariantCulture);
        }

        // ----------------------------------------------------------------- accounts

        public Account Find(string id)
        {
            Account a;
            return id != null && Accounts.TryGetValue(id, out a) ? a : null;
        }

        public Account FindByUsername(string username)
        {
            if (string.IsNullOrEmpty(username)) return null;
            return Accounts.Values.FirstOrDefault(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) return null;
            return Accounts.Values.FirstOrDefault(a => a.Email == email || a.EmailAliases.Contains(email));
        }

        /// <summary>Keeps the server-owned fields of the user object in step with the account.</summary>
        public void StampUser(Account a)
        {
            a.User["id"] = a.Id;
            a.User["username"] = a.Username;
            a.User["online"] = a.Online;
        }

        /// <summary>The whole document in the internal form: { "user": {...}, "fighters": { id: {...} } }.</summary>
        public JsonObject InternalDocument(Account a)
        {
            StampUser(a);
            var fighters = new JsonObject();
            foreach (var pair in a.Fighters) fighters[pair.Key] = pair.Value.DeepClone();
            return new JsonObject { ["user"] = a.User.DeepClone(), ["fighters"] = fighters };
        }

        /// <summary>
        /// The document as answered: { "user": {...}, "fighters": [ { id: {...} }, ... ] }; with keys
        /// (dotted paths such as "user.username" or "fighters.7.state.lvl") only those that exist.
        /// </summary>
        public JsonObject Document(Account a, IList<string> keys)
        {
            var full = InternalDocument(a);
            JsonObject view;
            if (keys == null || keys.Count == 0)
            {
                view = full;
            }
            else
            {
                view = new JsonObject();
                foreach (var key in keys)
                {
                    var parts = key.Split('.', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    if (parts[0] == "user" && view["user"] == null) view["user"] = new JsonObject();
                    if (parts[0] == "fighters" && view["fighters"] == null) view["fighters"] = new JsonObject();
                    CopyPath(full, view, parts);
                }
            }
            if (view["fighters"] is JsonObject fobj)
            {
                var list = new JsonArray();
                foreach (var pair in fobj.ToList())
                {
                    list.Add(new JsonObject { [pair.Key] = pair.Value?.DeepClone() });
                }
                view["fighters"] = list;
            }
            return view;
        }

        private static void CopyPath(JsonObject source, JsonObject target, string[] parts)
        {
            JsonNode src = source;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!(src is JsonObject so) || !so.TryGetPropertyValue(parts[i], out var next)) return;
                src = next;
            }
            JsonObject dst = target;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!(dst[parts[i]] is JsonObject child))
                {
                    child = new JsonObject();
                    dst[parts[i]] = child;
                }
                dst = child;
            }
            dst[parts[parts.Length - 1]] = src?.DeepClone();
        }

        /// <summary>Deep merge: objects merge key by key, anything else replaces.</summary>
        public static void Merge(JsonObject target, JsonObject patch)
        {
            foreach (var pair in patch.ToList())
            {
                if (pair.Value is JsonObject po && target[pair.Key] is JsonObject to)
                {
                    Merge(to, po);
                }
                else
                {
                    target[pair.Key] = pair.Value?.DeepClone();
                }
            }
        }

        /// <summary>
        /// Stores a document the client PUTs: { "user": {...}, "fighters": [ { id: {...} } ] or
        /// { id: {...} } }, or a bare user object. merge = deep merge (X-Merge) rather than replace.
        /// </summary>
        public void StoreDocument(Account a, JsonObject data, bool merge)
        {
            bool wrapped = data.ContainsKey("user") || data.ContainsKey("fighters");
            JsonObject user = wrapped ? data["user"] as JsonObject : data;
            if (user != null)
            {
                if (merge) Merge(a.User, user);
                else a.User = (JsonObject)user.DeepClone();
            }
            if (wrapped && data["fighters"] != null)
            {
                var fighters = new List<KeyValuePair<string, JsonObject>>();
                if (data["fighters"] is JsonArray arr)
                {
                    foreach (var item in arr)
                    {
                        if (item is JsonObject o)
                        {
                            foreach (var pair in o.ToList())
                            {
                                if (pair.Value is JsonObject f) fighters.Add(new KeyValuePair<string, JsonObject>(pair.Key, f));
                            }
                        }
                    }
                }
                else if (data["fighters"] is JsonObject obj)
                {
                    foreach (var pair in obj.ToList())
                    {
                        if (pair.Value is JsonObject f) fighters.Add(new KeyValuePair<string, JsonObject>(pair.Key, f));
                    }
                }
                foreach (var pair in fighters)
                {
                    var existing = a.GetFighter(pair.Key);
                    if (merge && existing != null) Merge(existing, pair.Value);
                    else a.SetFighter(pair.Key, (JsonObject)pair.Value.DeepClone());
                }
            }
            StampUser(a);
        }

        public void Deliver(Account to, JsonNode message)
        {
            if (to != null && message != null) to.Inbox.Add(message.DeepClone());
        }

        // ----------------------------------------------------------------- leaderboards

        public Dictionary<string, ScoreEntry> Board(string league)
        {
            Dictionary<string, ScoreEntry> board;
            if (!Leaderboards.TryGetValue(league, out board))
            {
                board = new Dictionary<string, ScoreEntry>();
                Leaderboards[league] = board;
            }
            return board;
        }

        public static List<ScoreEntry> Sorted(IEnumerable<ScoreEntry> entries)
        {
            return entries.OrderByDescending(e => e.Points).ThenBy(e => e.Time).ThenBy(e => e.Username, StringComparer.Ordinal).ToList();
        }

        /// <summary>A board line as LeaderboardUser reads it: rank is zero-based, percentile 1..100.</summary>
        public static JsonObject Line(ScoreEntry e, int rank, int count, string league)
        {
            int percentile = count <= 0 ? 100 : (int)Math.Ceiling((rank + 1) * 100.0 / count);
            return new JsonObject
            {
                ["id"] = e.UserId,
                ["username"] = e.Username,
                ["rank"] = rank,
                ["points"] = e.Points,
                ["league"] = league,
                ["percentile"] = percentile,
                ["bot"] = e.Bot,
            };
        }

        public Tournament FindTournament(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            return Tournaments.FirstOrDefault(t => t.Id == key)
                ?? Tournaments.FirstOrDefault(t => string.Equals(t.League, key, StringComparison.OrdinalIgnoreCase))
                ?? Tournaments.FirstOrDefault(t => string.Equals(t.Title, key, StringComparison.OrdinalIgnoreCase));
        }

        public JsonObject TournamentJson(Tournament t)
        {
            return new JsonObject
            {
                ["_id"] = t.Id,
                ["trnTitle"] = t.Title,
                ["trnLeague"] = t.League,
                ["trnSeason"] = t.Season.ToString(CultureInfo.InvariantCulture),
                ["trnState"] = "ts" + t.Status(Now),
                ["trnType"] = "tt" + t.Type,
                ["trnMinLevel"] = t.MinLevel.ToString(CultureInfo.InvariantCulture),
                ["trnMaxLevel"] = t.MaxLevel.ToString(CultureInfo.InvariantCulture),
                ["trnIsVip"] = t.IsVip,
                ["isSponsored"] = t.Sponsored,
                ["trnStadium"] = t.Stadium,
                ["trnTimer"] = Iso(t.Start),
                ["trnDuration"] = t.DurationMinutes.ToString(CultureInfo.InvariantCulture),
                ["trnImage"] = t.Image,
                ["trnCosts"] = t.Costs.DeepClone(),
                ["trnRewards"] = t.Rewards.DeepClone(),
                ["entrants"] = t.Entrants.Count,
            };
        }

        // ----------------------------------------------------------------- seed data

        /// <summary>A prize as this server writes it (Prize's fields): type is a RewardType name.</summary>
        public static JsonObject Prize(string type, int amount, string value = null)
        {
            var p = new JsonObject { ["type"] = type, ["amount"] = amount };
            if (value != null) p["value"] = value;
            return p;
        }

        private void Seed()
        {
            Config = new JsonObject
            {
                ["version"] = "1.0.0",
                ["minVersion"] = "1.0.0",
                ["LimEng"] = 5,
                ["fightPollTime"] = 1,
                ["maintenance"] = false,
            };

            var now = Now;
            var rewards = new JsonObject
            {
                // The first and the second place, then every other place (the game reads a place or a percentile).
                ["1"] = new JsonObject { ["min"] = 1, ["max"] = 1, ["list"] = new JsonArray(Prize("Hard", 50), Prize("Soft", 5000)) },
                ["2"] = new JsonObject { ["min"] = 2, ["max"] = 2, ["list"] = new JsonArray(Prize("Soft", 2000)) },
                ["3"] = new JsonObject { ["min"] = 3, ["max"] = 100, ["list"] = new JsonArray(Prize("Soft", 500)) },
            };
            Tournaments.Add(new Tournament
            {
                Id = "5f00000000000000000000a1",
                Title = "Weekly Open",
                League = "t-weekly",
                Season = 1,
                Start = now.Date.AddHours(-1),
                DurationMinutes = 7 * 24 * 60,
                Costs = new JsonObject { ["Join"] = new JsonObject { ["Soft"] = "100" }, ["Fight"] = new JsonObject { ["Energy"] = "1" } },
                Rewards = rewards,
            });
            Tournaments.Add(new Tournament
            {
                Id = "5f00000000000000000000a2",
                Title = "Champions Cup",
                League = "t-champions",
                Season = 1,
                Type = "Oneshot",
                MinLevel = 10,
                Stadium = "Bamma",
                Start = now.Date.AddDays(2),
                DurationMinutes = 24 * 60,
                Costs = new JsonObject { ["Join"] = new JsonObject { ["Hard"] = "10" } },
                Rewards = (JsonObject)rewards.DeepClone(),
            });

            var receipt = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"a\":\"1.0.0\",\"v\":0}"));
            Campaigns["welcome"] = new JsonObject
            {
                ["campaign"] = "welcome",
                ["reward"] = new JsonObject
                {
                    ["type"] = "Reward",
                    ["auto"] = true,
                    ["list"] = new JsonArray(Prize("Soft", 500)),
                    ["receipt"] = receipt,
                    ["loc"] = "Support",
                    ["locVal"] = new JsonArray("welcome"),
                },
            };
            Campaigns["shop"] = new JsonObject { ["campaign"] = "shop", ["redirect"] = "shop" };
        }

        public static readonly string[] FirstNames =
        {
            "Alex", "Bruno", "Carlos", "Dmitri", "Eddie", "Felipe", "Georges", "Hector", "Ivan", "Jon",
            "Kenji", "Luis", "Marco", "Nate", "Oscar", "Pedro", "Quinn", "Rafael", "Sergei", "Tito",
        };

        public static readonly string[] LastNames =
        {
            "Silva", "Santos", "Petrov", "Machida", "Diaz", "Lima", "Costa", "Ortiz", "Nogueira", "Souza",
            "Kato", "Barros", "Mendes", "Rocha", "Alves", "Vieira", "Moraes", "Ramos", "Castro", "Duarte",
        };
    }
}
