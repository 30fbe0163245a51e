/*
 * Shows a tournament's countdown, with a title localised by its status. Initialise sets the title
 * and builds a timer from the tournament; when the timer completes, Initialise runs again so the
 * title and timer follow the new status. Update ticks the timer, writes the time left and hides
 * the time text when there is no timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class TournamentTimer : MonoBehaviour
	{
		Text m_TxtTimerTitle;
		Text m_TxtTimer;
		Timer m_Timer;

		Tournament m_Tournament;

		void Awake()
		{
			m_TxtTimerTitle = transform.FindComponent<Text>("TxtTitle");
			m_TxtTimer = transform.FindComponent<Text>("TxtTime");
		}

		void OnEnable()
		{
			// Rebuilds the timer when enabled again after having been set up.
			if (m_Timer != null && m_Tournament != null) {
				Initialise(m_Tournament);
			}
		}

		void Update()
		{
			if (m_Timer != null) {
				m_Timer.Update(Time.deltaTime);

				TimeSpan ts = m_Tournament.GetActiveTime().Value - Game.Time;
				// Beyond a day, the day count is shown rounded up: 2 days 3 hours left shows 3.
				if (ts.TotalDays > 1) {
					m_TxtTimer.LocaliseText("timer-highest-days", ts.Days + 1);
				} else {
					string time = ts.ToString(@"hh\:mm\:ss");
					// Once the active time has passed the span is negative, so zeros are shown
					// instead.
					if (m_Tournament.GetActiveTime().Value <= Game.Time) {
						time = "00:00:00";
					}

					m_TxtTimer.text = time;
				}
			}

			m_TxtTimer.SetActive(m_Timer != null);
		}

		public void Initialise ( Tournament tournament )
		{
			string status = tournament.Status.ToString().ToLower();
			var key = "rankings-tournament-timer-title-" + status;

			m_TxtTimerTitle.LocaliseText(key);

			RecreateTimer(tournament);

			m_Tournament = tournament;
		}

		void RecreateTimer(Tournament tournament)
		{
			m_Timer = tournament.CreateCountdownTimer(OnTimerComplete);
			if (m_Timer != null) {
				m_Timer.Toggle(true);
			}
		}

		void OnTimerComplete()
		{
			Initialise(m_Tournament);
		}
	}
}
