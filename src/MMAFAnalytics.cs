using System.Globalization;
using com.adjust.sdk;
using com.adjust.sdk.purchase;
using GameAnalyticsSDK;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    using System;

    public class MMAFAnalytics : Singleton<MMAFAnalytics>
    {
        #region Adjust
        private const string AdjustTrainingStarted = "ADJUST_TRAINING_STARTED_TOKEN";
        private const string AdjustRegistered = "ADJUST_REGISTERED_TOKEN";
        private const string AdjustHardSpent = "ADJUST_HARD_SPENT_TOKEN";
        private const string AdjustSoftSpent = "ADJUST_SOFT_SPENT_TOKEN";
        private const string AdjustRealSpent = "ADJUST_REAL_SPENT_TOKEN";
        private const string AdjustTutorial = "ADJUST_TUTORIAL_TOKEN";
        private const string AdjustFightStart = "ADJUST_FIGHT_START_TOKEN";
        private const string AdjustFightSocial = "ADJUST_FIGHT_SOCIAL_TOKEN";
        private const string AdjustStoreVisit = "ADJUST_STORE_VISIT_TOKEN";
        private const string AdjustShare = "ADJUST_SHARE_TOKEN";
        private const string AdjustRate = "ADJUST_RATE_TOKEN";
        private const string AdjustOfferComplete = "ADJUST_OFFER_COMPLETE_TOKEN";
        private const string AdjustStarter = "ADJUST_STARTER_TOKEN";
        private const string AdjustLuchador = "ADJUST_LUCHADOR_TOKEN";
        private const string AdjustPro = "ADJUST_PRO_TOKEN";
        private const string AdjustDailyMinigame = "ADJUST_DAILY_MINIGAME_TOKEN";
        private const string AdjustDeckCreated = "ADJUST_DECK_CREATED_TOKEN";
        private const string AdjustDeckAvailable = "ADJUST_DECK_AVAILABLE_TOKEN";
        /// <summary>
        /// An empty delegate starts the field, so the combined handler always has a target.
        /// </summary>
        private Action onAdjustPurchaseValidated = delegate { };
        #endregion

        /// <summary>
        /// This flag is read-only and always true, so every OneSignal guard below passes. OsDebug,
        /// OsVersion and OsTournament send without checking it.
        /// </summary>
        private static readonly bool AllowOneSignal = true;

        /// <summary>
        /// True if analytics is logging data.
        /// </summary>
        public static bool AllowLogs { get; private set; }

        /// <summary>
        /// Turns logging for analytics logs.
        /// </summary>
        public static void ToggleLogs(bool state)
        {
            // This is stored as 1 or 0 so that Construct can restore it on the next launch.
            PlayerPrefs.SetInt("analytic-logs", state ? 1 : 0);
            AllowLogs = state;
        }

        /// <summary>
        /// Initalizes analytics.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            // Logging is off until it has been turned on once. The choice persists in PlayerPrefs
            // across sessions.
            AllowLogs = PlayerPrefs.GetInt("analytic-logs", 0) != 0;
        }

        /// <summary>
        /// Tracks how long a scene stays open for in seconds.
        /// </summary>
        public void SceneDuration(string scene, int length)
        {
            SendGADesignKey("unity:sceneDuration:" + scene, length);
        }
        /// <summary>
        /// Triggers when a scene has been switched and where to.
        /// </summary>
        public void SceneSwitched(string scene, string newScene)
        {
            SendGADesignKey("unity:sceneExitPoint:" + scene + ":" + newScene);
        }

        /// <summary>
        /// Tracks when a reward message arrives from the server and what rewards it returns.
        /// </summary>
        public void RewardMessage(RewardServerMessage message)
        {
            var rewards = message.Prizes;
            for (int i = 0; i < rewards.Count; i++)
            {
                if (rewards[i].Type == RewardType.Soft)
                {
                    SendGAEconomyKey(false, CurrencyType.Soft, rewards[i].Amount, "rewardMessage", "coins");
                }
                else if (rewards[i].Type == RewardType.Hard)
                {
                    SendGAEconomyKey(false, CurrencyType.Hard, rewards[i].Amount, "rewardMessage", "cash");
                }
                else if (rewards[i].Type == RewardType.Energy)
                {
                    SendGAEconomyKey(false, CurrencyType.Energy, rewards[i].Amount, "rewardMessage", "energy");
                }
            }
        }

        /// <summary>
        /// Tracks when a move has been upgraded and its cost.
        /// </summary>
        public void MoveUpgrade(string id, int amount, int level)
        {
            // Level 0 counts as silver, and every other level counts as gold.
            var star = level == 0 ? "silver" : "gold";
            // The same cost is logged twice: once as a Hard source keyed by move id, and once as a
            // Hard sink keyed by star. The design event below also carries that cost.
            SendGAEconomyKey(false, CurrencyType.Hard, amount, "cardUpgrade", id);
            SendGAEconomyKey(true, CurrencyType.Hard, amount, "cardUpgrade", star);
            SendGADesignKey("deck:move:" + star + ":bought", amount);
        }

        /// <summary>
        /// Tracks when a move has been upgraded.
        /// </summary>
        public void MoveLeveled(string id, int level)
        {
            // Levels other than 2 and 3 fall back to silver, including 0, 1 and anything above 3.
            var star = "silver";
            if (level == 2) star = "gold";
            else if (level == 3) star = "mystery";

            SendGADesignKey("deck:move:" + star + ":upgrade:" + id);
        }

        /// <summary>
        /// Tracks which type of deck has been made
        /// </summary>
        public void DeckMade(string id, string userId, Deck deck)
        {
            // Only the last character of the user id is used, read as a hex digit. The id must be
            // non-empty and end in 0-9 or a-f, or Parse throws. For example, an id ending in 'a'
            // gives 10, and 10 % 5 = 0, so its moves are sent. An id ending in 'e' gives 14 % 5 =
            // 4, so they are not.
            int user = int.Parse(userId[userId.Length - 1].ToString(), NumberStyles.HexNumber);
            user = user % 5;
            // The per-move events go only to users whose value lands on 0. That is about one in
            // five users, which limits the number of events. The deck type below is always sent.
            if (user == 0)
            {
                for (int i = 0; i < deck.Skills.Count; i++)
                {
                    SendGADesignKey("deck:move:" + deck.Skills[i].Id);

                }
            }

            SendGADesignKey("deck:type:" + id);
        }
        /// <summary>
        /// Tracks when a minigame has been complete and the type of minigame it is.
        /// </summary>
        public void DailyMinigame(string text, MinigameType type)
        {
            // The minigame type is appended straight after text with no separator. Any ':' must
            // already be part of text.
            SendGADesignKey("daily:" + text + type);
        }
        /// <summary>
        /// Tracks when a minigame has been complete and the type of minigame it is with the score.
        /// </summary>
        public void DailyMinigame(string text, MinigameType type, int score)
        {
            SendGADesignKey("daily:" + text + type, score);
        }

        /// <summary>
        /// Tracks when the user is trying to become friends with an NPC
        /// </summary>
        public void NpcFriend(string text, string id)
        {
            SendGADesignKey("npc:friendRequest:" + text + ":" + id);
        }
        /// <summary>
        /// Tracks when the user is has challenged and npc
        /// </summary>
        public void NpcChallenged(string id)
        {
            SendGADesignKey("npc:challenged:" + id);
        }
        /// <summary>
        /// Tracks when the memphis has been accepted
        /// </summary>
        public void Memphis()
        {
            SendGADesignKey("npc:memphisAccepted");
        }

        /// <summary>
        /// Tracks when equipment has been purchased and how much it cost.
        /// </summary>
        public void EquipmentPurchase(EquippableVariant item)
        {
            // Track Economy
            var cost = item.Variation.Cost;
            SendGAEconomyKey(true, cost.Type, cost.Price, "store", item.Id);
            SpentCurrency(cost.Type, cost.Price);

            //track progression
            var type = "none";
            // Energy and any other non-coin, non-cash currency show as "none" in the design key.
            // The economy event above still uses its own mapping.
            switch (cost.Type)
            {
                case CurrencyType.Soft:
                    type = "coins";
                    break;
                case CurrencyType.Hard:
                    type = "cash";
                    break;
                default:
                    type = "none";
                    break;
            }
            SendGADesignKey("store:purchased:" + type + ":" + item.Id, cost.Price);
        }
        /// <summary>
        /// Tracks when equipment has been previewed and how much it costs.
        /// </summary>
        public void EquipmentPreview(EquippableVariant item)
        {
            var cost = item.Variation.Cost;
            var type = "none";
            switch (cost.Type)
            {
                case CurrencyType.Soft:
                    type = "coins";
                    break;
                case CurrencyType.Hard:
                    type = "cash";
                    break;
                default:
                    type = "none";
                    break;
            }

            SendGADesignKey("store:previewed:" + type + ":" + item.Id, cost.Price);
        }
        /// <summary>
        /// Tracks when they have changed the department in the store.
        /// </summary>
        public void DepartmentChange(Department dep)
        {
            SendGADesignKey("store:department:" + dep.Id);
        }
        /// <summary>
        /// Tracks when a name is purchase include the id and price.
        /// </summary>
        public void NicknamePurchase(NicknameProduct item)
        {
            // Track Economy
            SendGAEconomyKey(true, item.Cost.Type, item.Cost.Price, "store", item.Id);
            SpentCurrency(item.Cost.Type, item.Cost.Price);
        }
        /// <summary>
        /// Track when additional fighters has been bought.
        /// </summary>
        public void FighterBought(int cost, int index)
        {
            // The Adjust event comes before the sink, and the sink is keyed "slot" plus the index.
            // For example, index 2 becomes "slot2".
            SpentCurrency(CurrencyType.Hard, cost);
            SendGAEconomyKey(true, CurrencyType.Hard, cost, "additionalFighters", "slot" + index);
        }

        /// <summary>
        /// Tracks all training related events including start and end of training session
        /// </summary>
        public void TrainingStart(TrainingSession session)
        {
            // track adjust key
            SendAdjustKey(AdjustTrainingStarted);

            // track progression
            Training("start:" + session.Discipline.Type + ":" + session.Id);

            // track economy
            SpentCurrency(session.Cost.Type, session.Cost.Price);
            // Spending is sent to Adjust first, then recorded as a GameAnalytics sink against the
            // session id.
            SendGAEconomyKey(true, session.Cost.Type, session.Cost.Price, "startTraining", session.Id);
        }

        /// <summary>
        /// Events related to starting a fight and skipping it.
        /// </summary>
        public void FightStart(string area, bool pvp = false)
        {
            // track adjust key
            SendAdjustKey(pvp ? AdjustFightSocial : AdjustFightStart);

            // track progression
            SendGADesignKey("fight:start:" + area);
        }
        /// <summary>
        /// Triggers when the user decides to skip the fight with help from the speed event.
        /// </summary>
        public void FightSkipped(string area)
        {
            // track progression
            SendGADesignKey("fight:skipped:" + area);
        }
        /// <summary>
        /// Triggers when the fight has finished, sends the fights name and how much coin has been earned.
        /// </summary>
        public void FightEnd(Match match, int earnings)
        {
            // track progression
            SendGADesignKey("fight:complete:" + match.Location.ToString());
            // track economy
            SendGAEconomyKey(false, CurrencyType.Soft, earnings, "fightReward", match.Location.ToString());
        }
        /// <summary>
        /// Triggers when someone attempts a fight but doesn't their the energy and sends fight name and cost.
        /// </summary>
        public void FightEnergySpent(FightNode fight)
        {
            // Fight energy is logged as a sink under the fixed id "all", not per fight.
            SendGAEconomyKey(true, fight.Cost.Type, fight.Cost.Price, "fightCareer", "all");
        }
        /// <summary>
        /// Tracks when something has gone wrong in the online version of the fight pool.
        /// </summary>
        public void LobbyCancelled()
        {
            SendGADesignKey("fight:rankedCanceled");
        }

        /// <summary>
        /// Tracks when the user has visited the store.
        /// </summary>
        public void StoreVisit()
        {
            SendGADesignKey("store:start");
            SendAdjustKey(AdjustStoreVisit);
        }

        /// <summary>
        /// Tracks When someone has rated the game.
        /// </summary>
        public void RateApp()
        {
            SendAdjustKey(AdjustRate);
        }
        /// <summary>
        /// Tracks when social share has been pressed.
        /// </summary>
        public void SocialShare()
        {
            SendAdjustKey(AdjustShare);
        }

        /// <summary>
        /// track the progress of the tutorial and when its complete
        /// </summary>
        public void TutorialComplete()
        {
            SendAdjustKey(AdjustTutorial);
        }
        /// <summary>
        /// track the progress of the tutorial and when its complete
        /// </summary>
        public void Tutorial(string state, bool complete = false)
        {
            // Show only first time.
            if (TutorialManager.Instance.IsComplete() == complete)
            {
                var node = "tutorialv5:" + state;
                // Each tutorial node is recorded in the user's analytics set before it is sent. A
                // step that repeats is therefore reported once per user.
                if (GameState.User.Analytics.IsAllowed(node))
                {
                    GameState.User.Analytics.Add(node);
                    SendGADesignKey(node);
                }
            }
        }
        /// <summary>
        /// Tracks when someone opens the fighter creation and how many features they explore.
        /// </summary>
        public void FighterCreation(string state)
        {
            SendGADesignKey("fighterCreation:" + state);
        }

        /// <summary>
        /// Track spent currency.
        /// </summary>
        public void SpentCurrency(CurrencyType type, int amount)
        {
            // Only the currency type affects the event. Every type that is not Hard counts as soft
            // spending, and the amount is not sent to Adjust.
            var key = type == CurrencyType.Hard ? AdjustHardSpent : AdjustSoftSpent;
            SendAdjustKey(key);
        }

        /// <summary>
        /// Track what the user has purchased with a hard currency.
        /// </summary>
        public void PurchaseEnergy(int cost, int energyGained)
        {
            SendGAEconomyKey(true, CurrencyType.Hard, cost, "energyPurchase", "energy");
            // The cash cost and the energy gained come from one purchase. They are logged as a
            // sink and a source under different "from" values.
            SendGAEconomyKey(false, CurrencyType.Energy, energyGained, "purchaseScreen", "energy");
        }
        /// <summary>
        /// Track what the user has purchased with a currency that is not hard.
        /// </summary>
        public void PurchaseCurrency(string id, CurrencyType type, int amount)
        {
            SendGAEconomyKey(false, type, amount, "purchaseScreen", id);
        }
        public void PurchaseHardCurrency(string id, int cost)
        {
            // Hard currency spent on this screen is logged as a sink. PurchaseCurrency logs what
            // is received as a source.
            SendGAEconomyKey(true, CurrencyType.Hard, cost, "purchaseScreen", id);
            SpentCurrency(CurrencyType.Hard, cost);
        }

        /// <summary>
        /// Tracks when the user has completed an offerwall
        /// </summary>
        public void OfferwallCompelted(int amount)
        {
            SendGAEconomyKey(false, CurrencyType.Hard, amount, "purchaseScreenOfferWall", "cash");
        }
        /// <summary>
        /// Tracks when the user completes a free video and how much they earned.
        /// </summary>
        public void FreeCoinsVideo(int amount)
        {
            SendGAEconomyKey(false, CurrencyType.Soft, amount, "purchaseScreenVideo", "coins");
        }
        /// <summary>
        /// Tracks when the user recives energy from a video.
        /// </summary>
        public void EnergyVideo(bool fromPopout, int amount)
        {
            // The source name tells a popup video apart from a purchase-screen video.
            var type = fromPopout ? "popupVideo" : "purchaseScreenVideo";
            SendGAEconomyKey(false, CurrencyType.Energy, amount, type, "energy");
        }

        /// <summary>
        /// Tracks when they user doubles their coins from a video.
        /// </summary>
        public void DoubledCoinsVideo(int amount)
        {
            SendGAEconomyKey(false, CurrencyType.Soft, amount, "fightRewardVideo", "coins");
        }

        /// <summary>
        /// Tracks when the user ups his career level and they gain energy
        /// </summary>
        public void LevelUpEnergy(int amount)
        {
            SendGAEconomyKey(false, CurrencyType.Energy, amount, "levelUp", "energy");
        }

        /// <summary>
        /// Tracks when the user has gained energy from the spot timer.
        /// </summary>
        public void EnergyTimer(int amount)
        {
            SendGAEconomyKey(false, CurrencyType.Energy, amount, "timer", "energy");
        }
        /// <summary>
        /// Tracks when the user has had his energy useds
        /// </summary>
        public void EnergyDepleted(int amount)
        {
            SendGAEconomyKey(true, CurrencyType.Energy, amount, "energyDepleted", "energy");
        }

        /// <summary>
        /// Tracks if the sharing is social and gains a cash reward and its amount.
        /// </summary>
        public void ShareButton(bool withCash, int value)
        {
            if (withCash)
            {
                Button("sharing:cashAwarded", value);
            }
            else
            {
                Button("sharing:noCash");
            }

            // The Adjust share event fires whether or not cash was awarded.
            SendAdjustKey(AdjustShare);
        }

        /// <summary>
        /// Track Button based of text paramater based on button name.
        /// </summary>
        public void Button(string text)
        {
            SendGADesignKey("button:" + text);
        }


        /// <summary>
        /// Track Button based of text paramater based on button name with a value.
        /// </summary>
        public void Button(string text, int value)
        {
            SendGADesignKey("button:" + text, value);
        }

        /// <summary>
        /// Track the scene that has been loaded.
        /// </summary>
        public void SceneLoad(string sceneName)
        {
            SendGADesignKey("unity:sceneLoaded:" + sceneName);
        }

        /// <summary>
        /// Track iap purchase complete
        /// </summary>
        public void IapComplete(InAppPurchase purchase)
        {
            var product = purchase.Product.Iap;

            // A purchase with no positive price sends nothing to either service. It only logs a
            // warning.
            if (product.MicroPrice > 0)
            {
                var isBundle = purchase.Product.IsBundle;
                // The screen name is the type name of the current HUD. Renaming that class changes
                // the value GameAnalytics receives.
                var screenName = MonoSingleton<SceneController>.Instance.Hud.GetType().Name;
                var transactionType = isBundle ? "bundle" : "cash";
                // The price is cast to int before scaling, so MicroPrice must fit in an int. For
                // example, a MicroPrice of 4990000 gives 4990000 / 10000 = 499. That 499 is the
                // price in hundredths of the currency unit, and it is what GameAnalytics receives.
                var microPrice = (int)product.MicroPrice;
                microPrice = (int)(microPrice / 10000d);
                // The receipt and signature go to GameAnalytics with the business event, so
                // GameAnalytics can check the Google Play purchase on its side.
                GameAnalytics.NewBusinessEventGooglePlay(product.CurrencyCode, microPrice, transactionType, product.ProductId,
                    screenName, purchase.Receipt, purchase.Signature);
                // Adjust takes revenue in whole currency units. The hundredths value is divided by
                // 100, so 499 becomes 4.99.
                double adjustMicro = microPrice / 100d;
                // Adjust revenue is not sent here. It is queued and sent only after Adjust
                // Purchase verification reports a pass.
                VerifyAdjustRevenueKey(AdjustRealSpent, purchase, adjustMicro);
                if (AllowLogs) Debug.Log(string.Format("Sending Analytics : Transaction - Screen: {0}, MicroPrice: {1}, GA_Price: {2}, AdjustPrice: {3}, Recipt {4}, Signature: {5}", screenName, product.MicroPrice, microPrice, adjustMicro, purchase.Receipt, purchase.Signature));
            }
            else
            {
                Debug.LogWarning("Trying to send currency 0\n");
            }
        }

        /// <summary>
        /// Track iap purchase opened
        /// </summary>
        public void IapOpened()
        {
            SendGADesignKey("iap:start");
        }

        /// <summary>
        /// Track iap purchase skipped or completed
        /// </summary>
        public void IapClosed(bool bought)
        {
            SendGADesignKey(bought ? "iap:completed" : "iap:skipped");
        }

        /// <summary>
        /// Track player has registered.
        /// </summary>
        public void Register()
        {
            SendAdjustKey(AdjustRegistered);
            SendGADesignKey("account:registered");
        }

        /// <summary>
        /// track offer dialog and which offer they used
        /// </summary>
        public void OfferPack(string state, CurrencyProduct product)
        {
            SendGADesignKey("offerDialog:" + state + ":" + product.Id);
            // Bundle tags and Adjust events are sent only when the state is "complete" and the
            // product id is one of the three listed. The design event above fires for every state
            // and product.
            if (state == "complete")
            {
                if (product.Id == "cur19")
                {
                    OsStarter();
                    SendAdjustKey(AdjustStarter);
                }
                else if (product.Id == "cur21")
                {
                    OsLuchador();
                    SendAdjustKey(AdjustLuchador);
                }
                else if (product.Id == "cur22")
                {
                    OsPro();
                    SendAdjustKey(AdjustPro);
                }
            }
        }

        /// <summary>
        /// Track Rescue dialog
        /// </summary>
        public void SocialDialog(string state)
        {
            SendGADesignKey("socialDialog:" + state);
        }

        /// <summary>
        /// Track combat dialog variant.
        /// </summary>
        public void CombatAd(string state)
        {
            SendGADesignKey("advertising:interstitial:open:" + state);
        }

        /// <summary>
        /// Track Progression
        /// </summary>
        public void StoryProgress(int status, string nodeId, int score = -1)
        {
            // This always passes two parts: "fightStory" and the node id.
            SendGAProgressEvent(status, score, "fightStory", nodeId);
        }

        /// <summary>
        /// track quest progress
        /// </summary>
        public void Quest(string text)
        {
            SendGADesignKey("questv2:" + text);
        }

        /// <summary>
        /// track quest progress with a value
        /// </summary>
        public void Quest(string text, int value)
        {
            SendGADesignKey("questv2:" + text, value);
        }

        /// <summary>
        /// track training progress
        /// </summary>
        public void Training(string text)
        {
            SendGADesignKey("training:" + text);
        }

        /// <summary>
        /// track training progress with a value
        /// </summary>
        public void Training(string text, int value)
        {
            SendGADesignKey("training:" + text, value);
        }

        /// <summary>
        /// gameanalytics errors
        /// </summary>
        /// <param name="originalId"></param>
        /// <param name="newId"></param>
        /// <param name="userId"></param>
        public void OnEquipmentRemapped(string originalId, string newId, string userId)
        {
            SendGAErrorEvent(string.Format("{0} has been removed from StockData. Has been remapped to {1}.\nUser Id is ({2})", originalId, newId, userId), LogType.Log);
        }

        /// <summary>
        /// gameanalytics errors
        /// </summary>
        /// <param name="originalId"></param>
        /// <param name="userId"></param>
        public void OnEquipmentRemapFailed(string originalId, string userId)
        {
            SendGAErrorEvent(string.Format("{0} has been removed from StockData. No remappable id exists.\nUser Id is ({1})", originalId, userId), LogType.Error);
        }

        /// <summary>
        /// gameanalytics errors
        /// </summary>
        public void CardDrawSystem(string message)
        {
            SendGAErrorEvent(message, LogType.Warning);
        }
        /// <summary>
        /// gameanalytics errors
        /// </summary>
        public void ServerTimeout(string message)
        {
            SendGAErrorEvent(message, LogType.Exception);
        }

        /// <summary>
        /// track offerwall entry
        /// </summary>
        public void Offers(string append, float value)
        {
            SendGADesignKey("offerwall:" + append, value);
        }

        /// <summary>
        /// track incentive videos
        /// </summary>
        public void Incent(string append, float value)
        {
            SendGADesignKey("incentvideo:" + append, value);
        }

        /// <summary>
        /// track notification events
        /// </summary>
        public void Notification(string value)
        {
            SendGADesignKey("notification:" + value);
        }

        /// <summary>
        /// track vip
        /// </summary>
        public void Vip(int index)
        {
            SendGADesignKey("vip:" + index);
        }

        public void Sponsor(string text)
        {
            SendGADesignKey("sponsor:start:" + text);
        }

        public void FirstSession()
        {
            // Two guards apply here. The user's analytics set and the "First" PlayerPrefs flag
            // must both be unset before the event is sent. Both are then set, so neither a new
            // account on the same device nor the same account on a new device reports a second
            // first session.
            if (GameState.User.Analytics.IsAllowed("firstSession"))
            {
                var has = PlayerPrefs.GetInt("First");
                if (has == 0)
                {
                    GameState.User.Analytics.Add("firstSession");
                    SendGADesignKey("firstSession");
                    PlayerPrefs.SetInt("First", 1);
                }
            }
        }

        public void AdjustVideoComplete()
        {
            SendAdjustKey(AdjustOfferComplete);
        }

        public void DailyMinigame(bool isFirst)
        {
            if (isFirst) { SendAdjustKey(AdjustDailyMinigame); }
        }

        public void DeckAvailable()
        {
            SendAdjustKey(AdjustDeckAvailable);
        }

        public void DeckCreated()
        {
            SendAdjustKey(AdjustDeckCreated);
            // The deck tag is sent from the user's tutorial state, so it tells you whether that
            // deck step is complete, not whether this call happened.
            OSCreatedDeck(GameState.User);
        }

        public void Tournament(string text, string name, int season)
        {
            SendGADesignKey("tournament:" + text + ":" + name + ":" + season);
        }

        private void SendAdjustKey(string key)
        {
            if (AllowLogs) Debug.Log("Sending Adjust Analytics : " + key);
            var adEvent = new AdjustEvent(key);
            Adjust.trackEvent(adEvent);
        }

        private void VerifyAdjustRevenueKey(string eventToken, InAppPurchase purchase, double purchaseAmount)
        {
            if (AllowLogs) Debug.Log("Verifying Adjust Revenue Analytics : " + eventToken);

            // This handler is added to a shared delegate and is never removed here. Every purchase
            // that has been verified so far stays attached, and each one fires on the next passing
            // verification.
            onAdjustPurchaseValidated += () =>
            {
                var adEvent = new AdjustEvent(eventToken);
                adEvent.setRevenue(purchaseAmount, purchase.Product.Iap.CurrencyCode);
                Adjust.trackEvent(adEvent);
            };

            // Verification runs asynchronously. SendAdjustRevenueKey receives the result, and the
            // "AdjustPurchase" string names the object that gets the callback.
            AdjustPurchase.VerifyPurchaseAndroid(
                purchase.OrderId,
                purchase.PurchaseToken,
                purchase.Payload,
                SendAdjustRevenueKey,
                "AdjustPurchase");
        }

        private void SendAdjustRevenueKey(ADJPVerificationInfo verificationInfo)
        {
            // Any state other than passed leaves the queued revenue event unsent. The diagnostic
            // lines below are always logged, whatever AllowLogs is set to.
            if (verificationInfo.VerificationState == ADJPVerificationState.ADJPVerificationStatePassed)
            {
                onAdjustPurchaseValidated.AttemptInvoke();
            }
            Debug.Log("Verification info arrived to unity callback!");
            Debug.Log("Message: " + verificationInfo.Message);
            Debug.Log("Status code: " + verificationInfo.StatusCode);
            Debug.Log("Verification state: " + verificationInfo.VerificationState);
        }

        private void SendGAErrorEvent(string message, LogType type)
        {
            // A trailing newline is added when the message has none. Messages that already contain
            // one are left as they are.
            if (!message.Contains("\n")) message += "\n";

            if (AllowLogs)
            {
                switch (type)
                {
                    case LogType.Assert:
                        Debug.LogError(message);
                        break;
                    case LogType.Error:
                        Debug.LogError(message);
                        break;
                    case LogType.Exception:
                        Debug.LogError(message);
                        break;
                    case LogType.Warning:
                        Debug.LogWarning(message);
                        break;
                    default:
                        Debug.Log(message);
                        break;
                }
            }

            var severity = ConvertToGASeverity(type);

            // The GameAnalytics error is sent whether or not local logging is on.
            GameAnalytics.NewErrorEvent(severity, message);
        }

        private GAErrorSeverity ConvertToGASeverity(LogType type)
        {
            switch (type)
            {
                // Assert is mapped to Debug severity, not Error, even though it is logged locally
                // with LogError.
                case LogType.Assert:
                    return GAErrorSeverity.Debug;
                case LogType.Error:
                    return GAErrorSeverity.Error;
                case LogType.Exception:
                    return GAErrorSeverity.Critical;
                case LogType.Warning:
                    return GAErrorSeverity.Warning;
                default:
                    return GAErrorSeverity.Info;

            }
        }

        /// <summary>
        /// Track Economy type, setting the type of currency and the type of flow, in and out.
        /// </summary>
        private void SendGAEconomyKey(bool isSink, CurrencyType currencyType, int amount, string from, string id)
        {
            // An empty id is only logged as an error. The resource event is still sent with the
            // empty id.
            if (string.IsNullOrEmpty(id)) Debug.LogError("ECONOMY KEY NEEDS AN ID!!!!!!!!!!!!!!!!!!!!!!!!!");

            if (AllowLogs) Debug.Log("Economy : " + isSink + " - " + currencyType.ToString() + " - " + amount + " - " + from + " - " + id);

            var flow = isSink ? GAResourceFlowType.Sink : GAResourceFlowType.Source;
            var type = "none";
            // Any currency type other than Soft, Hard or Energy is reported as "none".
            switch (currencyType)
            {
                case CurrencyType.Soft:
                    type = "coins";
                    break;
                case CurrencyType.Hard:
                    type = "cash";
                    break;
                case CurrencyType.Energy:
                    type = "energy";
                    break;
                default:
                    type = "none";
                    break;
            }
            GameAnalytics.NewResourceEvent(flow, type, amount, from, id);
        }

        /// <summary>
        /// Track a simple design key.
        /// </summary>
        private void SendGADesignKey(string key)
        {
            if (AllowLogs) Debug.Log("Key : " + key);

            GameAnalytics.NewDesignEvent(key);
        }

        /// <summary>
        /// Track a simple design key with in value amount.
        /// </summary>
        private void SendGADesignKey(string key, float value)
        {
            if (AllowLogs) Debug.Log("Key : " + key + " value: " + value);

            GameAnalytics.NewDesignEvent(key, value);
        }

        /// <summary>
        /// Track progression events, setting a status with scripts and an optional value.
        /// </summary>
        private void SendGAProgressEvent(int status, int score = -1, params string[] progress)
        {
            if (AllowLogs)
            {
                Debug.Log("Status: " + status + " Progress count : " + progress.Length + " score: " + score);
                for (int i = 0; i < progress.Length; i++)
                {
                    Debug.Log("Progress " + i + " : " + progress[i]);
                }
            }

            // The status int is cast straight to GAProgressionStatus. Callers must pass a value
            // that enum defines.
            var progressionStatus = (GAProgressionStatus)status;
            // GameAnalytics accepts one to three progression parts. With zero parts or more than
            // three, an error is logged and no event is sent.
            switch (progress.Length)
            {
                default:
                    Debug.LogError("Not Enough arguments in progress event");
                    break;
                case 1:
                    // A score of -1 is the sentinel for "no score". A real score of -1 can
                    // therefore never be reported.
                    if (score == -1)
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0]);
                    }
                    else
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0], score);
                    }
                    break;
                case 2:
                    if (score == -1)
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0], progress[1]);
                    }
                    else
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0], progress[1], score);
                    }
                    break;
                case 3:
                    if (score == -1)
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0], progress[1], progress[2]);
                    }
                    else
                    {
                        GameAnalytics.NewProgressionEvent(progressionStatus, progress[0], progress[1], progress[2], score);
                    }
                    break;
            }
        }

        #region OneSignal

        public static void OsDebug()
        {
            SendOneSignal("debug", bool.TrueString);
        }

        /// <summary>
        /// Setup a default on boot of one signal user tags.
        /// </summary>
        public static void OsBoot(UserProfile user)
        {
            OsVersion();
            // Only the version tag is sent without a user. Every other tag needs a profile.
            if (user != null)
            {
                OsCareer(user);
                OsRegister(user.Network.State == AccountState.Active);
                OsTeam(user.ActiveFighter);
                // Blocked is always reset to false at boot.
                OsBlocked(false);
                OsWon(user);
                OSCreatedDeck(user);
                OSMoveCount(user);
                OSRated(user.FirstTime.Has(FirstTime.ReviewAsked));
                OSVip(user.Quests.GetActiveVipQuestIndex());
                OsUserName(user.Name);
                OsBemobi(user.IsBemobi);
            }
        }

        /// <summary>
        /// Track the one signal version.
        /// </summary>
        public static void OsVersion()
        {
            SendOneSignal("version", Game.Version.GetVersionCodeValue());
        }

        /// <summary>
        /// Track the one signal user has watch a video.
        /// </summary>
        public static void OsVidWatched()
        {
            if (AllowOneSignal) SendOneSignal("adViewed", "true");
        }

        /// <summary>
        /// Track the career level for the active fighter.
        /// </summary>
        public static void OsCareer(UserProfile user)
        {
            if (AllowOneSignal && user != null)
            {
                // The career level stays -1 while the tutorial is incomplete.
                var level = -1;
                if (TutorialManager.Instance.IsComplete(user))
                {
                    // The highest fight number across all fighters becomes the career level. A
                    // fighter whose current story node is not a fight counts as 0. For example,
                    // fighters on fights 4 and 7 plus one on a non-fight node give 7.
                    for (int i = 0; i < user.Fighters.Count; i++)
                    {
                        int nodeIndex = 0;
                        var mapNode = Data.Instance.Story.GetNode(user.Fighters[i].Story.Current);
                        var fight = mapNode as FightNode;

                        if (fight != null)
                        {
                            nodeIndex = fight.Number;
                        }

                        if (nodeIndex >= level)
                        {
                            level = nodeIndex;
                        }
                    }
                    OsTutorial(true);
                }
                else
                {
                    OsTutorial(false);
                }

                // The value is sent as text because OneSignal tags are strings.
                SendOneSignal("careerLevel", level.ToString());
            }
        }

        /// <summary>
        /// Track the one signal user if they have completed the tutorial.
        /// </summary>
        public static void OsTutorial(bool state)
        {
            if (AllowOneSignal) SendOneSignal("tutorial", state.ToString());
        }

        /// <summary>
        /// Track the one signal user if they have used pvp
        /// </summary>
        public static void OsPvP()
        {
            if (AllowOneSignal) SendOneSignal("hasPvP", "true");
        }

        /// <summary>
        /// Track the one signal user if they have registered their email
        /// </summary>
        public static void OsRegister(bool state)
        {
            if (AllowOneSignal) SendOneSignal("hasRegistered", state.ToString());
        }
        /// <summary>
        /// Track the one signal user's current team.
        /// </summary>
        public static void OsTeam(FighterProfile fighter)
        {
            // The team tag is skipped if the fighter, its team or its current team is null, so a
            // stale value is left unchanged.
            if (AllowOneSignal && fighter != null && fighter.Team != null && fighter.Team.CurrentTeam != null)
            {
                SendOneSignal("team", fighter.Team.CurrentTeam.Id);
            }
        }
        /// <summary>
        /// Track the one signal user if they have been blocked.
        /// </summary>
        public static void OsBlocked(bool state)
        {
            if (AllowOneSignal) SendOneSignal("blocked", state.ToString());
        }

        /// <summary>
        /// track the one signal percentage of wins
        /// </summary>
        public static void OsWon(UserProfile user)
        {
            if (AllowOneSignal)
            {
                int wins = 0;
                int fights = 0;
                // Wins and losses are summed over every fighter before the percentage is taken.
                for (int i = 0; i < user.Fighters.Count; i++)
                {
                    var state = user.Fighters[i].State;
                    wins += state.Wins;
                    fights += state.Wins + state.Losses;
                }
                // With no fights at all, no tag is sent, which avoids a division by zero.
                if (fights > 0)
                {
                    // For example, 3 wins and 1 loss give 3 / 4 * 100 = 75. The value is formatted
                    // with the current culture.
                    double percent = ((double)wins / fights) * 100;
                    SendOneSignal("winPercent", percent.ToString());
                }
            }
        }

        /// <summary>
        /// track the one signal vars for Starter Bundle
        /// </summary>
        public static void OsStarter()
        {
            if (AllowOneSignal)
            {
                SendOneSignal("starterBundle", true.ToString());
            }
        }
        /// <summary>
        /// track the one signal vars for Luchidor Bundle
        /// </summary>
        public static void OsLuchador()
        {
            if (AllowOneSignal) SendOneSignal("luchidorBundle", true.ToString());
        }
        /// <summary>
        /// track the one signal vars for Pro Bundle
        /// </summary>
        public static void OsPro()
        {
            if (AllowOneSignal) SendOneSignal("proBundle", true.ToString());
        }

        /// <summary>
        /// track the one signal var for if the user has accessed the deck or not.
        /// </summary>
        public static void OSCreatedDeck(UserProfile user)
        {
            if (AllowOneSignal)
            {
                SendOneSignal("accessedDeck", user.Tutorial.IsDeckComplete.ToString());
            }
        }

        /// <summary>
        /// track tag for how many skills are in the players skill pack.
        /// </summary>
        /// <param name="profile"></param>
        public static void OSMoveCount(UserProfile profile)
        {
            // This tag is sent only after the deck part of the tutorial is done and there is an
            // active fighter.
            if (AllowOneSignal && profile.Tutorial.IsDeckComplete && profile.ActiveFighter != null)
            {
                SendOneSignal("movesCollected", profile.ActiveFighter.Skills.States.Count.ToString());
            }
        }

        /// <summary>
        /// track the state of the review
        /// </summary>
        /// <param name="state"></param>
        public static void OSRated(bool state)
        {
            if (AllowOneSignal) SendOneSignal("hasRated", state.ToString());
        }

        /// <summary>
        /// Track the VIP step of the player.
        /// </summary>
        public static void OSVip(int index)
        {
            if (AllowOneSignal) SendOneSignal("vipStep", index.ToString());
        }

        /// <summary>
        /// track user if they have liked us.
        /// </summary>
        public static void OsLike()
        {
            if (AllowOneSignal) SendOneSignal("hasLiked", true.ToString());
        }

        /// <summary>
        /// track user if they have followed us
        /// </summary>
        public static void OsFollow()
        {
            if (AllowOneSignal) SendOneSignal("hasFollowed", true.ToString());
        }

        /// <summary>
        /// track the current bests fighters current level
        /// </summary>
        public static void OsFighterLevel(FighterProfile fighter)
        {
            if (AllowOneSignal) SendOneSignal("fighterLevel", fighter.State.Level.ToString());
        }

        public static void OsUserName(string userName)
        {
            if (AllowOneSignal) SendOneSignal("userName", userName);
        }

        public static void OsBemobi(bool isBemobi)
        {
            if (AllowOneSignal) SendOneSignal("IsBemobi", isBemobi.ToString());
        }

        public static void OsTournament(string tournamentId)
        {
            SendOneSignal("tournamentId", tournamentId);
        }
        private static void SendOneSignal(string key, string value)
        {
            // Every tag goes through this method. The key and value are sent as they are given.
            OneSignal.SendTag(key, value);
        }

        #endregion
    }
}
