// A plain stand-in of the game's server (Kimura.360): an ASP.NET Core minimal API bound to
// 127.0.0.1 that keeps everything in memory. Not the real server: it answers the endpoints of
// src/Protocol/KimuraProtocol.cs that src/Server.cs calls, from what it was sent and stored.
//
//   dotnet run --project stubs/GameServer -- --port 5080 [--maintenance] [--obb <folder>]
//   (--urls http://127.0.0.1:5080 works too; the default port is 5080)
//   From tests: using var server = GameServer.ServerHost.Start(0); server.Port, server.HostMap,
//   server.Maintenance = true, server.State (the in-memory ServerState).
//
// ============================================================================ ENDPOINT TABLE
// Every answer carries the header "X-Powered-By: Kimura.360" and (except HEAD) a JSON body
//     { "status": <the HTTP code>, "message": "<text>", "data": <payload or null> }
// Status codes: 200 ok, 201 created, 202 "not yet" (a poll the client repeats later),
// 400 bad input, 401 wrong password/answer, 404 unknown id or route, 409 conflict
// (name taken, match closed, tournament not running), 403 ONLY while maintenance is on: then
// every endpoint except the probe "/" answers 403 { status:403, message:"maintenance" }.
// Ids are 24 hex digits. Forms are application/x-www-form-urlencoded; "data", "message" and
// "fighter" fields hold JSON text. X-API-Key is accepted and not checked.
// "DOC" below = a user document: { "user": {<UserProfile fields>, "id","username","online"},
//                                  "fighters": [ { "<fighterId>": {<FighterProfile fields>} }, ... ] }
// X-Filter "a.b,c.d.e" = only those dotted paths of DOC ("fighters.<id>.x" addresses a fighter
// by id; "user"/"fighters" roots are kept, possibly empty, when a key names them; user.id always
// comes along with any user key).
// A board LINE = { id, username, rank (0-based), points, league, percentile (1..100), bot }.
// A PRIZE = { type: <RewardType name e.g. "Soft">, amount: n [, value: "<item id>"] }.
//
// HEAD|GET /                           probe (www.google.com)              -> 200, data null
// GET  /main.<version>.<package>.obb  expansion file (obb.gamestudio.example) from the folder
//                         given by --obb <folder>  -> 200 its bytes | 404 (JSON) when absent
// GET  /v3/                            CheckServer                          -> 200 {name,time,maintenance}
// POST /v3/login          email,password,platform: finds account by email (else, for a device id,
//                         which the game sends as its email, by the platform's password, adding
//                         the id: a merged account on a new device); marks online, new token
//                         -> 200 {id,username,token,question,user,fighters} | 404 unknown account
//                         | 401 wrong password or unknown e-mail address (with '@') | 400 missing field
// POST /v3/account/check  username           -> 200 {id,username,question} when TAKEN | 404 free
// POST /v3/account/create data(DOC or bare user JSON),username,email,password,question,answer,
//                         platform,udid[,isbot] -> 201 {id,username,token} | 409 username/email taken
// PUT  /v3/account/merge/{id}  password,platform,answer: answer must match; sets the platform's
//                         password           -> 200 {id,username} | 401 wrong answer | 404
// POST /v3/logout/{id}    marks offline, leaves lobbies                         -> 200 {id}
// PUT  /v3/account/social/{id} password(=social id),platform: stores it (facebook also user.fb)
//                                            -> 200 {id,platform,socialId}
// GET  /v3/account/search/{platform}  X-Search "id1,id2": accounts with those social ids
//                                            -> 200 [ {_id,username,platform,socialId,"<platform>ID"} ]
// GET  /v3/account/random/{rand}  a random other account (rand = id to leave out)
//                                            -> 200 DOC filtered to user basics + its active fighter
// GET  /v3/user/data/{id} [X-Filter] -> 200 DOC ; with X-Search "id1,id2" -> 200 [DOC, ...] of
//                         those users (unknown skipped), each filtered by X-Filter
// PUT  /v3/user/data/{id} data = DOC ("fighters" as [ {id:{..}} ] or {id:{..}}) or a bare user
//                         object; stores user and each fighter (X-Merge: true = deep merge, else
//                         replace)          -> 200 {id,active,fighters:[ids]}
// DELETE /v3/fighter/{owner}/{fighter}  removes it (and from user.fighter, user.active)
//                                            -> 200 {id,deleted,active} | 404
// POST /v3/switch/{user}/{fighter}  sets user.active -> 200 {id,active} | 404 unknown fighter
// GET  /v3/day            -> 200 {day: days since 1970-01-01 (+ test offset), next: seconds till
//                         the next UTC day, date:"yyyy-MM-dd", time: ISO}
// GET  /v3/config/{platform} -> 200 {platform,version,minVersion,LimEng,fightPollTime,maintenance}
// GET  /v3/names/{amount} -> 200 ["First Last", ...] (amount 0..500, else 400)
// GET  /v3/campaign/{user}/{campaign} -> 200 the stored campaign: {campaign[,redirect][,reward:
//                         RewardServerMessage JSON][,shop:{discount:[..],active:[..]}]} | 404
//                         (seeded: "welcome" with a reward list, "shop" with a redirect)
// POST /v3/message/{recipient} data = any message JSON (ServerMessage: type,...), or one wrapped
//                         as {data:{..}} (VersionMessage): queued in the recipient's inbox -> 201 {recipient,queued}
// GET  /v3/message/{id}   -> 200 [message, ...] (the inbox, then emptied; [] when none)
// POST /v3/challenge/create data = ChallengeMessage {type,userId,username,fighterId,fighterName,
//                         state,sessionId,oppId,oppFigId,ver}: new match (state Request), the
//                         message with sessionId = matchId goes to oppId's inbox
//                                            -> 201 {matchId,sessionId,message}
// POST /v3/challenge/accept/{match} message,fighter: the challenged user accepts; stores his
//                         fighter; message (sessionId set) to the other side's inbox -> 200 MATCH
// POST /v3/challenge/join/{match}   message,fighter: the challenger joins after the accept; stores
//                         his fighter (no message delivered) -> 200 MATCH | 409 not accepted yet
// POST /v3/challenge/reject/{match}, /cancel/{match}  message: closes the match, message to the
//                         other side            -> 200 MATCH | 409 when already closed
//   MATCH = {matchId,sessionId,kind,lobby,state,challenger:{userId,username,fighterId},
//            opponent:{...},created,ended[,quitBy]}
// DELETE /v3/challenge/cleanup/{match}  (force quit) removes the match -> 200 {matchId,state}
// GET  /v3/challenge/find/{user}  -> 200 [MATCH, ...] the user's open matches
// GET  /v3/match/poll/{match}/{user} -> 200 {matchId,userId,fighterId,fighter:<the other side's
//                         fighter JSON>} once the other side sent it (lobby matches: its stored
//                         fighter) | 202 not yet | 409 match quit/cancelled/rejected
// POST /v3/skills/{round}/{turn}/{match}/{id}      data: stored per (kind,round,turn,id)
// POST /v3/turn/{round}/{turn}/{match}/{id}        data            -> 201 {matchId,kind,...}
// POST /v3/round/{round}/{match}/{id}              data
// POST /v3/koas/{result}/{round}/{turn}/{match}/{id} data  (id is a fighter id there)
// GET  .../skills|turn|round|koas/poll/<same segments> -> 200 <the data posted for the same key by
//                         another id> | 202 not yet | 404 unknown match | 409 match quit
// GET  /v3/match/who/{match}/{round}/{index} (and /match/who/{round}/{index}: newest open match)
//                         -> 200 {matchId,round,index,userId,fighterId} of the side that attacks:
//                         challenger when round+index is odd, else opponent
// PUT  /v3/match/end/{match}  -> 200 MATCH (state Ended)
// POST /v3/match/Quit/{match} message: state Quit, message to the other side -> 200 MATCH
// GET  /v3/replay         -> 200 [MATCH, ...] ended or quit matches
// GET  /v3/replay/{match} -> 200 MATCH + {fighters:{userId:fighter}, log:[{kind,round,turn,result,
//                         id,time,data}]}
// GET  /v3/friend/search/{user} X-Search text [X-Filter] -> 200 [DOC, ...] usernames containing
//                         the text (not the caller, at most 20)
// POST /v3/friend/invite|accept|cancel/{user} message = FriendMessage {type,userId(sender),
//                         username,friendId(other side),state}: pending request / friends on both
//                         users / removed on both; the message goes to the other side's inbox
//                         -> 200 {userId,friendId,friends:[],outgoing:[],incoming:[]}
//                         | 404 (accept with no request) | 409 (invite when already friends)
// GET  /v3/leaderboard/info -> 200 [ {league:"a".."d" (lowest first),min,max,prizes:[PRIZE]} ]
// POST /v3/leaderboard/{user}/{username}/{league} data {score:"n",rank:"n",bot}: sets the user's
//                         points in that league (leaves the other a..e leagues) -> 201 LINE
// GET  /v3/leaderboard/{user}/{username}/{league} [X-Search "id1,id2" = friends subset + caller]
//                         -> 200 {league,count,player:LINE (rank -1 when absent),users:[LINE] top
//                         100 by points}. A tournament's standings: league = its trnLeague (or _id)
// GET  /v3/tournament     -> 200 [ {_id,trnTitle,trnLeague,trnSeason,trnState:"ts"+Pending|Running|
//                         Expired (from the clock),trnType:"tt"+Repeat|Oneshot,trnMinLevel,
//                         trnMaxLevel,trnIsVip,isSponsored,trnStadium,trnTimer:"yyyy-MM-ddTHH:mm:ss.fffZ",
//                         trnDuration(minutes),trnImage,trnCosts:{Join:{Soft|Hard|Energy},Fight:{..}},
//                         trnRewards:{"1":{min,max,list:[PRIZE]},...},entrants} ]
// GET  /v3/tournament/{user}/{username} -> 200 [tournament + {joinId, standing: LINE}] joined ones
// POST /v3/tournament/{user}/{username}/{name} (name = _id, trnLeague or title): adds the entrant
//                         and a 0-point line on its board -> 201 {joinId,_id,trnLeague,entrants}
//                         | 200 same joinId when already in | 409 not running | 404
// POST /v3/dmg/{user}/{type} data {username,points}: keeps the best score -> 201 LINE
// GET  /v3/dmg/{user}/{type} -> 200 {league:"<type>",count,player:LINE,users:[LINE]}
// GET  /v3/dmg/prize      -> 200 [ {min,max,list:[PRIZE]} ] by rank
// POST /v3/lobby/join/{user}/{fighter}/{version}/{lobby}: a ticket; pairs with the oldest waiting
//                         ticket of the same lobby and version into a match (kind lobby, state
//                         Accepted)   -> 201 LOBBY
// GET  /v3/lobby/poll/{lobbyId}/{time} (lobbyId = the ticket id; time = unix ms or a date, else
//                         400)  -> 200 LOBBY when paired | 202 LOBBY not yet | 404
//   LOBBY = {lobbyId,lobby,time(unix ms),matchId[,opponent:{userId,username,fighterId},challenger]}
// DELETE /v3/lobby/purge/{user} -> 200 {removed}
// POST /v3/push/{user}/{friend}/msgOvertake data {usernameFrom,usernameTo}: recorded in
//                         ServerState.Pushes  -> 201 the push
// anything else           -> 404
// ============================================================================================
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>A running stand-in server. Dispose (or Stop) shuts it down.</summary>
    public sealed class RunningServer : IDisposable, IAsyncDisposable
    {
        private readonly WebApplication m_App;
        private bool m_Stopped;

        internal RunningServer(WebApplication app, ServerState state, int port)
        {
            m_App = app;
            State = state;
            Port = port;
        }

        public ServerState State { get; }
        public int Port { get; }
        public string BaseAddress { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>The value for MMAF_HOST_MAP that sends the game's hosts here.</summary>
        public string HostMap
        {
            get { return "api.fight-server.example=127.0.0.1:" + Port + ",www.google.com=127.0.0.1:" + Port + ",obb.gamestudio.example=127.0.0.1:" + Port; }
        }

        /// <summary>When on, every endpoint answers 403 (maintenance).</summary>
        public bool Maintenance
        {
            get { return State.Maintenance; }
            set { State.Maintenance = value; }
        }

        public void Stop()
        {
            StopAsync().GetAwaiter().GetResult();
        }

        public async Task StopAsync()
        {
            if (m_Stopped) return;
            m_Stopped = true;
            await m_App.StopAsync();
            await m_App.DisposeAsync();
        }

        public void Dispose() { Stop(); }

        public ValueTask DisposeAsync() { return new ValueTask(StopAsync()); }
    }

    public static class ServerHost
    {
        /// <summary>Builds the app on 127.0.0.1:port (0 = a free port) around a state (new when null).</summary>
        public static WebApplication Build(int port, ServerState state = null, string[] args = null)
        {
            state = state ?? new ServerState();
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                Args = args ?? Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseKestrel(k => k.Listen(IPAddress.Loopback, port));
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            Endpoints.Map(app, state);
            return app;
        }

        /// <summary>Starts a server on 127.0.0.1:port (0 picks a free port; read RunningServer.Port).</summary>
        public static RunningServer Start(int port = 0, ServerState state = null)
        {
            return StartAsync(port, state).GetAwaiter().GetResult();
        }

        public static async Task<RunningServer> StartAsync(int port = 0, ServerState state = null)
        {
            state = state ?? new ServerState();
            var app = Build(port, state);
            await app.StartAsync();
            return new RunningServer(app, state, BoundPort(app));
        }

        public static int BoundPort(WebApplication app)
        {
            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
            var address = addresses.Addresses.First();
            return new Uri(address.Replace("://+", "://localhost").Replace("://*", "://localhost")).Port;
        }
    }

    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            int port = 5080;
            bool maintenance = false;
            string obb = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out var p)) port = p;
                else if (args[i].StartsWith("--port=", StringComparison.Ordinal) && int.TryParse(args[i].Substring(7), out p)) port = p;
                else if (args[i] == "--urls" && i + 1 < args.Length) port = new Uri(args[i + 1].Split(';')[0].Replace("://+", "://localhost").Replace("://*", "://localhost")).Port;
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) port = new Uri(args[i].Substring(7).Split(';')[0].Replace("://+", "://localhost").Replace("://*", "://localhost")).Port;
                else if (args[i] == "--maintenance") maintenance = true;
                else if (args[i] == "--obb" && i + 1 < args.Length) obb = System.IO.Path.GetFullPath(args[i + 1]);
            }
            var state = new ServerState { Maintenance = maintenance, ObbFolder = obb };
            var app = ServerHost.Build(port, state);
            await app.StartAsync();
            int bound = ServerHost.BoundPort(app);
            Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:" + bound + (maintenance ? " (maintenance)" : string.Empty));
            Console.WriteLine("MMAF_HOST_MAP=api.fight-server.example=127.0.0.1:" + bound + ",www.google.com=127.0.0.1:" + bound + ",obb.gamestudio.example=127.0.0.1:" + bound);
            await app.WaitForShutdownAsync();
            return 0;
        }
    }
}
