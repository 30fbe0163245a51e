/*
 * Shows the first tournament in the inherited m_Tournaments list: title, currency prize per rank,
 * join cost, a countdown summary, enter buttons and a warning about why the fighter can't join.
 * Show makes every cost and button group active, then RefreshPanel hides all but the group named
 * after the number of join currencies. Update runs every frame, enabling the enter buttons only
 * for a running, joinable tournament, and once its active time has passed it fetches the
 * tournaments again. An empty result raises LeaveTournament; otherwise the panel is rebuilt.
 * OnBtnEnter pays, joins and raises ShowLeaderboard when entry is confirmed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class TournamentOverviewPanel : RankingsPanel
	{
		List<TournamentRewardItem> m_Rewards;
		List<TournamentCostItem> m_Costs;
		List<RectButton> m_BtnsEnter;
		List<RectTransform> m_CostsRect;
		
		Text m_TxtSummary;
		Text m_TxtTitle;
		Text m_TxtWarning;
		Tournament currentTournament;

		public event Action ShowLeaderboard = () => { };
		public event Action LeaveTournament = () => { };

		/// <summary>
		/// Stops overlapping refetches; it is cleared one second after a fetch returns.
		/// </summary>
		bool m_IsCheckingMatch;

		protected override void Awake()
		{
			base.Awake();

			m_Rewards = m_Transform.FindComponents<TournamentRewardItem>("Rewards");
			m_CostsRect = m_Transform.FindComponents<RectTransform>("Cost");
			m_BtnsEnter = m_Transform.FindComponents<RectButton>("Enter_Buttons");

			m_TxtSummary =      m_Transform.FindComponent<Text>("TxtSummary");
			m_TxtTitle =		m_Transform.FindComponent<Text>("TxtTitle");
			m_TxtWarning =		m_Transform.FindComponent<Text>("TxtWarning");
		}

		void Update()
		{
			// RefreshPanel and OnBtnEnter read m_Tournaments[0] without checking, so they rely on
			// the list being non-empty.
			if (m_Tournaments.Count > 0) {

				currentTournament = m_Tournaments[0];
				TournamentStatus status = currentTournament.Status;

				foreach (var button in m_BtnsEnter) {
					button.Toggle(status == TournamentStatus.Running && currentTournament.CanJoin());
				}

				string countdown = string.Empty;
				DateTime? active = currentTournament.GetActiveTime();
				if (active != null) {

					countdown = GetCountdownValue(active);

					// Need to refresh potentially closed tournaments (ex: latent finishers)
					if (active.Value < Game.Time && !m_IsCheckingMatch) {
						m_IsCheckingMatch = true;
						GetTournaments(() => {

							// A destroyed Unity object compares equal to null, so if the panel was
							// destroyed during the fetch the callback returns without touching it.
							if ( this != null ) {
								this.WaitFor(1f, () => {
									if ( this != null ) {
										m_IsCheckingMatch = false;
									}
								});
							}
							else return;

							if (m_Tournaments.Count == 0) {
								LeaveTournament.AttemptInvoke();
							}
							else {
								RefreshPanel();
							}
						});
					}
				}

				// Status Running gives the key ending "-running"; the countdown stays empty when
				// there is no active time.
				string key = "rankings-tournament-timer-summary-" + status.ToString().ToLower();
				m_TxtSummary.LocaliseText(key, countdown);
				SetImpedimentWarningText();

				// The warning is shown only while the tournament runs and the fighter can't join.
				m_TxtWarning.transform.SetActive( !currentTournament.CanJoin() && status == TournamentStatus.Running);
			}
		}


		public override void Show ( TransitionDirection direction, Action callback )
		{
			base.Show(direction, callback);

			// Everything is made active again so each refresh starts from the full set before
			// hiding.
			m_BtnsEnter.SetAllActive(true);
			m_CostsRect.SetAllActive(true);

			RefreshPanel();
		}

		void RefreshPanel()
		{
			CurrencyListSprites.ClearIndices();

			var tournament = m_Tournaments[0];
			
			// Items run from the last down, with rank = Count - i, so with three items item 2
			// shows rank 1 and item 0 shows rank 3.
			for (int i = m_Rewards.Count-1; i >= 0; --i) {
				int index = m_Rewards.Count-i;
				var rewards = tournament.GetReward(index);
				// Only the currency prize is shown; a rank without one shows no reward item.
				Prize prize = rewards.Prizes.Find (p => p.Reward.IsCurrency ());
				m_Rewards[i].SetActive(prize != null);
				if (prize != null) m_Rewards[i].Initialise(prize.Reward, index);
			}
			
			// Cost
			if (tournament.JoinCost.Count > 0) {

				int currencyNum = m_Tournaments[0].JoinCost.Count;

				// Groups are named by currency count: with two join currencies only objects named
				// "2" stay active.
				m_BtnsEnter.FindAll (item => item.name != currencyNum.ToString ()).SetAllActive (false);
				m_CostsRect.FindAll (item => item.name != currencyNum.ToString ()).SetAllActive (false);

				// Cost items are found under "Cost/2" for two currencies, one item for each cost
				// entry.
				m_Costs = m_Transform.FindComponents<TournamentCostItem> ("Cost/" + currencyNum);
				for (int i = 0; i < tournament.JoinCost.Count; ++i) {
					m_Costs [i].Initialise (tournament.JoinCost [i]);
				}
			} else {
				// A free tournament shows only the button named "0" and no cost group.
				m_BtnsEnter.SetAllActive (false);
				m_BtnsEnter.Find (item => item.name == "0").SetActive (true);
				m_CostsRect.SetAllActive (false);
			}

			m_TxtTitle.text = tournament.Name;
		}

		/// <summary>
		/// Joins the nonzero parts of the time left with localised unit words, so 1 day, 0 hours
		/// and 5 minutes left gives "1 days 5 minutes " with a trailing space; no time left gives
		/// an empty string.
		/// </summary>
		string GetCountdownValue ( DateTime? countdown)
		{
			string result = String.Empty;

			if (countdown.Value.TimeRemaining().Days > 0) {
				result += countdown.Value.TimeRemaining().Days + " " + Localiser.Instance.Localise("days") + " ";
			}

			if (countdown.Value.TimeRemaining().Hours > 0) {
				result += countdown.Value.TimeRemaining().Hours +  " " + Localiser.Instance.Localise("hours") + " ";
			}

			if (countdown.Value.TimeRemaining().Minutes > 0) {
				result += countdown.Value.TimeRemaining().Minutes +  " " + Localiser.Instance.Localise("minutes") + " ";
			}

			if (countdown.Value.TimeRemaining().Seconds > 0) {
				result += countdown.Value.TimeRemaining().Seconds +  " " + Localiser.Instance.Localise("seconds");
			}

			return result;
		}

		/// <summary>
		/// Picks a warning from the fighter's current impediment, with the level limit filled in
		/// where one applies; any other impediment leaves the text as it was.
		/// </summary>
		void SetImpedimentWarningText()
		{
			string key = string.Empty;
			int level;

			if (GameState.Fighter.TournamentImpediment == TournamentRequirement.MinLevel) {

				level = currentTournament.minLevelRequired;

				key = "rankings-tournament-level-min";

				m_TxtWarning.LocaliseText (key, level);
			
			} else if (GameState.Fighter.TournamentImpediment == TournamentRequirement.MaxLevel) {

				level = currentTournament.maxLevelPermited;

				key = "rankings-tournament-level-max";

				m_TxtWarning.LocaliseText (key, level);
			
			} else if (GameState.Fighter.TournamentImpediment == TournamentRequirement.Vip) {

				key = "rankings-tournament-vip";
				m_TxtWarning.LocaliseText (key);
			
			} else if (GameState.Fighter.TournamentImpediment == TournamentRequirement.Currency) {

				key = "rankings-tournament-currency";
				m_TxtWarning.LocaliseText (key);
			}
		}

		public void OnBtnEnter ( Interaction eventData )
		{
			// Input stays off until the join request succeeds or fails.
			PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

			var tournament = m_Tournaments[0];
			// The cost is paid before the join request is sent.
			tournament.PayToJoin();

			Kimura.Instance.JoinTournament(tournament, () => {

				PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
				
				// Entry is confirmed by checking the user's entered tournaments, not by the
				// success callback alone.
				if (GameState.User.Tournaments.HasEntered(tournament.Id)) {

					MMAFAnalytics.OsTournament( tournament.Id );
					MMAFAnalytics.Instance.Tournament( "joined", tournament.Name, tournament.Season );

					ShowLeaderboard.AttemptInvoke();
				}

			}, () => {

				// Failed
				PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
			});
		}
	}
}
