/*
 * Drives the rankings screen with real taps against the local game server. RankingsWorld creates
 * accounts by HTTP posts to the server's account endpoint, writes scores and tournament settings
 * straight into the server state, opens the screen from another screen through the scene
 * controller, and waits on engine frames until panels fill. Tests then read texts and active flags
 * by transform path and press buttons at their screen position, checking leagues, proving grounds,
 * league and friends boards, friend requests, tournaments and fights. Order matters: data is
 * loaded and the connection confirmed in the constructor, a user with a league becomes the game's
 * user before Open, and server state the screen reads must be set before it is fetched. Dispose
 * clears a fight handler that CombatInfo keeps between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GameServer;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>
    /// The game server stand-in, data loaded, an environment behind the screens, and a user with an account on the
    /// stand-in who goes to the rankings screen from another screen.
    /// </summary>
    public abstract class RankingsWorld : TestWorld
    {
        /// <summary>
        /// Set by Open once the scene controller shows the rankings screen; null before.
        /// </summary>
        protected RankingsHud m_Hud;
        /// <summary>
        /// The environment behind the screens; opening the rankings hides it and a league fight
        /// shows it again, as Open and the fight tests check.
        /// </summary>
        protected EnvironmentController m_Environment;


        protected RankingsWorld()
        {
            Kimura.Allow = true;
            // The server must be up: User posts to it and Score writes into its state.
            Assert.NotNull(Server);
            // Data loads once per process: skipped when Fighter is already set, otherwise its
            // Initialise steps are run to the end at once by draining the enumerator.
            if (Data.Instance.Fighter == null)
            {
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            m_Environment = new GameObject("Environment").AddComponent<EnvironmentController>();
            MonoSingleton<SceneController>.Instance.Initialise();
            // The connection is known by the time the screen opens, as after the boot.
            bool connected = false;
            CanvasSingleton<Server>.Instance.CheckNetwork(() => connected = true, null);
            // Allows up to 5000 frames for the check to answer.
            Assert.True(RunUntil(() => connected, 5000));
        }

        public override void Dispose()
        {
            // A fight request leaves its handler on the combat singleton until a game starts: drop it after the test.
            typeof(CombatInfo).GetField("onStartTournamentGame", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Singleton<CombatInfo>.Instance, null);
            base.Dispose();
        }

        /// <summary>An account on the stand-in; with a league the game's user, logged in with a fighter of that level.</summary>
        protected UserProfile User(string name, string league = null, string state = "", int level = 1)
        {
            // Form fields for account creation; the email is built from the name, so each name
            // gives a distinct account.
            var fields = new Dictionary<string, string>
            {
                { "username", name }, { "email", name + "@mail.example" }, { "password", "pw" },
                { "question", "q?" }, { "answer", "a" }, { "platform", "google" },
            };
            JsonObject data;
            using (var http = new HttpClient())
            {
                // Blocks on Result so the id and token are known before the test goes on; both are
                // read from the response's data object.
                data = http.PostAsync(Server.BaseAddress + "/v3/account/create", new FormUrlEncodedContent(fields)).Result
                    .Content.ReadAsStringAsync().Result.ParseJson()["data"];
            }
            var user = new UserProfile();
            // Every user gets the server's id; only a user given a league also gets a fighter, the
            // token and leaderboard state, and becomes the game's user.
            user.Initialise(data["id"].String, name);
            if (league != null)
            {
                user.AddFighter(new FighterProfile());
                user.Network.SetToken(data["token"].String);
                // The leaderboard state is built as JSON with l as the league and state appended
                // as it stands, so state must be empty or begin with a comma, as in a p entry of
                // 250. An empty league is not null, so proving users still become the game's user.
                user.Leaderboard.DeserialiseState(("{\"l\":\"" + league + "\"" + state + "}").ParseJson());
                MonoSingleton<GameState>.Instance.SetUser(user);
                // Forced after SetUser, since GameState.Fighter is the current user's fighter.
                GameState.Fighter.State.ForceLevel(level);
            }
            return user;
        }

        protected void Score(string league, string id, string name, int points)
        {
            // Writes straight into the server's board for that league, replacing any entry with
            // the same id, timed now.
            Server.State.Board(league)[id] = new ScoreEntry { UserId = id, Username = name, Points = points, Time = DateTime.UtcNow };
        }

        /// <summary>
        /// The first tournament in the server state; tests change its fields before the screen
        /// fetches tournaments.
        /// </summary>
        protected GameServer.Tournament Weekly { get { return Server.State.Tournaments[0]; } }

        protected T Panel<T>() where T : Component
        {
            // true includes inactive children, so a panel is found whether shown or hidden.
            return m_Hud.GetComponentInChildren<T>(true);
        }

        protected static string Txt(Component root, string path)
        {
            return root.transform.FindComponent<Text>(path).text;
        }

        protected static bool Shown(Component root, string path)
        {
            // activeInHierarchy, so a child under a hidden parent counts as not shown.
            return root.transform.Find(path).gameObject.activeInHierarchy;
        }

        /// <summary>Taps the button at the path at its place on the screen, through the button manager.</summary>
        protected static void Press(Component root, string path)
        {
            Tap(root.transform.FindComponent<RectButton>(path));
        }

        /// <summary>Goes to the rankings screen and waits until its first panel is filled.</summary>
        protected void Open()
        {
            // A bare screen to leave from, so the rankings screen is reached by a real screen
            // change.
            var from = new GameObject("GymHud", typeof(RectTransform)).AddComponent<RankingsFromScreen>();
            MonoSingleton<SceneController>.Instance.Initialise(from);
            from.ToRankings();
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is RankingsHud));
            m_Hud = (RankingsHud)MonoSingleton<SceneController>.Instance.Hud;
            // The screen is ready once it has hidden the environment.
            Assert.True(RunUntil(() => !m_Environment.gameObject.activeSelf));
        }

        protected void WaitForLeagues()
        {
            // Tournament tiles can exist before their items are set, so the wait needs at least
            // one filled tile.
            Assert.True(RunUntil(() => Panel<LeagueTilePanel>().Tiles.Count > 0 && Panel<TournamentTilePanel>().Tiles.Any(t => t.Item != null)));
        }

        protected List<LeaderboardTile> WaitForBoard(int count)
        {
            // Counts only tiles holding an item, and the count must match exactly: a board with
            // more or fewer entries times out.
            Assert.True(RunUntil(() => Panel<LeaderboardPanel>().gameObject.activeSelf && Panel<LeaderboardTilePanel>().Tiles.Count(t => t.Item != null) == count));
            // A few more frames before the tiles are read.
            Engine.RunFrames(3);
            return Panel<LeaderboardTilePanel>().Tiles.Where(t => t.Item != null).ToList();
        }

        /// <summary>Opens the leagues board from the user's league tile.</summary>
        protected List<LeaderboardTile> OpenLeagueBoard(int count)
        {
            Open();
            WaitForLeagues();
            // Picks the tile of the user's own league, whose Button opens that league's board.
            var tile = Panel<LeagueTilePanel>().Tiles.First(t => t.Item.Id == GameState.User.Leaderboard.LeagueId);
            Press(tile, "Button");
            return WaitForBoard(count);
        }

        /// <summary>Opens the first tournament's overview from its tile.</summary>
        protected TournamentOverviewPanel OpenTournament()
        {
            Open();
            WaitForLeagues();
            // Waits until the overview is shown and the leagues panel has gone.
            Press(Panel<TournamentTilePanel>().Tiles[0], "Button");
            var overview = Panel<TournamentOverviewPanel>();
            Assert.True(RunUntil(() => overview.gameObject.activeSelf && !Panel<LeaguesPanel>().gameObject.activeSelf));
            Engine.RunFrames(2);
            return overview;
        }

        /// <summary>A screen that the rankings screen is reached from.</summary>
        public class RankingsFromScreen : HudController
        {
            public void ToRankings()
            {
                // The screen change takes the screen's name, here the rankings screen's type name.
                ToScreen(typeof(RankingsHud).Name);
            }
        }
    }

    public class RankingsHudTests : RankingsWorld
    {
        [Fact]
        public void TheHudOpensOnTheLeaguesWithTheLeagueTilesAndTournaments()
        {
            // League c with 250 points in its state.
            User("Kim", "c", ",\"p\":\"250\"");
            Open();
            WaitForLeagues();

            Assert.True(Panel<LeaguesPanel>().gameObject.activeSelf);
            Assert.False(Panel<LeaderboardPanel>().gameObject.activeSelf || Panel<ProvingGroundsPanel>().gameObject.activeSelf || Panel<TournamentOverviewPanel>().gameObject.activeSelf);
            // League "a" is left out and the top league "e" is added; leagues above the user's are locked.
            var leagues = Panel<LeagueTilePanel>().Tiles;
            Assert.Equal(new[] { "b", "c", "d", "e" }, leagues.Select(t => t.Item.Id));
            Assert.Equal(new[] { "Bronze League", "Silver League", "Gold League", "Champions League" }, leagues.Select(t => Txt(t, "Button/Txt")));
            Assert.Equal(new[] { false, false, true, true }, leagues.Select(t => Shown(t, "Locked")));
            // The league below the user's reads Complete; the user's own shows 250 of the 1,000
            // points needed to go up.
            Assert.Equal("Complete", Txt(leagues[0], "Button/Summary/Txt"));
            Assert.Equal("250/1,000 points to go up", Txt(leagues[1], "Button/Summary/Txt"));
            // The user's league tile shows its Fx.
            Assert.True(Shown(leagues[1], "Fx"));
            Assert.Equal(new[] { "Weekly Open", "Champions Cup" }, Panel<TournamentTilePanel>().Tiles.Select(t => t.Item.Name));
            // The timer text is set on a later frame, so frames run before it is read.
            Engine.RunFrames(2);
            // Seven days remain on the first tournament as the server state sets it up.
            Assert.Equal("7 days", Txt(Panel<TournamentTilePanel>().Tiles[0], "Button/Timer/TxtTime"));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void AUserStillProvingOpensOnTheProvingGroundsWithItsStepsLit()
        {
            // An empty league with pp 3: a user still proving, with three steps done.
            User("Kim", "", ",\"pp\":3");
            Open();

            var proving = Panel<ProvingGroundsPanel>();
            Assert.True(proving.gameObject.activeSelf);
            Assert.False(Panel<LeaguesPanel>().gameObject.activeSelf);
            // Three of five dividers lit and the bar three fifths full, 0.6.
            Assert.Equal(new[] { true, true, true, false, false }, Dividers(proving));
            Assert.Equal(0.6f, proving.transform.FindComponent<Image>("ProvingBar/Bar/ImgFill").fillAmount, 3);
            Assert.Empty(m_Errors);
        }

        private static IEnumerable<bool> Dividers(Component panel)
        {
            // Each child of Dividers is one step; its On child shows whether that step is lit.
            return panel.transform.Find("ProvingBar/Dividers").Cast<Transform>().Select(d => d.Find("On").gameObject.activeSelf);
        }

        [Fact]
        public void AnimatedProvingStepsLightOnlyOnceHalfwayIn()
        {
            // Starts with one step done.
            User("Kim", "", ",\"pp\":1");
            Open();
            var proving = Panel<ProvingGroundsPanel>();
            var bar = proving.GetComponentInChildren<ProvingGroundsBar>();
            bool done = false;
            // Animates from 1 to 2 over one second.
            bar.IncreaseTo(2, 1f, () => done = true);
            // At 0.3 seconds, short of halfway, the second divider is still dark.
            Engine.Step(0.3f);
            Assert.Equal(new[] { true, false, false, false, false }, Dividers(proving));
            Assert.True(RunUntil(() => done));
            // Lit after the animation passed halfway, and still lit at the end.
            Assert.Equal(new[] { true, true, false, false, false }, Dividers(proving));
        }
    }

    public class RankingsLeaderboardTests : RankingsWorld
    {
        [Fact]
        public void TheLeagueBoardListsTheServersStandingsWithThePlayersTilePinned()
        {
            var kim = User("Kim", "c");
            // Three scores in league c and one in b; only league c's are listed.
            Score("c", "5f0000000000000000000b01", "Bo", 300);
            Score("c", "5f0000000000000000000b02", "Cy", 200);
            Score("c", kim.Id, "Kim", 250);
            Score("b", "5f0000000000000000000b03", "Di", 900);

            var tiles = OpenLeagueBoard(3);
            // Ordered by points: 300, 250, 200.
            Assert.Equal(new[] { "Bo", "Kim", "Cy" }, tiles.Select(t => Txt(t, "Button/TxtUsername")));
            Assert.Equal(new[] { "300", "250", "200" }, tiles.Select(t => Txt(t, "Button/Points/Txt")));
            // First place shows the Top badge instead of a number.
            Assert.True(Shown(tiles[0], "Button/Rank/Top") && !Shown(tiles[0], "Button/Rank/Number"));

            var board = Panel<LeaderboardPanel>();
            // A pinned copy of the player's tile, holding rank 2.
            var pinned = board.transform.FindComponent<LeaderboardTile>("Board/Player");
            Assert.True(pinned.gameObject.activeSelf);
            Assert.Equal(kim.Id, pinned.Id);
            Assert.Equal(2, pinned.Item.Rank);
            Assert.Equal("Kim", Txt(pinned, "Button/TxtUsername"));
            Assert.Equal("League standings", Txt(board, "Board/BoardTitle/TxtTitle"));
            Assert.Equal("Silver League", Txt(board, "Board/ScoreTitle/TxtTitle"));
            // A league board has no timer, cost or reward; a tournament board shows these, as the
            // entry test checks.
            Assert.False(Shown(board, "Board/BoardTitle/Timer") || Shown(board, "Cost/1") || Shown(board, "Reward"));
            Assert.Equal(string.Empty, Txt(board, "Board/TxtInfo"));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void TheFriendsBoardListsOnlyFriendsAndThePlayer()
        {
            // No league given, so this user does not become the game's user.
            var bo = User("Bo");
            var kim = User("Kim", "c");
            // The friend is only on the client's list; the friends board lists friends and the
            // player and leaves out the third score.
            kim.Friends.Add(FriendList.Friend, bo.Id);
            Score("c", bo.Id, "Bo", 300);
            Score("c", "5f0000000000000000000b02", "Cy", 200);
            Score("c", kim.Id, "Kim", 250);

            Open();
            WaitForLeagues();
            Press(Panel<LeaguesPanel>(), "BtnFriends");
            var tiles = WaitForBoard(2);
            Assert.Equal(new[] { "Bo", "Kim" }, tiles.Select(t => t.Item.Username));
            Assert.Equal(LeaderboardType.Friends, LeaderboardPanel.CurrentType);
            Assert.Equal("Friends", Txt(Panel<LeaderboardPanel>(), "Board/ScoreTitle/TxtTitle"));
            Assert.Equal(kim.Id, Panel<LeaderboardPanel>().transform.FindComponent<LeaderboardTile>("Board/Player").Id);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void ALeagueChangeShowsItsDialogAndTheScreenTakesTapsOnceItIsClosed()
        {
            // ld 1 gives a league change, shown as Promoted, and rd -1 a rank change.
            var kim = User("Kim", "c", ",\"ld\":1,\"rd\":-1");
            Score("c", kim.Id, "Kim", 250);
            OpenLeagueBoard(1);
            var dialogs = CanvasSingleton<Dialogger>.Instance;
            Assert.True(RunUntil(() => dialogs.ActiveDialog is RankingLeagueDialog));
            Assert.Equal("Promoted", Txt(dialogs.ActiveDialog, "Dialog/TxtTitle"));
            // A screen with a button, made while the dialog is open, to check that a tap reaches
            // the screen only after the dialog closes.
            var screen = new GameObject("Hud", typeof(RectTransform), typeof(Canvas));
            var button = new GameObject("Btn", typeof(RectTransform)).AddComponent<RectButton>();
            button.transform.SetParent(screen.transform, false);
            int taps = 0;
            button.OnTap.End.AddListener(e => taps++);
            // Frames let the dialog settle before the tap.
            Engine.RunFrames(8);

            // The first tap at the centre closes the dialog and must not reach the button.
            TapAt(new Vector2(640, 360));
            Assert.True(RunUntil(() => !dialogs.HasDialog));
            // Closing the dialog plays the leagues effect, which hides itself when done.
            var fx = Panel<LeaderboardPanel>().transform.Find("FxLeagues").gameObject;
            Assert.True(fx.activeSelf);
            Assert.True(RunUntil(() => !fx.activeSelf));
            // Both deltas are reset, so each change is shown only once.
            Assert.Equal((0, 0), (GameState.User.Leaderboard.LeagueDelta, GameState.User.Leaderboard.RankDelta));
            TapAt(new Vector2(640, 360));
            // Only the second tap reached the button.
            Assert.Equal(1, taps);
        }

        [Fact]
        public void ARankChangePlaysOnThePlayersTiles()
        {
            // rd -1 alone: a rank change without a league change.
            var kim = User("Kim", "c", ",\"rd\":-1");
            Score("c", "5f0000000000000000000b01", "Bo", 300);
            Score("c", kim.Id, "Kim", 250);
            var tiles = OpenLeagueBoard(2);
            var pinned = Panel<LeaderboardPanel>().transform.FindComponent<LeaderboardTile>("Board/Player");
            Assert.True(RunUntil(() => GameState.User.Leaderboard.RankDelta == 0));
            // The effect plays on the pinned tile and on the board tile of the user's rank, not on
            // first place.
            var played = new[] { pinned, tiles[1] }.Select(t => t.GetComponentInChildren<UiEffect>()).ToList();
            Assert.All(played, fx => Assert.NotNull(fx));
            Assert.Null(tiles[0].GetComponentInChildren<UiEffect>());
            // The effects remove themselves when done.
            Assert.True(RunUntil(() => played.All(fx => fx == null)));
        }

        [Fact]
        public void BoardsSwitchInPlaceAndAPlayerWithoutFriendsIsTold()
        {
            var kim = User("Kim", "c");
            Score("c", "5f0000000000000000000b01", "Bo", 300);
            Score("c", kim.Id, "Kim", 250);
            OpenLeagueBoard(2);
            var board = Panel<LeaderboardPanel>();

            // The board scrolls to the player's tile with input off; the player taps once it stops.
            Engine.RunFrames(60);
            // Switches to friends in place: with none, the board lists only the player and shows
            // the info text.
            Press(board, "BtnFriends");
            Assert.Equal("Kim", WaitForBoard(1).Single().Item.Username);
            Assert.Equal("Add friends from the league board to see them here.", Txt(board, "Board/TxtInfo"));
            Assert.Equal(LeaderboardType.Friends, board.Type);

            // Back to the league board, whose info text is empty again.
            Press(board, "BtnLeagues");
            Assert.Equal(2, WaitForBoard(2).Count);
            Assert.Equal(string.Empty, Txt(board, "Board/TxtInfo"));

            // The score title of the leagues board goes back to the leagues, once the board has scrolled to the player.
            Engine.RunFrames(60);
            Press(board, "Board/ScoreTitle");
            Assert.True(RunUntil(() => Panel<LeaguesPanel>().gameObject.activeSelf && !board.gameObject.activeSelf));
        }
    }

    public class RankingsFriendTests : RankingsWorld
    {
        private LeaderboardTile Tile(string name)
        {
            // The board scrolls to the player's tile (up to 2 s), taking no taps until then.
            Engine.RunFrames(60);
            // Finds the tile by username among the filled tiles.
            return Panel<LeaderboardTilePanel>().Tiles.First(t => t.Item != null && t.Item.Username == name);
        }

        [Fact]
        public void AFriendRequestIsSentFromALeaderboardTile()
        {
            var bo = User("Bo");
            var kim = User("Kim", "c");
            Score("c", bo.Id, "Bo", 300);
            Score("c", kim.Id, "Kim", 250);
            OpenLeagueBoard(2);

            // Tapping another player's tile asks to confirm a friend request.
            Press(Tile("Bo"), "Button");
            var dialogs = CanvasSingleton<Dialogger>.Instance;
            Assert.True(RunUntil(() => dialogs.ActiveDialog is DialogConfirm));
            var confirm = dialogs.ActiveDialog;
            Assert.Equal("Send Bo a friend request?", Txt(confirm, "Dialog/Content/TxtBody"));
            Assert.Equal(("OK", "Cancel"), (Txt(confirm, "Dialog/BtnPrimary/Txt"), Txt(confirm, "Dialog/BtnSecondary/Txt")));
            Press(confirm, "Dialog/BtnPrimary");

            // The pending mark is set at once, before the server answers; then the server records
            // the request as outgoing for the sender and incoming for the receiver, and a sent
            // dialog replaces the confirm.
            Assert.True(kim.Friends.Contains(FriendList.Pending, bo.Id));
            Assert.True(RunUntil(() => Server.State.Accounts[kim.Id].Outgoing.Contains(bo.Id)));
            Assert.True(RunUntil(() => dialogs.ActiveDialog != null && !(dialogs.ActiveDialog is DialogConfirm)));
            Assert.Equal("Your friend request was sent to Bo.", Txt(dialogs.ActiveDialog, "Dialog/Content/TxtBody"));
            Assert.Contains(kim.Id, Server.State.Accounts[bo.Id].Incoming);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void TheOwnTileIsIgnoredAKnownUserIsToldAndARefusedRequestIsUndone()
        {
            var bo = User("Bo");
            var cy = User("Cy");
            var kim = User("Kim", "c");
            kim.Friends.Add(FriendList.Friend, bo.Id);
            foreach (var u in new[] { bo, cy, kim })
            {
                Score("c", u.Id, u.Name, 100);
            }
            OpenLeagueBoard(3);
            var dialogs = CanvasSingleton<Dialogger>.Instance;

            // The player's own tile opens nothing.
            Press(Tile("Kim"), "Button");
            Engine.RunFrames(5);
            Assert.False(dialogs.HasDialog);

            // Already a friend on the client's list, so a message is shown instead of a confirm.
            Press(Tile("Bo"), "Button");
            Assert.True(RunUntil(() => dialogs.ActiveDialog != null));
            Assert.Equal("Bo is already your friend or has a request from you.", Txt(dialogs.ActiveDialog, "Dialog/Content/TxtBody"));
            Press(dialogs.ActiveDialog, "Dialog/BtnPrimary");
            Assert.True(RunUntil(() => !dialogs.HasDialog));

            // The server already holds them as friends: it refuses, and the pending mark goes again.
            Server.State.Accounts[kim.Id].Friends.Add(cy.Id);
            Press(Tile("Cy"), "Button");
            Assert.True(RunUntil(() => dialogs.ActiveDialog is DialogConfirm));
            Press(dialogs.ActiveDialog, "Dialog/BtnPrimary");
            // Marked pending right away, then unmarked once the server refuses.
            Assert.True(kim.Friends.Contains(FriendList.Pending, cy.Id));
            Assert.True(RunUntil(() => !kim.Friends.Contains(FriendList.Pending, cy.Id)));
        }
    }

    public class RankingsTournamentTests : RankingsWorld
    {
        [Fact]
        public void TheOverviewShowsTheCountdownRewardsCostAndWhatStopsTheUserEntering()
        {
            // Set before the screen fetches tournaments, so the overview sees 10 as the minimum
            // level.
            Weekly.MinLevel = 10;
            User("Kim", "c");
            // 500 soft currency, above the 100 entry cost, so at first only the level blocks
            // entry.
            GameState.User.Soft.Add(500);
            var overview = OpenTournament();

            Assert.Equal("Weekly Open", Txt(overview, "TxtTitle"));
            // Days left are worked out the same way as the screen; hours and minutes are optional
            // in the text.
            Assert.Matches("^Ends in " + (Weekly.End - DateTime.UtcNow).Days + " days( [0-9]+ hours)?( [0-9]+ minutes)?", Txt(overview, "TxtSummary"));
            Assert.Equal(new[] { "50", "2000", "500" }, new[] { "1", "2", "3" }.Select(i => Txt(overview, "Rewards/" + i + "/Value/Txt")));
            Assert.Equal("1st prize", Txt(overview, "Rewards/1/TxtTitle"));
            Assert.Equal("100", Txt(overview, "Cost/1/Item/Txt"));
            // Of the enter buttons only 1 is shown here.
            Assert.True(Shown(overview, "Enter_Buttons/1") && !Shown(overview, "Enter_Buttons/0"));
            Assert.True(Shown(overview, "TxtWarning"));
            Assert.Equal("Your fighter needs level 10 to enter", Txt(overview, "TxtWarning"));
            Assert.False(overview.transform.FindComponent<RectButton>("Enter_Buttons/1").Interactable);

            // Once levelled up, only the currency is missing.
            GameState.Fighter.State.ForceLevel(10);
            // 500 minus 450 leaves 50, short of the 100 cost, so the warning turns to currency;
            // adding 100 gives 150 and clears it.
            GameState.User.Soft.Spend(450);
            Engine.RunFrames(2);
            Assert.Equal("You need more to pay the entry", Txt(overview, "TxtWarning"));
            GameState.User.Soft.Add(100);
            Engine.RunFrames(2);
            Assert.False(Shown(overview, "TxtWarning"));
            Assert.True(overview.transform.FindComponent<RectButton>("Enter_Buttons/1").Interactable);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void UnderADayTheTimerCountsDownInHoursMinutesAndSeconds()
        {
            // Started 10 minutes ago and lasting 130, so 120 minutes remain; under a day the tile
            // shows hours, minutes and seconds, 01:59 and some seconds once time has passed.
            Weekly.Start = DateTime.UtcNow.AddMinutes(-10);
            Weekly.DurationMinutes = 130;
            User("Kim", "c");
            Open();
            WaitForLeagues();
            Engine.RunFrames(2);
            Assert.Matches("^01:59:[0-9]{2}$", Txt(Panel<TournamentTilePanel>().Tiles[0], "Button/Timer/TxtTime"));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void EnteringPaysJoinsAndShowsTheTournamentsBoard()
        {
            var kim = User("Kim", "c");
            // 150 soft; entry costs 100, leaving 50.
            kim.Soft.Add(150);
            var overview = OpenTournament();
            Press(overview, "Enter_Buttons/1");

            Assert.Equal(50, kim.Soft.Current);
            var tiles = WaitForBoard(1);
            Assert.Equal(kim.Id, tiles[0].Id);
            Assert.True(Weekly.Entrants.ContainsKey(kim.Id));
            Assert.True(kim.Tournaments.HasEntered(Weekly.Id));
            var board = Panel<LeaderboardPanel>();
            Assert.Equal(LeaderboardType.Tournament, board.Type);
            // A tournament board shows its timer and a fight cost of 1.
            Assert.True(Shown(board, "Board/BoardTitle/Timer") && Shown(board, "Cost/1"));
            Assert.Equal("1", Txt(board, "Cost/1/Item/Txt"));
            // The player's percentile (100) earns the third prize.
            Assert.True(Shown(board, "Reward"));
            Assert.Equal("500", Txt(board, "Reward/Value/Txt"));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void ARefusedEntryStaysOnTheOverview()
        {
            var kim = User("Kim", "c");
            kim.Soft.Add(150);
            var overview = OpenTournament();
            // Moving the start a day ahead after the overview has loaded makes the server refuse
            // the entry.
            Weekly.Start = DateTime.UtcNow.AddDays(1);
            Press(overview, "Enter_Buttons/1");
            // Waits until Nuggets is empty, then runs frames for the answer to be handled.
            Assert.True(RunUntil(() => CanvasSingleton<Server>.Instance.Nuggets.Count == 0));
            Engine.RunFrames(10);
            Assert.True(overview.gameObject.activeSelf);
            Assert.False(Panel<LeaderboardPanel>().gameObject.activeSelf);
            // The refused entry is kept neither on the client nor on the server.
            Assert.False(kim.Tournaments.HasEntered(Weekly.Id));
            Assert.Empty(Weekly.Entrants);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void AnEnteredTournamentsTileOpensItsBoard()
        {
            var kim = User("Kim", "c");
            List<LanbeTia.Unity.Mmaf.Tournament> list = null;
            // Fetches the list as the screen would, so the first tournament can be marked entered
            // before opening.
            MonoSingleton<Kimura>.Instance.GetTournaments(t => list = t, null);
            Assert.True(RunUntil(() => list != null));
            kim.Tournaments.AddTournament(list[0], "j");
            Open();
            WaitForLeagues();
            Press(Panel<TournamentTilePanel>().Tiles[0], "Button");
            // An entered tournament's tile goes straight to its board, here with no entries.
            WaitForBoard(0);
            Assert.Equal(LeaderboardType.Tournament, Panel<LeaderboardPanel>().Type);
            Assert.False(Panel<TournamentOverviewPanel>().gameObject.activeSelf);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void APlaceWhosePrizeHoldsNoCurrencyShowsNoRewardOnTheOverviewOrTheBoard()
        {
            // Place 3's prize becomes an item of 5 MaxHealth with no currency; the overview then
            // hides Rewards/3 and the board shows no reward for the player's place.
            Weekly.Rewards["3"]["list"] = new System.Text.Json.Nodes.JsonArray(ServerState.Prize("MaxHealth", 5));
            var kim = User("Kim", "c");
            kim.Soft.Add(150);
            var overview = OpenTournament();
            Assert.True(Shown(overview, "Rewards/2") && !Shown(overview, "Rewards/3"));
            Assert.Equal("Weekly Open", Txt(overview, "TxtTitle"));

            Press(overview, "Enter_Buttons/1");
            Assert.Equal(kim.Id, WaitForBoard(1)[0].Id);
            Engine.RunFrames(5);
            Assert.False(Shown(Panel<LeaderboardPanel>(), "Reward"));
            Assert.Empty(m_Errors);
        }
    }

    public class RankingsFightTests : RankingsWorld
    {
        [Fact]
        public void FightFromTheLeagueBoardGoesToTheLeaguesLobby()
        {
            var kim = User("Kim", "c");
            Score("c", kim.Id, "Kim", 250);
            OpenLeagueBoard(1);
            // Fighting from a league board goes to the versus lobby of that league and shows the
            // environment again.
            Press(Panel<LeaderboardPanel>(), "BtnFight");

            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is LobbyVersusHud));
            Assert.Equal("c", LobbyVersusHud.Lobby);
            Assert.True(m_Environment.gameObject.activeSelf);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void ATournamentFightIsPaidForAndGoesToTheTournamentsLobby()
        {
            var kim = User("Kim", "c");
            kim.Soft.Add(100);
            // Spends all energy so the fight button starts off.
            GameState.Fighter.Energy.Spend(GameState.Fighter.Energy.Current);
            var overview = OpenTournament();
            Press(overview, "Enter_Buttons/1");
            WaitForBoard(1);
            // Reset so any change made by pressing Fight can be seen.
            Singleton<CombatInfo>.Instance.ArenaType = ArenaType.None;

            // Without the energy a fight costs, the button is off and does nothing.
            var board = Panel<LeaderboardPanel>();
            Assert.False(board.transform.FindComponent<RectButton>("BtnFight").Interactable);
            Press(board, "BtnFight");
            Engine.RunFrames(10);
            // Still None: the press changed nothing.
            Assert.Equal(ArenaType.None, Singleton<CombatInfo>.Instance.ArenaType);

            // With the energy, the board shown again takes the fight.
            GameState.Fighter.Energy.Add(1);
            // Reopened so the board reads the new energy.
            Open();
            WaitForLeagues();
            Press(Panel<TournamentTilePanel>().Tiles[0], "Button");
            WaitForBoard(1);
            board = Panel<LeaderboardPanel>();
            Press(board, "BtnFight");
            // The press takes the one energy at once and sets the arena; the lobby is then the
            // tournament's id.
            Assert.Equal(0, GameState.Fighter.Energy.Current);
            Assert.Equal(ArenaType.ImmafLarge, Singleton<CombatInfo>.Instance.ArenaType);
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is LobbyVersusHud));
            Assert.Equal(Weekly.Id, LobbyVersusHud.Lobby);
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void AUserWhoseSessionTheServerDoesNotKnowIsLoggedOutAndSentToLogIn()
        {
            // A proving user whose account is then removed from the server, so the server does not
            // know its session.
            var kim = User("Kim", "", ",\"pp\":2");
            Server.State.Accounts.Remove(kim.Id);
            Open();
            Press(Panel<ProvingGroundsPanel>(), "BtnFight");
            Assert.True(RunUntil(() => CanvasSingleton<Dialogger>.Instance.ActiveDialog is LoginDialog));
            // The user is logged out and the login dialog opens over the rankings screen, which
            // stays current.
            Assert.False(kim.Network.LoggedIn);
            Assert.IsType<RankingsHud>(MonoSingleton<SceneController>.Instance.Hud);
        }

        [Fact]
        public void ATournamentFightRequestedTwiceMakesOnlyTheNextRankedGameATournamentOne()
        {
            User("Kim", "c").Soft.Add(100);
            // Two energy, so both presses pass the energy check.
            GameState.Fighter.Energy.Add(2);
            Press(OpenTournament(), "Enter_Buttons/1");
            WaitForBoard(1);
            // Pressed twice, yet only the next ranked game is a tournament game; the one after is
            // ranked.
            Press(Panel<LeaderboardPanel>(), "BtnFight");
            Press(Panel<LeaderboardPanel>(), "BtnFight");
            var combat = Singleton<CombatInfo>.Instance;
            combat.StartRankedGame();
            Assert.Equal(GameLocation.Tournament, combat.Match.Location);
            combat.StartRankedGame();
            Assert.Equal(GameLocation.Ranked, combat.Match.Location);
        }
    }
}
