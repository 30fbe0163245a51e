using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Awards a Reward as soon as Initialise runs and shows it in a RewardPanel, with either a
    /// single or a double button row. TaskCount is 2: one increment comes from Begin and one from
    /// the panel finishing its setup. OnBtnDouble blocks input for one second and then swaps to the
    /// single row. For currency rewards it also asks IncentiveManager to double the reward. On
    /// success it awards the reward again, saves, and shows twice the amount.
    /// </summary>
    public class RewardDialog : PrizeDialog
    {
        private RectTransform m_RectDouble;
        private RectTransform m_RectSingle;

        private RewardPanel m_RewardPanel;

        private Reward m_CurrentReward;

        /// <summary>
        /// Two increments: the end of the opening animation and the RewardPanel finishing its
        /// setup.
        /// </summary>
        protected override int TaskCount { get { return 2; } }

        /// <summary>
        /// Read only inside Initialise, so ToggleDoubleable must be called before Initialise to
        /// change which row shows.
        /// </summary>
        private bool m_AllowDouble = true;

        protected override void Awake()
        {
            base.Awake();
            
            m_RectDouble = m_RectButtons.FindRect("Double");
            m_RectSingle = m_RectButtons.FindRect("Single");

            // The primary button now comes from the Single row, overriding PrizeDialog's lookup.
            m_BtnPrimary = m_RectSingle.FindComponent<RectButton>("BtnPrimary");
            m_RewardPanel = GetComponent<RewardPanel>();

            // Kept hidden until SetTitle or ForceTitle activates it.
            m_TxtTitle.SetActive(false);
        }

        public void Initialise(Reward reward)
        {
            bool isDoubleable = IsDoubleable(reward);

            // Exactly one row is visible: Double for doubleable rewards, Single otherwise.
            m_RectSingle.SetActive(!isDoubleable);
            m_RectDouble.SetActive(isDoubleable);

            SetFxTitle(reward.Location);

            // For example, a reward of type Soft gives SetTitle("reward-soft"), and so the key
            // "dialog-reward-soft-title".
            if (reward.ShowTitle) SetTitle("reward-" + reward.Type.ToString().ToLower());

            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

            m_RewardPanel.Initialise(reward, () =>
            {
                PrefabSingleton<SFXManager>.Instance.PlayUISfx(UISfx.Level);
                m_OpenedAndLoadedTask.Increment();
            });

            // The reward is granted and saved before the player presses anything, so closing the
            // dialog keeps it.
            reward.Award();
            m_CurrentReward = reward;

            GameState.SaveToCache(false);
            GameState.SaveToServer(null);
        }

        public void Initialise(Quest quest)
        {
            // Only the first reward of the quest is shown and awarded.
            Initialise(quest.Rewards[0]);

            quest.Claim();

            // Runs after Initialise, so the quest name replaces any localised title; ForceTitle
            // upper-cases it by default.
            ForceTitle(quest.Name);
        }

        public void ToggleDoubleable(bool state)
        {
            m_AllowDouble = state;
        }

        public void OnBtnDouble(Interaction eventData)
        {
            eventData.Button.ToggleInteractable(false);

            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

            // After one second the rows swap to Single whatever the doubling result, so doubling
            // cannot be started twice.
            this.WaitFor(1f, () =>
            {
                PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                m_RectDouble.SetActive(false);
                m_RectSingle.SetActive(true);
            });

            // For non-currency rewards only the row swap happens.
            if (m_CurrentReward.IsCurrency())
            {
                Debug.Log("Is Currency");

                CurrencyType type = m_CurrentReward.GetCurrencyType();

                IncentiveManager.OnDoubleCurrency(type, success =>
                {
                    if (!success) return;
                    // On success the interstitial ad is unsubscribed from the primary button.
                    BtnPrimary -= Singleton<InterstitialAdManager>.Instance.ShowInterstitial;

                    m_CurrentReward.Award();
                    GameState.SaveToServer(null);
                    // The second Award grants the amount again, and the panel shows the total. For
                    // example, 50 awarded earlier plus 50 now is displayed as 100.
                    int amount = m_CurrentReward.GetInt() * 2;
                    var newReward = new Reward(m_CurrentReward.Type, amount);
                    m_RewardPanel.Initialise(newReward, null);

                });
            }  
        }

        private bool IsDoubleable(Reward reward)
        {
            // Doubling needs soft currency, a completed tutorial, and m_AllowDouble.
            bool isSoftCurrency = reward.Type == RewardType.Soft;

            // Tutorial must have been complete at some point
            bool isComplete = PrefabSingleton<TutorialManager>.Instance.IsComplete();

            return m_AllowDouble && isSoftCurrency && isComplete;
        }
    }
}
