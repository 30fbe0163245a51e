/*
 * These tests drive the hub's messages dialog through taps. Hub boots from the title screen into
 * the gym hud and closes any dialogs. Each test then posts messages through Client, acting as the
 * rival or as support, waits until GameState.User holds them, and works through the tiles and
 * detail buttons. The checks cover toasts, the badge, tile order, what claiming and accepting do,
 * the user cache in PlayerPrefs and the server's copy of the user. m_Me, m_Rival, Client and
 * Server come from LoginOnlineWorld, and Hub runs before any message is sent.
 */
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>The hub's messages dialog, reached by taps, with what the rival's device and support send.</summary>
    public class MessageDialogTests : LoginOnlineWorld
    {
        private static Dialogger Dialogger { get { return CanvasSingleton<Dialogger>.Instance; } }

        /// <summary>
        /// Tiles whose Item is null are skipped. Single fails the test unless exactly one remaining
        /// tile has the given area type.
        /// </summary>
        private static MessageTile TileOf(MessageDialog dialog, MessageAreaType type)
        {
            return dialog.GetComponentsInChildren<MessageTile>().Single(t => t.Item != null && t.Item.Type == type);
        }

        /// <summary>The returning player taps Play on the title, in the environment the boot loads, and is on the hub with no dialog up.</summary>
        private static Transform Hub()
        {
            // Both flags are set before the scene starts, so Play leads straight to the hub with
            // the tutorial already complete.
            GameState.User.Tutorial.SetPersistence(GameState.User, TutorialStage.Complete);
            GameState.User.FirstTime.Finish(FirstTime.MemphisShown);
            Object.Instantiate(Resources.Load<GameObject>("BreakoutEnvironment"));
            MonoSingleton<SceneController>.Instance.Initialise();
            // The half-second wait lets the title screen come up before BtnPlay is looked up and
            // tapped.
            Wait(0.5f);
            Tap(Screen().transform.Find("BtnPlay"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is GymHud));
            Wait(1f);
            // Back is pressed until Dialogger.HasDialog turns false, so it closes any number of
            // dialogs that are open on arrival.
            while (Dialogger.HasDialog)
                Back();
            return MonoSingleton<SceneController>.Instance.Hud.transform;
        }

        /// <summary>Support sends the player a reward of the prizes, to claim.</summary>
        private void SupportSends(string prizes)
        {
            // The receipt is the Base64 of a small UTF-8 JSON object holding the running
            // Application.version and a v of 0.
            string receipt = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"a\":\"" + Application.version + "\",\"v\":0}"));
            // The prizes string goes into the list array as raw text. A caller passes one JSON
            // object or several comma-separated ones, and malformed text reaches ParseJson
            // unchanged.
            Send(done => Client.PostMessage(m_Me.Id, ("{\"type\":\"Reward\",\"list\":[" + prizes + "],\"receipt\":\"" + receipt + "\"}").ParseJson(), done, null));
        }

        [Fact]
        public void TheHubsMessagesShowTheInboxAClaimPaysOnceAndAnAcceptedRequestMakesAFriend()
        {
            var hub = Hub();

            // An empty inbox says so.
            Tap(hub.Find("BtnMessages"));
            // Assert.IsType both checks the dialog's type and returns it as MessageDialog for the
            // calls that follow.
            var dialog = Assert.IsType<MessageDialog>(Dialogger.ActiveDialog);
            Assert.Equal("You have no messages.", Text(dialog, "Dialog/Content/TxtEmpty"));
            Press(dialog, "Dialog/BtnClose");
            Assert.True(RunUntil(() => !Dialogger.HasDialog));

            // The rival's device asks for friendship; support sends a reward to claim.
            Send(done => Client.PostFriendRequest(m_Rival.Id, new FriendMessage(m_Rival.Id, "Rival", m_Me.Id, FriendRequestState.Request).Serialise(), done, null));
            SupportSends("{\"type\":\"Soft\",\"amount\":250}");
            var toaster = CanvasSingleton<Toaster>.Instance.transform;
            // Each toast is found by its exact text among every Text under the toaster.
            Assert.True(RunUntil(() => toaster.GetComponentsInChildren<Text>().Any(t => t.text == "Rival sent you a friend request."), 1500));
            Assert.True(RunUntil(() => toaster.GetComponentsInChildren<Text>().Any(t => t.text == "You have a new reward!"), 1500));
            Assert.True(RunUntil(() => GameState.User.Messages.Messages.Count == 2, 1500));
            Assert.Equal("2", Text(hub, "BtnMessages/Badge/Txt"));

            Tap(hub.Find("BtnMessages"));
            dialog = Assert.IsType<MessageDialog>(Dialogger.ActiveDialog);
            Wait(0.5f);
            Assert.False(Shown(dialog, "Dialog/Content/TxtEmpty"));
            // The tiles are expected with the reward first, even though the friend request was
            // sent first.
            Assert.Equal(new[] { MessageAreaType.Reward, MessageAreaType.Friend }, dialog.GetComponentsInChildren<MessageTile>().Select(t => t.Item.Type));
            Assert.Equal("Rival wants to be your friend.", Text(TileOf(dialog, MessageAreaType.Friend), "Button/TxtShort"));

            Tap(TileOf(dialog, MessageAreaType.Reward).transform.Find("Button"));
            Assert.Equal("A gift from the team.\n\nYou receive: 250 coins", Text(dialog, "Dialog/Content/Detail/TxtLong"));
            Press(dialog, "Dialog/Content/Detail/BtnClaim");
            // A 250-coin claim must leave the balance at exactly 250, so the soft balance starts
            // the test at zero.
            Assert.Equal(250, GameState.User.Soft.Current);
            // The claim button is hidden once the reward is paid, which leaves no second press to
            // pay it again.
            Assert.False(Shown(dialog, "Dialog/Content/Detail/BtnClaim"));

            Tap(TileOf(dialog, MessageAreaType.Friend).transform.Find("Button"));
            Assert.False(Shown(dialog, "Dialog/Content/Detail/BtnClaim"));
            Press(dialog, "Dialog/Content/Detail/BtnAccept");
            // Becoming friends happens asynchronously, so the test polls for it instead of
            // asserting straight away.
            Assert.True(RunUntil(() => GameState.User.Friends.Contains(FriendList.Friend, m_Rival.Id)));
            Assert.False(Shown(dialog, "Dialog/Content/Detail/BtnAccept"));
            // Single requires that accepting put exactly one message in the rival's inbox, and
            // that message must decode as an Accept from this player.
            var answer = RivalInbox().Single().To<FriendMessage>();
            Assert.Equal((m_Me.Id, FriendRequestState.Accept), (answer.UserId, answer.MessageState));

            // Read and claimed: the badge falls once the dialog closes, and all of it is there after a restart.
            Back();
            Assert.False(Shown(hub, "BtnMessages/Badge"));
            // The user is rebuilt from the cached JSON, so the checks below read the saved state
            // and not the live state.
            var saved = GameState.Load(PlayerPrefs.GetString("user-cache").ParseJson());
            // The statuses are sorted by enum value, which makes the check independent of stored
            // message order.
            Assert.Equal(new[] { MessageStatus.Read, MessageStatus.Claimed }, saved.Messages.Messages.Select(m => m.Status).OrderBy(s => s));
            Assert.Equal(250, saved.Soft.Current);
            Assert.True(saved.Friends.Contains(FriendList.Friend, m_Rival.Id));
            // The server's user is read under Server.State.Sync, the same lock the server state
            // uses.
            Assert.True(RunUntil(() => { lock (Server.State.Sync) return (int)m_Me.User["soft"]["c"] == 250; }));
            AssertNoErrors();
        }

        [Fact]
        public void AClaimedDisciplineRankSendsThePlayerToChooseADisciplineInTheGym()
        {
            var hub = Hub();
            // Five Info messages plus the reward make the six counted on 105, more than the list
            // shows at once.
            for (int i = 0; i < 5; i++)
                Send(done => Client.PostMessage(m_Me.Id, "{\"type\":\"Info\",\"msg\":\"update\"}".ParseJson(), done, null));
            SupportSends("{\"type\":\"DisciplineRank\",\"value\":\"Boxing\"}");
            Assert.True(RunUntil(() => GameState.User.Messages.Messages.Count == 6, 1500));
            Tap(hub.Find("BtnMessages"));
            var dialog = Assert.IsType<MessageDialog>(Dialogger.ActiveDialog);
            Wait(0.5f);
            Tap(TileOf(dialog, MessageAreaType.Reward).transform.Find("Button"));
            Press(dialog, "Dialog/Content/Detail/BtnClaim");
            Assert.Equal(new[] { Discipline.Boxing }, GameState.Fighter.Training.GetUnlockedDisciplines());

            // Six messages overflow the list: a drag up brings the oldest into reach.
            Vector2 list = Engine.ScreenPointOf((RectTransform)dialog.transform.Find("Dialog/Content/Messages/Scroll"));
            // With the button held, the pointer moves from 150 below the list's centre to 150
            // above it, 15 units per frame over 21 frames.
            for (int step = 0; step <= 20; step++)
            {
                Engine.SetMouse(list + new Vector2(0, step * 15 - 150), true);
                Engine.Step();
            }
            // The button is released at the top, and the wait lets the scroll settle before the
            // oldest tile is tapped.
            Engine.SetMouse(list + new Vector2(0, 150), false);
            Wait(1f);
            string oldest = GameState.User.Messages.Messages[0].Id;
            Tap(dialog.GetComponentsInChildren<MessageTile>().Single(t => t.Item != null && t.Item.Id == oldest).transform.Find("Button"));
            Assert.Equal(MessageStatus.Read, GameState.User.Messages.Messages[0].Status);

            // The fighter's inbox now tells of a discipline to choose; its Go button leads to the gym's choice, and back.
            Back();
            Assert.Equal("5", Text(hub, "BtnMessages/Badge/Txt"));
            Tap(hub.Find("BtnMessages"));
            dialog = Assert.IsType<MessageDialog>(Dialogger.ActiveDialog);
            Wait(0.5f);
            Tap(TileOf(dialog, MessageAreaType.Discipline).transform.Find("Button"));
            Assert.Equal("Your fighter can now train a new discipline.", Text(dialog, "Dialog/Content/Detail/TxtLong"));
            Press(dialog, "Dialog/Content/Detail/BtnGo");
            var scenes = MonoSingleton<SceneController>.Instance;
            // Go must both switch to DisciplineSelectHud and close the dialog. Checking only the
            // hud would let a leftover dialog pass.
            Assert.True(RunUntil(() => scenes.Hud is DisciplineSelectHud && !Dialogger.HasDialog));
            Assert.IsType<GymController>(scenes.Environment);
            Wait(1f);
            Tap(scenes.Hud.transform.Find("TopBar/Bar/Left/BtnBack"));
            Assert.True(RunUntil(() => scenes.Hud is GymHud));
            AssertNoErrors();
        }
    }
}
