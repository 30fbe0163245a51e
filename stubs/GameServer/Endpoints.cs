// A plain stand-in of the game's server: the endpoints of Protocol/KimuraProtocol.cs that
// Server.cs calls, answered from the in-memory ServerState. The table of what each endpoint
// stores and answers is at the top of Program.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace GameServer
{
    public static class Endpoints
    {
        public const string PoweredBy = "Kimura.360";

        // ------------------------------------------------------------------ helpers

        /// <summary>Every JSON answer: { "status": code, "message": text, "data": payload }.</summary>
        public static IResult Reply(int status, string message, JsonNode data = null)
        {
            var body = new JsonObject { ["status"] = status, ["message"] = message, ["data"] = data };
            return Results.Text(body.ToJsonString(), "application/json", Encoding.UTF8, status);
        }

        static IResult Ok(JsonNode data, string message = "ok") { return Reply(200, message, data); }
        static IResult Created(JsonNode data, string message = "created") { return Reply(201, message, data); }
        static IResult NotYet(JsonNode data = null) { return Reply(202, "waiting", data); }
        static IResult Bad(string message) { return Reply(400, message); }
        static IResult NotFound(string message) { return Reply(404, message); }
        static IResult Conflict(string message, JsonNode data = null) { return Reply(409, message, data); }

        static async Task<Dictionary<string, string>> Form(HttpContext ctx)
        {
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var pair in form) result[pair.Key] = pair.Value.ToString();
            }
            return result;
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            string v;
            return form.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>Parses a form field as a JSON object; false when it is missing or not an object.</summary>
        static bool JsonField(Dictionary<string, string> form, string name, out JsonObject json)
        {
            json = null;
            var text = Field(form, name);
            if (string.IsNullOrWhiteSpace(text)) return false;
            try
            {
                json = JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
                return false;
            }
            return json != null;
        }

        static List<string> FilterKeys(HttpContext ctx)
        {
            var header = ctx.Request.Headers["X-Filter"].ToString();
            if (string.IsNullOrWhiteSpace(header)) return null;
            return header.Split(',').Select(k => k.Trim()).Where(k => k.Length > 0).ToList();
        }

        static string Search(HttpContext ctx)
        {
            var values = ctx.Request.Headers["X-Search"];
            return values.Count == 0 ? null : values.ToString();
        }

        static List<string> SearchIds(HttpContext ctx)
        {
            var s = Search(ctx);
            if (s == null) return null;
            return s.Split(',').Select(k => k.Trim()).Where(k => k.Length > 0).ToList();
        }

        static string Str(JsonObject json, string key)
        {
            return NodeString(json?[key]);
        }

        static string NodeString(JsonNode node)
        {
            if (node is JsonValue v)
            {
                if (v.TryGetValue(out string s)) return s;
                return v.ToJsonString();
            }
            return null;
        }

        static int? ParseInt(JsonNode node)
        {
            if (node is JsonValue v)
            {
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out double d)) return (int)d;
                if (v.TryGetValue(out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            }
            return null;
        }

        static JsonObject UserRef(ServerState s, string userId, string fighterId)
        {
            var a = s.Find(userId);
            return new JsonObject { ["userId"] = userId, ["username"] = a?.Username, ["fighterId"] = fighterId };
        }

        static JsonObject MatchJson(ServerState s, Match m, bool full)
        {
            var j = new JsonObject
            {
                ["matchId"] = m.Id,
                ["sessionId"] = m.Id,
                ["kind"] = m.Kind,
                ["lobby"] = m.Lobby,
                ["state"] = m.State,
                ["challenger"] = UserRef(s, m.ChallengerId, m.ChallengerFighterId),
                ["opponent"] = UserRef(s, m.OpponentId, m.OpponentFighterId),
                ["created"] = ServerState.Iso(m.Created),
                ["ended"] = m.Ended.HasValue ? ServerState.Iso(m.Ended.Value) : null,
            };
            if (m.QuitBy != null) j["quitBy"] = m.QuitBy;
            if (full)
            {
                var fighters = new JsonObject();
                foreach (var pair in m.Fighters) fighters[pair.Key] = pair.Value?.DeepClone();
                j["fighters"] = fighters;
                var log = new JsonArray();
                foreach (var p in m.Posts)
                {
                    log.Add(new JsonObject
                    {
                        ["kind"] = p.Kind, ["round"] = p.Round, ["turn"] = p.Turn, ["result"] = p.Result,
                        ["id"] = p.Poster, ["time"] = ServerState.Iso(p.Time), ["data"] = p.Data?.DeepClone(),
                    });
                }
                j["log"] = log;
            }
            return j;
        }

        // ------------------------------------------------------------------ mapping

        public static void Map(WebApplication app, ServerState s)
        {
            // Maintenance first (403 means maintenance to the game, and nothing else), and the
            // X-Powered-By header that TempNugget shows as the server name on every answer.
            app.Use(async (ctx, next) =>
            {
                ctx.Response.Headers["X-Powered-By"] = PoweredBy;
                bool probe = ctx.Request.Path.Value == "/" || string.IsNullOrEmpty(ctx.Request.Path.Value);
                if (s.Maintenance && !probe)
                {
                    await Reply(403, "maintenance").ExecuteAsync(ctx);
                    return;
                }
                await next();
            });

            // Reachability probe (www.google.com): HEAD or GET /.
            app.MapMethods("/", new[] { "GET", "HEAD" }, () => Ok(null, "reachable"));

            // Expansion files (obb.gamestudio.example): /main.<version>.<package>.obb from ObbFolder.
            app.MapGet("/{file}", (string file) =>
            {
                string path = s.ObbFolder == null ? null : System.IO.Path.Combine(s.ObbFolder, file);
                bool obb = file.StartsWith("main.", StringComparison.Ordinal) && file.EndsWith(".obb", StringComparison.Ordinal);
                return obb && System.IO.File.Exists(path) ? Results.Bytes(System.IO.File.ReadAllBytes(path), "application/octet-stream") : NotFound("no such file");
            });

            var v3 = app.MapGroup("/v3");

            // CheckServer.
            v3.MapGet("/", () =>
            {
                lock (s.Sync)
                    return Ok(new JsonObject { ["name"] = PoweredBy, ["time"] = ServerState.Iso(s.Now), ["maintenance"] = false });
            });

            MapAccounts(v3, s);
            MapUsers(v3, s);
            MapMessagesAndChallenges(v3, s);
            MapMatch(v3, s);
            MapFriends(v3, s);
            MapRankings(v3, s);
            MapMisc(v3, s);

            app.MapFallback(() => NotFound("no such endpoint"));
        }

        // ------------------------------------------------------------------ accounts

        static void MapAccounts(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapPost("/login", async (HttpContext ctx) =>
            {
                var form = await Form(ctx);
                var email = Field(form, "email");
                var password = Field(form, "password");
                var platform = Field(form, "platform") ?? "google";
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Bad("email and password are needed");
                lock (s.Sync)
                {
                    var a = s.FindByEmail(email);
                    if (a != null)
                    {
                        if (!a.Passwords.Values.Contains(password)) return Reply(401, "wrong password");
                    }
                    else
                    {
                        // The game sends its device id as the e-mail; an unknown e-mail address is refused.
                        if (email.Contains('@')) return Reply(401, "unknown e-mail");
                        // A merged account logs in from a new device: its password for the platform matches.
                        a = s.Accounts.Values.FirstOrDefault(x => x.Passwords.TryGetValue(platform, out var p) && p == password);
                        if (a == null) return NotFound("user not found");
                        a.EmailAliases.Add(email);
                    }
                    a.Online = true;
                    a.Token = Guid.NewGuid().ToString("N");
                    var doc = s.Document(a, null);
                    var data = new JsonObject
                    {
                        ["id"] = a.Id,
                        ["username"] = a.Username,
                        ["token"] = a.Token,
                        ["question"] = a.Question,
                        ["user"] = doc["user"]?.DeepClone(),
                        ["fighters"] = doc["fighters"]?.DeepClone(),
                    };
                    return Ok(data, "logged in");
                }
            });

            v3.MapPost("/account/check", async (HttpContext ctx) =>
            {
                var form = await Form(ctx);
                var username = Field(form, "username");
                if (string.IsNullOrWhiteSpace(username)) return Bad("username is needed");
                lock (s.Sync)
                {
                    var a = s.FindByUsername(username);
                    if (a == null) return NotFound("username is free");
                    return Ok(new JsonObject { ["id"] = a.Id, ["username"] = a.Username, ["question"] = a.Question ?? string.Empty }, "username taken");
                }
            });

            v3.MapPost("/account/create", async (HttpContext ctx) =>
            {
                var form = await Form(ctx);
                var username = Field(form, "username");
                var email = Field(form, "email");
                var password = Field(form, "password");
                if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password)) return Bad("username and password are needed");
                JsonObject data = null;
                var raw = Field(form, "data");
                if (!string.IsNullOrWhiteSpace(raw) && !JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                lock (s.Sync)
                {
                    if (s.FindByUsername(username) != null) return Conflict("username taken");
                    if (!string.IsNullOrEmpty(email) && s.FindByEmail(email) != null) return Conflict("email taken");
                    var platform = Field(form, "platform") ?? "google";
                    var a = new Account
                    {
                        Id = s.NewId(),
                        Username = username,
                        Email = email,
                        Question = Field(form, "question"),
                        Answer = Field(form, "answer"),
                        Platform = platform,
                        Udid = Field(form, "udid"),
                        IsBot = string.Equals(Field(form, "isbot"), "true", StringComparison.OrdinalIgnoreCase),
                        Created = s.Now,
                        Token = Guid.NewGuid().ToString("N"),
                    };
                    a.Passwords[platform] = password;
                    if (data != null) s.StoreDocument(a, data, false);
                    s.StampUser(a);
                    s.Accounts[a.Id] = a;
                    return Created(new JsonObject { ["id"] = a.Id, ["username"] = a.Username, ["token"] = a.Token }, "account created");
                }
            });

            v3.MapPut("/account/merge/{id}", async (HttpContext ctx, string id) =>
            {
                var form = await Form(ctx);
                var password = Field(form, "password");
                var answer = Field(form, "answer");
                if (string.IsNullOrEmpty(password) || answer == null) return Bad("password and answer are needed");
                lock (s.Sync)
                {
                    var a = s.Find(id);
                    if (a == null) return NotFound("user not found");
                    if (!string.Equals(a.Answer ?? string.Empty, answer, StringComparison.OrdinalIgnoreCase)) return Reply(401, "wrong answer");
                    a.Passwords[Field(form, "platform") ?? "google"] = password;
                    return Ok(new JsonObject { ["id"] = a.Id, ["username"] = a.Username }, "account merged");
                }
            });

            v3.MapPost("/logout/{id}", (string id) =>
            {
                lock (s.Sync)
                {
                    var a = s.Find(id);
                    if (a == null) return NotFound("user not found");
                    a.Online = false;
                    a.Token = null;
                    foreach (var t in s.Lobbies.Values.Where(t => t.UserId == id).ToList()) s.Lobbies.Remove(t.Id);
                    s.StampUser(a);
                    return Ok(new JsonObject { ["id"] = a.Id }, "logged out");
                }
            });

            v3.MapPut("/account/social/{id}", async (HttpContext ctx, string id) =>
            {
                var form = await Form(ctx);
                var social = Field(form, "password");
                var platform = Field(form, "platform");
                if (string.IsNullOrEmpty(social) || string.IsNullOrEmpty(platform)) return Bad("password (the social id) and platform are needed");
                lock (s.Sync)
                {
                    var a = s.Find(id);
                    if (a == null) return NotFound("user not found");
                    a.Socials[platform] = social;
                    if (string.Equals(platform, "facebook", StringComparison.OrdinalIgnoreCase)) a.User["fb"] = social;
                    return Ok(new JsonObject { ["id"] = a.Id, ["platform"] = platform, ["socialId"] = social }, "social added");
                }
            });

            v3.MapGet("/account/search/{type}", (HttpContext ctx, string type) =>
            {
                var ids = SearchIds(ctx);
                if (ids == null) return Bad("X-Search is needed");
                lock (s.Sync)
                {
                    var list = new JsonArray();
                    foreach (var a in s.Accounts.Values)
                    {
                        string social;
                        if (a.Socials.TryGetValue(type, out social) && ids.Contains(social))
                        {
                            list.Add(new JsonObject
                            {
                                ["_id"] = a.Id,
                                ["username"] = a.Username,
                                ["platform"] = type,
                                ["socialId"] = social,
                                [type.ToLowerInvariant() + "ID"] = social,
                            });
                        }
                    }
                    return Ok(list);
                }
            });

            v3.MapGet("/account/random/{rand}", (string rand) =>
            {
                lock (s.Sync)
                {
                    var pool = s.Accounts.Values.Where(a => a.Id != rand && a.ActiveFighterId != null && a.GetFighter(a.ActiveFighterId) != null).ToList();
                    if (pool.Count == 0) pool = s.Accounts.Values.Where(a => a.Id != rand).ToList();
                    if (pool.Count == 0) return NotFound("no account");
                    var pick = pool[s.RandomInt(pool.Count)];
                    var keys = new List<string> { "user.id", "user.username", "user.active", "user.client.version", "user.status", "user.visible", "user.online", "user.vip", "user.ib", "user.ldb" };
                    if (pick.ActiveFighterId != null) keys.Add("fighters." + pick.ActiveFighterId);
                    return Ok(s.Document(pick, keys));
                }
            });
        }

        // ------------------------------------------------------------------ user documents and fighters

        static void MapUsers(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapGet("/user/data/{id}", (HttpContext ctx, string id) =>
            {
                var keys = FilterKeys(ctx);
                var ids = SearchIds(ctx);
                lock (s.Sync)
                {
                    var caller = s.Find(id);
                    if (caller == null) return NotFound("user not found");
                    if (ids != null)
                    {
                        var list = new JsonArray();
                        foreach (var other in ids.Distinct())
                        {
                            var a = s.Find(other);
                            if (a != null) list.Add(s.Document(a, keys));
                        }
                        return Ok(list);
                    }
                    return Ok(s.Document(caller, keys));
                }
            });

            v3.MapPut("/user/data/{id}", async (HttpContext ctx, string id) =>
            {
                var form = await Form(ctx);
                JsonObject data;
                if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                bool merge = string.Equals(ctx.Request.Headers["X-Merge"].ToString(), "true", StringComparison.OrdinalIgnoreCase);
                lock (s.Sync)
                {
                    var a = s.Find(id);
                    if (a == null) return NotFound("user not found");
                    s.StoreDocument(a, data, merge);
                    var fighters = new JsonArray();
                    foreach (var pair in a.Fighters) fighters.Add(pair.Key);
                    return Ok(new JsonObject { ["id"] = a.Id, ["active"] = a.ActiveFighterId, ["fighters"] = fighters }, "saved");
                }
            });

            v3.MapDelete("/fighter/{owner}/{fighter}", (string owner, string fighter) =>
            {
                lock (s.Sync)
                {
                    var a = s.Find(owner);
                    if (a == null) return NotFound("user not found");
                    if (!a.RemoveFighter(fighter)) return NotFound("fighter not found");
                    if (a.User["fighter"] is JsonArray ids)
                    {
                        var keep = ids.Where(n => NodeString(n) != fighter).Select(n => n?.DeepClone()).ToArray();
                        a.User["fighter"] = new JsonArray(keep);
                    }
                    if (a.ActiveFighterId == fighter) a.User.Remove("active");
                    return Ok(new JsonObject { ["id"] = a.Id, ["deleted"] = fighter, ["active"] = a.ActiveFighterId }, "fighter deleted");
                }
            });

            v3.MapPost("/switch/{user}/{fighter}", (string user, string fighter) =>
            {
                lock (s.Sync)
                {
                    var a = s.Find(user);
                    if (a == null) return NotFound("user not found");
                    if (a.GetFighter(fighter) == null) return NotFound("fighter not found");
                    a.User["active"] = fighter;
                    return Ok(new JsonObject { ["id"] = a.Id, ["active"] = fighter }, "switched");
                }
            });
        }

        // ------------------------------------------------------------------ messages and challenges

        static void MapMessagesAndChallenges(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapPost("/message/{recipient}", async (HttpContext ctx, string recipient) =>
            {
                var form = await Form(ctx);
                JsonObject data;
                if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                if (data.Count == 1 && data["data"] is JsonObject wrapped) data = wrapped;
                lock (s.Sync)
                {
                    var to = s.Find(recipient);
                    if (to == null) return NotFound("recipient not found");
                    s.Deliver(to, data);
                    return Created(new JsonObject { ["recipient"] = recipient, ["queued"] = to.Inbox.Count }, "message posted");
                }
            });

            v3.MapGet("/message/{id}", (string id) =>
            {
                lock (s.Sync)
                {
                    var a = s.Find(id);
                    if (a == null) return NotFound("user not found");
                    var list = new JsonArray(a.Inbox.Select(m => m.DeepClone()).ToArray());
                    a.Inbox.Clear();
                    return Ok(list);
                }
            });

            v3.MapPost("/challenge/create", async (HttpContext ctx) =>
            {
                var form = await Form(ctx);
                JsonObject msg;
                if (!JsonField(form, "data", out msg)) return Bad("data is not a JSON object");
                var from = Str(msg, "userId");
                var to = Str(msg, "oppId");
                if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to)) return Bad("userId and oppId are needed");
                lock (s.Sync)
                {
                    var challenger = s.Find(from);
                    var opponent = s.Find(to);
                    if (challenger == null || opponent == null) return NotFound("user not found");
                    var m = new Match
                    {
                        Id = s.NewId(),
                        Kind = "challenge",
                        ChallengerId = from,
                        ChallengerFighterId = Str(msg, "fighterId"),
                        OpponentId = to,
                        OpponentFighterId = Str(msg, "oppFigId"),
                        State = "Request",
                        Created = s.Now,
                    };
                    msg["sessionId"] = m.Id;
                    m.ChallengeMessage = msg.DeepClone();
                    s.Matches[m.Id] = m;
                    s.Deliver(opponent, msg);
                    return Created(new JsonObject { ["matchId"] = m.Id, ["sessionId"] = m.Id, ["message"] = msg.DeepClone() }, "challenge sent");
                }
            });

            v3.MapPost("/challenge/accept/{match}", async (HttpContext ctx, string match) =>
                await ChallengeAnswer(ctx, s, match, "Accepted", needsFighter: true, deliver: true));
            v3.MapPost("/challenge/join/{match}", async (HttpContext ctx, string match) =>
                await ChallengeAnswer(ctx, s, match, "Joined", needsFighter: true, deliver: false));
            v3.MapPost("/challenge/reject/{match}", async (HttpContext ctx, string match) =>
                await ChallengeAnswer(ctx, s, match, "Rejected", needsFighter: false, deliver: true));
            v3.MapPost("/challenge/cancel/{match}", async (HttpContext ctx, string match) =>
                await ChallengeAnswer(ctx, s, match, "Cancelled", needsFighter: false, deliver: true));

            v3.MapDelete("/challenge/cleanup/{match}", (string match) =>
            {
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    s.Matches.Remove(match);
                    return Ok(new JsonObject { ["matchId"] = match, ["state"] = "Removed" }, "match removed");
                }
            });

            v3.MapGet("/challenge/find/{user}", (string user) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    var list = new JsonArray(s.Matches.Values.Where(m => m.HasUser(user) && m.IsOpen)
                        .OrderBy(m => m.Created).Select(m => (JsonNode)MatchJson(s, m, false)).ToArray());
                    return Ok(list);
                }
            });
        }

        /// <summary>accept/join/reject/cancel: form "message" (a ChallengeMessage) and, for accept and
        /// join, "fighter" (the sender's fighter document, which the other side's match poll gets).</summary>
        static async Task<IResult> ChallengeAnswer(HttpContext ctx, ServerState s, string matchId, string state, bool needsFighter, bool deliver)
        {
            var form = await Form(ctx);
            JsonObject msg;
            if (!JsonField(form, "message", out msg)) return Bad("message is not a JSON object");
            JsonObject fighter = null;
            if (needsFighter && !JsonField(form, "fighter", out fighter)) return Bad("fighter is not a JSON object");
            lock (s.Sync)
            {
                Match m;
                if (!s.Matches.TryGetValue(matchId, out m)) return NotFound("match not found");
                var from = Str(msg, "userId");
                if (from == null || !m.HasUser(from)) return Bad("userId is not in this match");
                if (!m.IsOpen) return Conflict("match is " + m.State, MatchJson(s, m, false));
                if (state == "Joined" && m.State == "Request") return Conflict("challenge not accepted yet", MatchJson(s, m, false));
                if (state == "Accepted" && from != m.OpponentId) return Bad("only the challenged user accepts");
                m.State = state;
                if (fighter != null)
                {
                    m.Fighters[from] = fighter.DeepClone();
                    var fid = Str(msg, "fighterId");
                    if (fid != null)
                    {
                        if (from == m.ChallengerId) m.ChallengerFighterId = fid; else m.OpponentFighterId = fid;
                    }
                }
                if (state == "Rejected" || state == "Cancelled") m.Ended = s.Now;
                msg["sessionId"] = m.Id;
                if (deliver) s.Deliver(s.Find(m.Other(from)), msg);
                return Ok(MatchJson(s, m, false), "challenge " + state.ToLowerInvariant());
            }
        }

        // ------------------------------------------------------------------ the match turn protocol

        static IResult Post(ServerState s, HttpContext ctx, Dictionary<string, string> form, string kind, string matchId, string poster, int round, int turn, int result)
        {
            JsonObject data;
            if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
            lock (s.Sync)
            {
                Match m;
                if (!s.Matches.TryGetValue(matchId, out m)) return NotFound("match not found");
                if (m.State == "Quit" || m.State == "Cancelled" || m.State == "Rejected")
                    return Conflict("match is " + m.State, MatchJson(s, m, false));
                m.Posts.RemoveAll(p => p.Kind == kind && p.Round == round && p.Turn == turn && p.Result == result && p.Poster == poster);
                m.Posts.Add(new MatchPost { Kind = kind, Round = round, Turn = turn, Result = result, Poster = poster, Data = data, Time = s.Now });
                return Created(new JsonObject { ["matchId"] = matchId, ["kind"] = kind, ["round"] = round, ["turn"] = turn, ["result"] = result, ["id"] = poster }, "posted");
            }
        }

        static IResult Poll(ServerState s, string kind, string matchId, string poller, int round, int turn, int result)
        {
            lock (s.Sync)
            {
                Match m;
                if (!s.Matches.TryGetValue(matchId, out m)) return NotFound("match not found");
                var post = m.Posts.FirstOrDefault(p => p.Kind == kind && p.Round == round && p.Turn == turn && p.Result == result && p.Poster != poller);
                if (post != null) return Ok(post.Data.DeepClone());
                if (m.State == "Quit" || m.State == "Cancelled" || m.State == "Rejected")
                    return Conflict("match is " + m.State, MatchJson(s, m, false));
                return NotYet(new JsonObject { ["matchId"] = matchId, ["kind"] = kind, ["round"] = round, ["turn"] = turn });
            }
        }

        static void MapMatch(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapGet("/match/poll/{match}/{user}", (string match, string user) =>
            {
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    if (!m.HasUser(user)) return Bad("user is not in this match");
                    if (m.State == "Quit" || m.State == "Cancelled" || m.State == "Rejected")
                        return Conflict("match is " + m.State, MatchJson(s, m, false));
                    var other = m.Other(user);
                    var otherFighterId = other == m.ChallengerId ? m.ChallengerFighterId : m.OpponentFighterId;
                    JsonNode fighter;
                    if (other != null && !m.Fighters.TryGetValue(other, out fighter) && m.Kind == "lobby")
                    {
                        // Lobby pairs send no fighter: the opponent's stored fighter document stands in.
                        fighter = s.Find(other)?.GetFighter(otherFighterId ?? string.Empty);
                    }
                    else
                    {
                        m.Fighters.TryGetValue(other ?? string.Empty, out fighter);
                    }
                    if (fighter != null)
                    {
                        var data = new JsonObject
                        {
                            ["matchId"] = m.Id,
                            ["userId"] = other,
                            ["fighterId"] = otherFighterId,
                            ["fighter"] = fighter.DeepClone(),
                        };
                        return Ok(data, "matched");
                    }
                    return NotYet(new JsonObject { ["matchId"] = m.Id, ["state"] = m.State });
                }
            });

            v3.MapPost("/skills/{round:int}/{turn:int}/{match}/{id}", async (HttpContext ctx, int round, int turn, string match, string id) =>
                Post(s, ctx, await Form(ctx), "skills", match, id, round, turn, 0));
            v3.MapGet("/skills/poll/{round:int}/{turn:int}/{match}/{id}", (int round, int turn, string match, string id) =>
                Poll(s, "skills", match, id, round, turn, 0));
            v3.MapPost("/turn/{round:int}/{turn:int}/{match}/{id}", async (HttpContext ctx, int round, int turn, string match, string id) =>
                Post(s, ctx, await Form(ctx), "turn", match, id, round, turn, 0));
            v3.MapGet("/turn/poll/{round:int}/{turn:int}/{match}/{id}", (int round, int turn, string match, string id) =>
                Poll(s, "turn", match, id, round, turn, 0));
            v3.MapPost("/round/{round:int}/{match}/{id}", async (HttpContext ctx, int round, string match, string id) =>
                Post(s, ctx, await Form(ctx), "round", match, id, round, 0, 0));
            v3.MapGet("/round/poll/{round:int}/{match}/{id}", (int round, string match, string id) =>
                Poll(s, "round", match, id, round, 0, 0));
            v3.MapPost("/koas/{result:int}/{round:int}/{turn:int}/{match}/{id}", async (HttpContext ctx, int result, int round, int turn, string match, string id) =>
                Post(s, ctx, await Form(ctx), "koas", match, id, round, turn, result));
            v3.MapGet("/koas/poll/{result:int}/{round:int}/{turn:int}/{match}/{id}", (int result, int round, int turn, string match, string id) =>
                Poll(s, "koas", match, id, round, turn, result));

            // Who attacks at (round, index): the two sides alternate, the challenger first in round 1.
            Func<string, int, int, IResult> who = (match, round, index) =>
            {
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    bool challenger = (round + index) % 2 == 1;
                    return Ok(new JsonObject
                    {
                        ["matchId"] = m.Id,
                        ["round"] = round,
                        ["index"] = index,
                        ["userId"] = challenger ? m.ChallengerId : m.OpponentId,
                        ["fighterId"] = challenger ? m.ChallengerFighterId : m.OpponentFighterId,
                    });
                }
            };
            v3.MapGet("/match/who/{match}/{round:int}/{index:int}", (string match, int round, int index) => who(match, round, index));
            // The protocol's overload without a match id: the newest open match.
            v3.MapGet("/match/who/{round:int}/{index:int}", (int round, int index) =>
            {
                string id;
                lock (s.Sync) id = s.Matches.Values.Where(m => m.IsOpen).OrderByDescending(m => m.Created).Select(m => m.Id).FirstOrDefault();
                return id == null ? NotFound("no open match") : who(id, round, index);
            });

            v3.MapPut("/match/end/{match}", (string match) =>
            {
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    if (m.State != "Quit") m.State = "Ended";
                    m.Ended = m.Ended ?? s.Now;
                    return Ok(MatchJson(s, m, false), "match ended");
                }
            });

            v3.MapPost("/match/Quit/{match}", async (HttpContext ctx, string match) =>
            {
                var form = await Form(ctx);
                JsonObject msg;
                if (!JsonField(form, "message", out msg)) return Bad("message is not a JSON object");
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    var from = Str(msg, "userId");
                    m.State = "Quit";
                    m.QuitBy = from;
                    m.Ended = s.Now;
                    if (from != null && m.HasUser(from)) s.Deliver(s.Find(m.Other(from)), msg);
                    return Ok(MatchJson(s, m, false), "match quit");
                }
            });

            v3.MapGet("/replay", () =>
            {
                lock (s.Sync)
                {
                    var list = new JsonArray(s.Matches.Values.Where(m => m.State == "Ended" || m.State == "Quit")
                        .OrderByDescending(m => m.Ended).Select(m => (JsonNode)MatchJson(s, m, false)).ToArray());
                    return Ok(list);
                }
            });

            v3.MapGet("/replay/{match}", (string match) =>
            {
                lock (s.Sync)
                {
                    Match m;
                    if (!s.Matches.TryGetValue(match, out m)) return NotFound("match not found");
                    return Ok(MatchJson(s, m, true));
                }
            });
        }

        // ------------------------------------------------------------------ friends

        static async Task<IResult> FriendAction(HttpContext ctx, ServerState s, string pathUser, string action)
        {
            var form = await Form(ctx);
            JsonObject msg;
            if (!JsonField(form, "message", out msg)) return Bad("message is not a JSON object");
            lock (s.Sync)
            {
                // The sender is the message's userId; the other side is its friendId, else the path id.
                var from = Str(msg, "userId") ?? pathUser;
                var to = Str(msg, "friendId");
                if (string.IsNullOrEmpty(to) || to == from) to = pathUser;
                var sender = s.Find(from);
                var other = s.Find(to);
                if (sender == null || other == null) return NotFound("user not found");
                if (sender == other) return Bad("a user cannot befriend itself");
                switch (action)
                {
                    case "invite":
                        if (sender.Friends.Contains(other.Id)) return Conflict("already friends");
                        sender.Outgoing.Add(other.Id);
                        other.Incoming.Add(sender.Id);
                        break;
                    case "accept":
                        if (!sender.Incoming.Contains(other.Id) && !other.Outgoing.Contains(sender.Id) && !sender.Friends.Contains(other.Id))
                            return NotFound("no friend request from " + other.Id);
                        sender.Incoming.Remove(other.Id); other.Outgoing.Remove(sender.Id);
                        sender.Outgoing.Remove(other.Id); other.Incoming.Remove(sender.Id);
                        sender.Friends.Add(other.Id); other.Friends.Add(sender.Id);
                        break;
                    default: // cancel (reject, withdraw, or remove)
                        sender.Incoming.Remove(other.Id); other.Outgoing.Remove(sender.Id);
                        sender.Outgoing.Remove(other.Id); other.Incoming.Remove(sender.Id);
                        sender.Friends.Remove(other.Id); other.Friends.Remove(sender.Id);
                        break;
                }
                s.Deliver(other, msg);
                return Ok(new JsonObject
                {
                    ["userId"] = sender.Id,
                    ["friendId"] = other.Id,
                    ["friends"] = new JsonArray(sender.Friends.Select(f => (JsonNode)f).ToArray()),
                    ["outgoing"] = new JsonArray(sender.Outgoing.Select(f => (JsonNode)f).ToArray()),
                    ["incoming"] = new JsonArray(sender.Incoming.Select(f => (JsonNode)f).ToArray()),
                }, "friend " + action);
            }
        }

        static void MapFriends(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapGet("/friend/search/{user}", (HttpContext ctx, string user) =>
            {
                var search = Search(ctx);
                var keys = FilterKeys(ctx);
                if (string.IsNullOrWhiteSpace(search)) return Bad("X-Search is needed");
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    var list = new JsonArray(s.Accounts.Values
                        .Where(a => a.Id != user && a.Username.IndexOf(search.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                        .OrderBy(a => a.Username.Length).ThenBy(a => a.Username, StringComparer.OrdinalIgnoreCase).Take(20)
                        .Select(a => (JsonNode)s.Document(a, keys)).ToArray());
                    return Ok(list);
                }
            });
            v3.MapPost("/friend/invite/{user}", async (HttpContext ctx, string user) => await FriendAction(ctx, s, user, "invite"));
            v3.MapPost("/friend/accept/{user}", async (HttpContext ctx, string user) => await FriendAction(ctx, s, user, "accept"));
            v3.MapPost("/friend/cancel/{user}", async (HttpContext ctx, string user) => await FriendAction(ctx, s, user, "cancel"));
        }

        // ------------------------------------------------------------------ leaderboards and tournaments

        static JsonObject BoardAnswer(ServerState s, string userId, string username, string league, IEnumerable<ScoreEntry> entries)
        {
            var sorted = ServerState.Sorted(entries);
            var users = new JsonArray();
            JsonObject player = null;
            for (int i = 0; i < sorted.Count; i++)
            {
                var line = ServerState.Line(sorted[i], i, sorted.Count, league);
                if (i < 100) users.Add(line);
                if (sorted[i].UserId == userId) player = (JsonObject)line.DeepClone();
            }
            if (player == null)
            {
                // Not on the board: rank -1 (the game reads it as unranked), no points.
                player = new JsonObject { ["id"] = userId, ["username"] = username, ["rank"] = -1, ["points"] = 0, ["league"] = league, ["percentile"] = 100 };
            }
            return new JsonObject { ["league"] = league, ["count"] = sorted.Count, ["player"] = player, ["users"] = users };
        }

        static void MapRankings(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapGet("/leaderboard/info", () =>
            {
                var list = new JsonArray();
                // Lowest first (a league's index is its letter); the top league "e" is not listed, the game adds it itself.
                int[] mins = { 0, 100, 500, 1000 };
                int[] maxs = { 99, 499, 999, 1999 };
                for (int i = 0; i < mins.Length; i++)
                {
                    list.Add(new JsonObject
                    {
                        ["league"] = s.RegularLeagues[i],
                        ["min"] = mins[i],
                        ["max"] = maxs[i],
                        ["prizes"] = new JsonArray(ServerState.Prize("Soft", (i + 1) * 1000), ServerState.Prize("Hard", (i + 1) * 10)),
                    });
                }
                return Ok(list);
            });

            v3.MapPost("/leaderboard/{user}/{username}/{league}", async (HttpContext ctx, string user, string username, string league) =>
            {
                var form = await Form(ctx);
                JsonObject data;
                if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                var score = ParseInt(data["score"]);
                if (score == null) return Bad("score is not a number");
                lock (s.Sync)
                {
                    var a = s.Find(user);
                    if (a == null) return NotFound("user not found");
                    if (s.RegularLeagues.Contains(league))
                    {
                        foreach (var other in s.RegularLeagues) if (other != league) s.Board(other).Remove(user);
                    }
                    bool bot = data["bot"] is JsonValue bv && bv.TryGetValue(out bool b) && b;
                    s.Board(league)[user] = new ScoreEntry { UserId = user, Username = username, Points = score.Value, Bot = bot || a.IsBot, Time = s.Now };
                    var answer = BoardAnswer(s, user, username, league, s.Board(league).Values);
                    return Created(answer["player"].DeepClone(), "score posted");
                }
            });

            v3.MapGet("/leaderboard/{user}/{username}/{league}", (HttpContext ctx, string user, string username, string league) =>
            {
                var friends = SearchIds(ctx);
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    // A tournament's standings are the board of its league ("trnLeague"; its _id works too).
                    var t = s.FindTournament(league);
                    if (t != null && !s.Leaderboards.ContainsKey(league)) league = t.League;
                    IEnumerable<ScoreEntry> entries = s.Board(league).Values;
                    if (friends != null)
                    {
                        var set = new HashSet<string>(friends) { user };
                        entries = entries.Where(e => set.Contains(e.UserId));
                    }
                    return Ok(BoardAnswer(s, user, username, league, entries));
                }
            });

            v3.MapGet("/tournament", () =>
            {
                lock (s.Sync)
                {
                    return Ok(new JsonArray(s.Tournaments.OrderBy(t => t.Start).Select(t => (JsonNode)s.TournamentJson(t)).ToArray()));
                }
            });

            v3.MapGet("/tournament/{user}/{username}", (string user, string username) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    var list = new JsonArray();
                    foreach (var t in s.Tournaments.Where(t => t.Entrants.ContainsKey(user)))
                    {
                        var j = s.TournamentJson(t);
                        j["joinId"] = t.Entrants[user].Value;
                        j["standing"] = BoardAnswer(s, user, username, t.League, s.Board(t.League).Values)["player"].DeepClone();
                        list.Add(j);
                    }
                    return Ok(list);
                }
            });

            v3.MapPost("/tournament/{user}/{username}/{name}", (string user, string username, string name) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    var t = s.FindTournament(name);
                    if (t == null) return NotFound("tournament not found");
                    if (t.Entrants.ContainsKey(user))
                        return Ok(new JsonObject { ["joinId"] = t.Entrants[user].Value, ["_id"] = t.Id, ["trnLeague"] = t.League }, "already joined");
                    if (t.Status(s.Now) != "Running") return Conflict("tournament is " + t.Status(s.Now));
                    var joinId = s.NewId();
                    t.Entrants[user] = new KeyValuePair<string, string>(username, joinId);
                    var board = s.Board(t.League);
                    if (!board.ContainsKey(user)) board[user] = new ScoreEntry { UserId = user, Username = username, Points = 0, Time = s.Now };
                    return Created(new JsonObject { ["joinId"] = joinId, ["_id"] = t.Id, ["trnLeague"] = t.League, ["entrants"] = t.Entrants.Count }, "joined");
                }
            });

            v3.MapPost("/dmg/{user}/{type:int}", async (HttpContext ctx, string user, int type) =>
            {
                var form = await Form(ctx);
                JsonObject data;
                if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                var points = ParseInt(data["points"]);
                if (points == null) return Bad("points is not a number");
                lock (s.Sync)
                {
                    var a = s.Find(user);
                    if (a == null) return NotFound("user not found");
                    Dictionary<string, ScoreEntry> board;
                    if (!s.Minigames.TryGetValue(type, out board)) s.Minigames[type] = board = new Dictionary<string, ScoreEntry>();
                    ScoreEntry old;
                    if (!board.TryGetValue(user, out old) || old.Points < points.Value)
                        board[user] = new ScoreEntry { UserId = user, Username = Str(data, "username") ?? a.Username, Points = points.Value, Time = s.Now };
                    return Created(BoardAnswer(s, user, a.Username, type.ToString(CultureInfo.InvariantCulture), board.Values)["player"].DeepClone(), "score posted");
                }
            });

            v3.MapGet("/dmg/prize", () =>
            {
                return Ok(new JsonArray(
                    new JsonObject { ["min"] = 1, ["max"] = 1, ["list"] = new JsonArray(ServerState.Prize("Hard", 20)) },
                    new JsonObject { ["min"] = 2, ["max"] = 10, ["list"] = new JsonArray(ServerState.Prize("Soft", 1000)) },
                    new JsonObject { ["min"] = 11, ["max"] = 100, ["list"] = new JsonArray(ServerState.Prize("Soft", 200)) }));
            });

            v3.MapGet("/dmg/{user}/{type:int}", (string user, int type) =>
            {
                lock (s.Sync)
                {
                    var a = s.Find(user);
                    if (a == null) return NotFound("user not found");
                    Dictionary<string, ScoreEntry> board;
                    s.Minigames.TryGetValue(type, out board);
                    return Ok(BoardAnswer(s, user, a.Username, type.ToString(CultureInfo.InvariantCulture), board != null ? board.Values : Enumerable.Empty<ScoreEntry>()));
                }
            });
        }

        // ------------------------------------------------------------------ day, config, names, campaigns, lobbies, push

        static void MapMisc(RouteGroupBuilder v3, ServerState s)
        {
            v3.MapGet("/day", () =>
            {
                lock (s.Sync)
                {
                    var now = s.Now;
                    int day = (int)(now.Date - new DateTime(1970, 1, 1)).TotalDays + s.DayOffset;
                    int next = (int)Math.Ceiling((now.Date.AddDays(1) - now).TotalSeconds);
                    return Ok(new JsonObject
                    {
                        ["day"] = day,
                        ["next"] = next,
                        ["date"] = now.Date.AddDays(s.DayOffset).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        ["time"] = ServerState.Iso(now),
                    });
                }
            });

            v3.MapGet("/config/{platform}", (string platform) =>
            {
                lock (s.Sync)
                {
                    var c = (JsonObject)s.Config.DeepClone();
                    c["platform"] = platform;
                    return Ok(c);
                }
            });

            v3.MapGet("/names/{amount}", (string amount) =>
            {
                int n;
                if (!int.TryParse(amount, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0 || n > 500) return Bad("amount must be 0..500");
                var list = new JsonArray();
                for (int i = 0; i < n; i++)
                {
                    list.Add(ServerState.FirstNames[s.RandomInt(ServerState.FirstNames.Length)] + " " + ServerState.LastNames[s.RandomInt(ServerState.LastNames.Length)]);
                }
                return Ok(list);
            });

            v3.MapGet("/campaign/{user}/{campaign}", (string user, string campaign) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    JsonObject c;
                    if (!s.Campaigns.TryGetValue(campaign, out c)) return NotFound("campaign not found");
                    return Ok(c.DeepClone());
                }
            });

            v3.MapPost("/lobby/join/{user}/{fighter}/{version:int}/{lobby}", (string user, string fighter, int version, string lobby) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    foreach (var old in s.Lobbies.Values.Where(t => t.UserId == user && t.MatchId == null).ToList()) s.Lobbies.Remove(old.Id);
                    var ticket = new LobbyTicket { Id = s.NewId(), Lobby = lobby, UserId = user, FighterId = fighter, Version = version, Joined = s.Now };
                    var waiting = s.Lobbies.Values.Where(t => t.Lobby == lobby && t.Version == version && t.MatchId == null && t.UserId != user)
                        .OrderBy(t => t.Joined).FirstOrDefault();
                    s.Lobbies[ticket.Id] = ticket;
                    if (waiting != null)
                    {
                        var m = new Match
                        {
                            Id = s.NewId(), Kind = "lobby", Lobby = lobby, State = "Accepted", Created = s.Now,
                            ChallengerId = waiting.UserId, ChallengerFighterId = waiting.FighterId,
                            OpponentId = user, OpponentFighterId = fighter,
                        };
                        s.Matches[m.Id] = m;
                        waiting.MatchId = m.Id;
                        ticket.MatchId = m.Id;
                    }
                    return Created(LobbyJson(s, ticket), "joined lobby");
                }
            });

            v3.MapGet("/lobby/poll/{ticket}/{time}", (string ticket, string time) =>
            {
                long ms;
                DateTime dt;
                if (!long.TryParse(time, NumberStyles.Integer, CultureInfo.InvariantCulture, out ms)
                    && !DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt))
                    return Bad("time is neither a number nor a date");
                lock (s.Sync)
                {
                    LobbyTicket t;
                    if (!s.Lobbies.TryGetValue(ticket, out t)) return NotFound("lobby entry not found");
                    var j = LobbyJson(s, t);
                    return t.MatchId != null ? Ok(j, "matched") : NotYet(j);
                }
            });

            v3.MapDelete("/lobby/purge/{user}", (string user) =>
            {
                lock (s.Sync)
                {
                    if (s.Find(user) == null) return NotFound("user not found");
                    var mine = s.Lobbies.Values.Where(t => t.UserId == user).ToList();
                    foreach (var t in mine) s.Lobbies.Remove(t.Id);
                    return Ok(new JsonObject { ["removed"] = mine.Count });
                }
            });

            v3.MapPost("/push/{user}/{friend}/msgOvertake", async (HttpContext ctx, string user, string friend) =>
            {
                var form = await Form(ctx);
                JsonObject data;
                if (!JsonField(form, "data", out data)) return Bad("data is not a JSON object");
                lock (s.Sync)
                {
                    if (s.Find(user) == null || s.Find(friend) == null) return NotFound("user not found");
                    var push = new JsonObject
                    {
                        ["type"] = "msgOvertake", ["from"] = user, ["to"] = friend,
                        ["usernameFrom"] = Str(data, "usernameFrom"), ["usernameTo"] = Str(data, "usernameTo"),
                        ["time"] = ServerState.Iso(s.Now),
                    };
                    s.Pushes.Add(push);
                    return Created(push.DeepClone(), "push sent");
                }
            });
        }

        static JsonObject LobbyJson(ServerState s, LobbyTicket t)
        {
            var j = new JsonObject
            {
                ["lobbyId"] = t.Id,
                ["lobby"] = t.Lobby,
                ["time"] = new DateTimeOffset(s.Now).ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture),
                ["matchId"] = t.MatchId,
            };
            Match m;
            if (t.MatchId != null && s.Matches.TryGetValue(t.MatchId, out m))
            {
                var other = m.Other(t.UserId);
                j["opponent"] = UserRef(s, other, other == m.ChallengerId ? m.ChallengerFighterId : m.OpponentFighterId);
                j["challenger"] = m.ChallengerId == t.UserId;
            }
            return j;
        }
    }
}
