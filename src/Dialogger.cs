/*
 * Spawns dialog prefabs under this canvas and manages which one is showing. At most one dialog is
 * current at a time. Spawning a new dialog always makes it current and pushes the previous one
 * onto the m_Dialogs pending list. Destroying the current dialog clears the ButtonManager tag,
 * hides the overlay (this object's transform) and resumes the most recently pushed pending dialog.
 * The current dialog's objects are tagged "Dialog", and the ButtonManager current tag is set to
 * "Dialog" while a dialog shows. The many factory methods all go through SpawnDialog, which clones
 * the prefab, ensures the requested component type and injects the result into this chain.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

namespace LanbeTia.Unity.Mmaf
{
   public class Dialogger : CanvasSingleton<Dialogger>
   {
      /// <summary>
      /// HasCloseableDialog reports false when any type returned by Utilities.GetBaseTypes for the
      /// current dialog's type appears in this list.
      /// </summary>
      private static readonly List<Type> UncloseableTypes = new List<Type>()
      {
         typeof(RewardDialog),
         typeof(ExpDialog),
         typeof(TutorialCollideDialog),
         typeof(TutorialCardDialog),
         typeof(ChallengeDialog)
      };

      [Header("Standard"), SerializeField] GameObject m_InfoDialog;

      [SerializeField] GameObject m_InfoSpinnerDialog;

      [SerializeField] GameObject m_ConfirmDialog;

      [Header("Loading"), SerializeField] GameObject m_LoadingDialog;

      [SerializeField] GameObject m_TrainingLoadingDialog;

      [Header("Feature"), SerializeField] GameObject m_SalePackDialog;

      [SerializeField] GameObject m_CurrencyDialog;

      [SerializeField] GameObject m_CurrencyBemobiDialog;

      [SerializeField] GameObject m_MessageDialog;

      [SerializeField] GameObject m_QuestDialog;

      [SerializeField] GameObject m_SponsorDialog;

      [SerializeField] GameObject m_HistoryDialog;

      [Header("Tutorial"), SerializeField] GameObject m_TutorialCardDialog;
      [SerializeField] GameObject m_TutorialCollideDialog;
      [SerializeField] GameObject m_TutorialSettingsDialog;

      [SerializeField] GameObject m_NormalSpeechDialog;

      [SerializeField] GameObject m_MagazineDialog;

      [Header("Rewards"), SerializeField] GameObject m_PlayerExpDialog;

      [SerializeField] GameObject m_TrainingExpDialog;

      [Space(8), SerializeField] GameObject m_RewardDialog;

      [SerializeField] GameObject m_VipRewardDialog;

      [SerializeField] GameObject m_DeckRewardDialog;

      [SerializeField] GameObject m_SkillLevelDialog;

      [SerializeField] GameObject m_GateRewardDialog;

      [Header("Rankings"), SerializeField] GameObject m_RankingLeagueDialog;

      [SerializeField] GameObject m_RankingPointsDialog;

      [SerializeField] GameObject m_RankingProvingDialog;

      [Header("Online"), SerializeField] GameObject m_LoginDialog;

      [SerializeField] GameObject m_FriendDialog;

      [SerializeField] GameObject m_AccountMergeDialog;

      [SerializeField] GameObject m_ChallengeDialog;

      [Header("Misc"), SerializeField] GameObject m_GatekeeperDialog;

      [SerializeField] GameObject m_GateOverviewDialog;

      [SerializeField] GameObject m_SettingsDialog;

      [SerializeField] GameObject m_PauseDialog;

      [SerializeField] GameObject m_CreditsDialog;

      [SerializeField] GameObject m_HelpDialog;

      // List of opened dialogs
      List<Dialog> m_Dialogs;

      // Currently showing dialog
      Dialog m_Current;

      string m_PreviousTag;

      // Display priority
      protected override int Order
      {
         get
         {
            return 5;
         }
      }

      // Convenience property to check for presence of dialog
      public bool HasDialog
      {
         get
         {
            return m_Current != null;
         }
      }

      // Currently active dialog
      public Dialog ActiveDialog
      {
         get
         {
            return m_Current;
         }
      }

      void Awake()
      {
         // The list exists only after Awake, so spawning or destroying dialogs before then would
         // fail.
         m_Dialogs = new List<Dialog>();
      }

      public Dialog Info()
      {
         return SpawnDialog<Dialog>(m_InfoDialog);
      }

      public Dialog InfoSpinner()
      {
         return SpawnDialog<Dialog>(m_InfoSpinnerDialog);
      }

      public DialogConfirm Confirm()
      {
         return SpawnDialog<DialogConfirm>(m_ConfirmDialog);
      }

      public DialogConfirm RateApp()
      {
         var d = Confirm();
         // The confirm buttons are given the "review-secondary" and "review-primary" keys instead
         // of their default texts.
         d.SetBtnSecondaryText("review-secondary");
         d.SetBtnPrimaryText("review-primary");
         return d;
      }

      public Dialog Locked()
      {
         var d = Info();
         d.SetTitle("locked");
         return d;
      }

      public void Loading(bool fadeLoading, Action callback)
      {
         // The fade flag and callback go to LoadingDialog.Show rather than back to the caller.
         SpawnDialog<LoadingDialog>(m_LoadingDialog).Show(fadeLoading, callback);
      }

      public void TrainingLoading(Action callback)
      {
         // The callback is attached to the Opened event and runs whenever that dialog raises it.
         SpawnDialog<Dialog>(m_TrainingLoadingDialog).Opened += callback;
      }

      public SalePackDialog SalePackDialog()
      {
         return SpawnDialog<SalePackDialog>(m_SalePackDialog);
      }

      public CurrencyDialog Currency()
      {
         return SpawnDialog<CurrencyDialog>(m_CurrencyDialog);
      }

      public MessageDialog Message()
      {
         return SpawnDialog<MessageDialog>(m_MessageDialog);
      }

      public QuestDialog Quest()
      {
         return SpawnDialog<QuestDialog>(m_QuestDialog);
      }

      public SponsorDialog Sponsors()
      {
         return SpawnDialog<SponsorDialog>(m_SponsorDialog);
      }

      public MatchHistoryDialog MatchHistory()
      {
         return SpawnDialog<MatchHistoryDialog>(m_HistoryDialog);
      }

      public TutorialDialog Tutorial(bool isCombat)
      {
         // Tutorial and Narrative clone the same prefab. SpawnDialog adds the requested component
         // when the prefab lacks it, so each returns a different component type on a similar
         // object.
         return SpawnDialog<TutorialDialog>(m_NormalSpeechDialog);
      }

      public TutorialCardDialog TutorialCard()
      {
         return SpawnDialog<TutorialCardDialog>(m_TutorialCardDialog);
      }

      public TutorialCollideDialog TutorialCollide()
      {
         return SpawnDialog<TutorialCollideDialog>(m_TutorialCollideDialog);
      }

      public OptionsDialog TutorialSettings()
      {
         return SpawnDialog<OptionsDialog>(m_TutorialSettingsDialog);
      }

      public NarrativeDialog Narrative()
      {
         return SpawnDialog<NarrativeDialog>(m_NormalSpeechDialog);
      }

      public Dialog Magazine()
      {
         // A MagazineDialog is spawned but returned as a plain Dialog.
         return SpawnDialog<MagazineDialog>(m_MagazineDialog);
      }

      public PlayerExpDialog PlayerExp()
      {
         return SpawnDialog<PlayerExpDialog>(m_PlayerExpDialog);
      }

      public TrainingExpDialog TrainingExp()
      {
         return SpawnDialog<TrainingExpDialog>(m_TrainingExpDialog);
      }

      public RewardDialog Reward()
      {
         return SpawnDialog<RewardDialog>(m_RewardDialog);
      }

      public RewardDialog VipReward()
      {
         // Uses the same component type as Reward, but cloned from a different prefab.
         return SpawnDialog<RewardDialog>(m_VipRewardDialog);
      }

      public PrizeDialog DeckReward()
      {
         return SpawnDialog<PrizeDialog>(m_DeckRewardDialog);
      }

      public SkillLevelDialog SkillLevel()
      {
         return SpawnDialog<SkillLevelDialog>(m_SkillLevelDialog);
      }

      public GatekeeperDialog LockedGatekeeper()
      {
         return SpawnDialog<GatekeeperDialog>(m_GatekeeperDialog);
      }

      public GateOverviewDialog GateOverview()
      {
         return SpawnDialog<GateOverviewDialog>(m_GateOverviewDialog);
      }

      public GateRewardDialog GateReward()
      {
         return SpawnDialog<GateRewardDialog>(m_GateRewardDialog);
      }

      public RankingLeagueDialog RankingLeague()
      {
         return SpawnDialog<RankingLeagueDialog>(m_RankingLeagueDialog);
      }

      public RankingPointsDialog RankingPoints()
      {
         return SpawnDialog<RankingPointsDialog>(m_RankingPointsDialog);
      }

      public RankingProvingDialog RankingProving()
      {
         return SpawnDialog<RankingProvingDialog>(m_RankingProvingDialog);
      }

      public ChallengeDialog ChallengeDialog()
      {
         return SpawnDialog<ChallengeDialog>(m_ChallengeDialog);
      }

      public AccountMergeDialog AccountMerge()
      {
         return SpawnDialog<AccountMergeDialog>(m_AccountMergeDialog);
      }

      public LoginDialog Login(Action onLoggedIn)
      {
         var d = SpawnDialog<LoginDialog>(m_LoginDialog);
         d.OnLoggedIn += onLoggedIn;
         return d;
      }

      public FriendDialog Friend()
      {
         return SpawnDialog<FriendDialog>(m_FriendDialog);
      }

      public SettingsDialog Settings()
      {
         return SpawnDialog<SettingsDialog>(m_SettingsDialog);
      }

      public PauseDialog Pause()
      {
         return SpawnDialog<PauseDialog>(m_PauseDialog);
      }

      public CreditsDialog Credits()
      {
         return SpawnDialog<CreditsDialog>(m_CreditsDialog);
      }

      public HelpDialog Help()
      {
         return SpawnDialog<HelpDialog>(m_HelpDialog);
      }

      public void NotEnoughFunds(EquippableVariant variant, TopBar topBar)
      {
         // Each item overload pulls out a product name and cost currency and forwards them to the
         // string overload.
         var product = variant.Product.Name;
         var currency = variant.Variation.Cost.Type;

         NotEnoughFunds(product, currency, topBar);
      }

      public void NotEnoughFunds(NicknameProduct nickname, TopBar topBar)
      {
         var product = nickname.Name;
         var currency = nickname.Cost.Type;

         NotEnoughFunds(product, currency, topBar);
      }

      public void NotEnoughFunds(TrainingSession session, TopBar topBar)
      {
         var product = session.Name;
         var currency = session.Cost.Type;

         NotEnoughFunds(product, currency, topBar);
      }

      public void NotEnoughFunds(string name, CurrencyType type, TopBar topBar)
      {
         // Wraps the top bar in a handler that opens its currency dialog for the missing currency
         // type.
         NotEnoughFunds(name, type, t => topBar.ShowCurrencyDialog(t));
      }

      public void NotEnoughFunds(string name, CurrencyType type, OpenCurrencyHandler onBuyMore)
      {
         // Passes the currency type to the supplied handler.
         onBuyMore.Invoke(type);
      }

      public bool HasCloseableDialog()
      {
         // False when no dialog is current.
         return m_Current != null && !Utilities.GetBaseTypes(m_Current.GetType(), true).Exists(t => UncloseableTypes.Contains(t));
      }

      public void CloseDialog(Action callback = null)
      {
         if (m_Current != null)
         {
            // The callback is attached to Closed before Close is called, so it runs when that
            // dialog raises Closed. With no current dialog, the callback is attempted immediately
            // instead.
            m_Current.Closed += callback;
            m_Current.Close();
         }
         else
         {
            callback.AttemptInvoke();
         }
      }

      public void DestroyDialog(Dialog dialog = null)
      {
         // A null argument means the current dialog.
         if (dialog == null)
         {
            dialog = m_Current;
         }

         // Evaluated before the dialog is destroyed. When no dialog is current and none is passed,
         // null equals null, so the reset branch still runs: the tag is cleared, the overlay is
         // hidden and any pending dialog is shown.
         var isCurrent = m_Current == dialog;

         // If dialog is not null destroy it and remove from list of pending dialogs
         if (dialog != null)
         {
            // Destroying a dialog that is not current only removes it from the pending list and
            // leaves the current one showing.
            m_Dialogs.Remove(dialog);
            dialog.Destroy();
            dialog = null;
         }

         // If destroyed dialog was the current one, remove knowledge about it
         if (isCurrent)
         {
            // Convert current tag back to previous tag and anchor overlay to previous tag
            PrefabSingleton<ButtonManager>.Instance.ClearCurrentTag();

            // Disable overlay
            m_Transform.SetActive(false);

            // Forget about current dialog
            m_Current = null;

            // Check for any pending dialogs and show last one on the chain (that will then update tag and overlay again)
            ShowNextDialog();
         }
      }

      public void PurgeDialogs()
      {
         // Create list of all dialogs currently open
         var dialogs = m_Dialogs.Clone();
         // The current dialog is appended last and may be null. A null entry survives the filter,
         // and DestroyDialog(null) falls back to m_Current.
         dialogs.Add(m_Current);

         // Remove all loading dialogs from list as we want to leave the loading screen up
         dialogs.RemoveAll(d => d is LoadingDialog);

         // Destroy all remaining dialogs
         dialogs.ForEach(d => DestroyDialog(d));
      }

      T SpawnDialog<T>(GameObject prefab) where T : Dialog
      {
         // Create dialog and attach to current transform
         var dialog = Utilities.Clone(prefab);
         // Passing false keeps the prefab's local layout instead of preserving its world position.
         dialog.GetRect().SetParent(m_Transform, false);

         // Add component (of type T) to dialog if not already present
         var content = dialog.GetComponent<T>();
         if (content == null)
         {
            content = dialog.AddComponent<T>();
         }

         // If game currently paused using Time.timeScale, override animation mode
         // to update according to realtime, not game time
         if (Time.timeScale == 0f)
         {
            // At a time scale of 0, scaled-time animations would never advance, so the dialog is
            // switched to unscaled time.
            content.SetUpdateMode(AnimatorUpdateMode.UnscaledTime);
         }

         // Inject dialog into current hierarchy
         ShowNewDialog(content);

         // Show dialog immediately if it's set to auto-show
         if (content.AutoPlay)
         {
            // Dialogs without auto-play are returned unshown, and the caller must show them.
            content.Show();
         }

         return content;
      }

      void ShowNewDialog(Dialog dialog)
      {
         if (m_Current != null)
         {
            // Convert previous tag to current tag
            m_Current.ClearTagRecursively("Dialog");
            // The previous dialog is untagged and queued so it can be resumed later.
            m_Dialogs.Add(m_Current);
         }

         // Enable overlay
         m_Transform.SetActive(true);

         // Temporarily assign current tag to dialog to make sure its components become active
         PrefabSingleton<ButtonManager>.Instance.SetCurrentTag("Dialog");
         dialog.SetTagRecursively("Dialog", "Untagged");
         // Removing it keeps a dialog that is resumed through ShowNextDialog from appearing twice,
         // both as current and as pending.
         m_Dialogs.Remove(dialog);
         m_Current = dialog;
      }

      void ShowNextDialog()
      {
         if (m_Current == null && m_Dialogs.Count > 0)
         {
            // The last entry is the most recently pushed. For example, if A, then B, then C are
            // spawned, destroying C shows B, and destroying B shows A.
            ShowNewDialog(m_Dialogs.Last());
         }
      }
   }
}
