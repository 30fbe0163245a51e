/*
 * Drives the hub of a player restored from the example ReturningPlayer save through taps and
 * frames, checking quest claims, the sale pack and the cash store. ReturningHub copies the save
 * into the persistent data path, resets and boots, taps play and closes the first dialog, and
 * every test starts from there. Shown waits for a dialog type to be on top and lets it settle.
 * TextAt reads labels by path, and BuyRefused taps a buy button and dismisses the failure note
 * shown for an unpaid purchase. Each test ends by checking that no errors were logged.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using LanbeTia.Unity.Mmaf;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mmaf.Tests
{
    /// <summary>The README's returning player (example/ReturningPlayer) on the hub: its quests, the sale pack and the store, by taps.</summary>
    public class ShopTests : StartWorld
    {
        /// <summary>
        /// Shortcut to the canvas singleton that tracks which dialog is on top.
        /// </summary>
        private static Dialogger Dialogs { get { return CanvasSingleton<Dialogger>.Instance; } }

        /// <summary>Boots with the returning player's save, taps the title and closes the coach's tip.</summary>
        private GymHud ReturningHub()
        {
            // Overwrites any existing PlayerPrefs.json in the persistent data path. The copy comes
            // before the reset and boot, which then start with this save in place.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../../example/ReturningPlayer/PlayerPrefs.json"), Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), true);
            Engine.Reset();
            Boot();
            Engine.RunFrames(30);
            Tap(MonoSingleton<SceneController>.Instance.Hud.transform.Find("BtnPlay"));
            Assert.True(RunUntil(() => MonoSingleton<SceneController>.Instance.Hud is GymHud));
            Engine.RunFrames(30);
            // The returning player's hub opens with a coach's tip on top, which must be closed
            // before the hub takes taps.
            Tap(Dialogs.ActiveDialog.transform.Find("Dialog/BtnClose"));
            Assert.True(RunUntil(() => !Dialogs.HasDialog));
            return (GymHud)MonoSingleton<SceneController>.Instance.Hud;
        }

        /// <summary>The dialog on top once it has come in.</summary>
        private static T Shown<T>() where T : Dialog
        {
            Assert.True(RunUntil(() => Dialogs.ActiveDialog is T));
            // The thirty frames let the dialog finish coming in before the caller taps inside it.
            Engine.RunFrames(30);
            return (T)Dialogs.ActiveDialog;
        }

        /// <summary>
        /// Reads the Text component found at a slash-separated path under the root's transform.
        /// </summary>
        private static string TextAt(Component root, string path)
        {
            return root.transform.FindComponent<Text>(path).text;
        }

        /// <summary>Taps the button and checks that the player is told the purchase did not go through, then closes the note.</summary>
        private static void BuyRefused(Transform button)
        {
            Tap(button);
            var note = Shown<Dialog>();
            Assert.Equal(("Purchase failed", "The purchase did not go through. Nothing was bought.", "OK"),
                (TextAt(note, "Dialog/TxtTitle"), TextAt(note, "Dialog/Content/TxtBody"), TextAt(note, "Dialog/BtnPrimary/Txt")));
            Tap(note.transform.Find("Dialog/BtnPrimary"));
            // Unity's overloaded equality makes the note compare equal to null once its object is
            // destroyed, so this waits for the close to finish.
            Assert.True(RunUntil(() => note == null));
        }

        [Fact]
        public void ACompleteQuestIsClaimedForItsRewardAndAnIncompleteOneHasNoClaim()
        {
            var hub = ReturningHub();
            // The badge counts the quests ready to claim, and the save holds one complete quest.
            Assert.Equal("1", TextAt(hub, "BtnQuests/Badge/Txt"));
            Tap(hub.transform.Find("BtnQuests"));
            var dialog = Shown<QuestDialog>();
            var tiles = dialog.GetComponentsInChildren<QuestTile>();
            // The complete quest reads 1/1 with a reward of 100, the open one 0/3 with 5; only the
            // complete tile's claim button is active.
            Assert.Equal(new[] { "1/1 100", "0/3 5" }, tiles.Select(t => TextAt(t, "Button/TxtProgress") + " " + TextAt(t, "Button/TxtReward")));
            Assert.Equal(new[] { true, false }, tiles.Select(t => t.transform.Find("BtnClaim").gameObject.activeSelf));

            Tap(tiles[0].transform.Find("BtnClaim"));
            var reward = Shown<RewardDialog>();
            // The soft currency is already 100 when the reward dialog shows. It is still 100 after
            // the Double button is tapped, as the later checks expect.
            Assert.Equal(100, GameState.User.Soft.Current);
            Tap(reward.transform.Find("Buttons/Double/BtnPrimary"));
            Assert.Same(dialog, Shown<QuestDialog>());
            // The claimed quest leaves the list and only q-wins remains.
            Assert.Equal(new[] { "q-wins" }, dialog.GetComponentsInChildren<QuestTile>().Select(t => t.Id));
            Assert.Equal(100.ToString("N0"), TextAt(hub, "TopBar/CurrencyBar/Button/Soft/Txt"));
            Tap(dialog.transform.Find("Dialog/BtnClose"));
            Assert.True(RunUntil(() => !Dialogs.HasDialog));
            Assert.False(hub.transform.Find("BtnQuests/Badge").gameObject.activeSelf);
            // Reads the user-cache pref back through GameState.Load to check that the claim was
            // saved, not just shown.
            var saved = GameState.Load(PlayerPrefs.GetString("user-cache").ParseJson());
            Assert.Equal((100, "q-wins"), (saved.Soft.Current, saved.Quests.Open.Single().Id));
            AssertNoErrors();
        }

        [Fact]
        public void TheSalePackShowsItsRewardAnUnpaidBuyGrantsNothingAndAPaidOneGrantsItOnce()
        {
            var hub = ReturningHub();
            Tap(hub.transform.Find("SalePack/Button"));
            var dialog = Shown<SalePackDialog>();
            Assert.Equal("500", TextAt(dialog, "Dialog/Content/TxtAmount"));
            // No test purchase is set yet, so the store refuses and neither currency nor the
            // bought flag changes.
            BuyRefused(dialog.transform.Find("Dialog/BtnBuy"));
            Assert.Equal(0, GameState.User.Soft.Current);
            Assert.False(GameState.User.FirstTime.HasBoughtSalePack("sp1"));

            // The test's own call pays the next purchase.
            GoogleIAB.SetTestPurchase("com.example.mmaf.starter");
            Tap(dialog.transform.Find("Dialog/BtnBuy"));
            // A paid purchase brings up a reward dialog with a single button.
            Tap(Shown<RewardDialog>().transform.Find("Buttons/Single/BtnPrimary"));
            Assert.True(RunUntil(() => !Dialogs.HasDialog));
            Assert.Equal(500, GameState.User.Soft.Current);
            Assert.True(GameState.User.FirstTime.HasBoughtSalePack("sp1"));
            // Once sp1 is bought the hub's sale pack tile is hidden.
            Assert.False(hub.transform.Find("SalePack").gameObject.activeSelf);
            Assert.Contains("Design(offerDialog:complete:cur19)", GameAnalytics.Sent);
            AssertNoErrors();
        }

        [Fact]
        public void TheCashBarListsTheCashProductsAndAnUnpaidBuyGrantsNothing()
        {
            var hub = ReturningHub();
            Tap(hub.transform.Find("TopBar/CurrencyBar/Button"));
            var dialog = Shown<CurrencyDialog>();
            var tiles = dialog.GetComponentsInChildren<CurrencyTile>();
            Assert.Equal(new[] { "cur1", "cur2" }, tiles.Select(t => t.Id));
            // Numbers use the current culture, so under an English culture this expects "550 4.99
            // USD" for the second tile.
            Assert.Equal(550.ToString("N0") + " " + 4.99.ToString("0.00") + " USD", TextAt(tiles[1], "Button/TxtAmount") + " " + TextAt(tiles[1], "Button/TxtPrice"));
            // A third product of the list takes the first of the tile's two icons again.
            tiles[0].Initialise(tiles[1].Data, 2);
            // Reinitialising tile 0 with tile 1's data at index 2 gives it the same amount text.
            Assert.Equal(TextAt(tiles[1], "Button/TxtAmount"), TextAt(tiles[0], "Button/TxtAmount"));

            BuyRefused(tiles[1].transform.Find("Button"));
            // A refused buy leaves the cash dialog on top.
            Assert.Same(dialog, Dialogs.ActiveDialog);
            Assert.Equal(0, GameState.User.Hard.Current);
            Tap(dialog.transform.Find("Dialog/BtnClose"));
            Assert.True(RunUntil(() => !Dialogs.HasDialog));
            // The last store request names the second tile's product, so the refused tap still
            // reached the store.
            Assert.Equal("purchaseProduct(com.example.mmaf.cash2)", GoogleIAB.Sent.Last());
            Assert.Contains("Design(iap:skipped)", GameAnalytics.Sent);
            AssertNoErrors();
        }
    }
}
