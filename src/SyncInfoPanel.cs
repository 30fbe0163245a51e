/*
 * Fills a summary of a profile: last played, active fighter name, level, experience and the two
 * currencies. The two-profile overload compares each shown value with the other profile and
 * colours it white when equal and red when different. The single-profile overload shows the same
 * fields as plain text. OnBtnPressed forwards a click through BtnPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class SyncInfoPanel : MonoBehaviour
	{
		Text m_TxtLastPlayed;
		Text m_TxtFighterName;
		Text m_TxtLevel;
		Text m_TxtExp;
		Text m_TxtSoft;
		Text m_TxtHard;

    public event Action BtnPressed = () => {};

    private void Awake()
		{
			m_TxtLastPlayed = transform.FindComponent<Text>("LastPlayed/Txt");
			m_TxtFighterName = transform.FindComponent<Text>("FighterName/Txt");
			m_TxtLevel = transform.FindComponent<Text>("Level/Txt");
			m_TxtExp = transform.FindComponent<Text>("Exp/Txt");
			m_TxtSoft = transform.FindComponent<Text>("Coins/Txt");
			m_TxtHard = transform.FindComponent<Text>("Cash/Txt");
		}

		public void Initialise(UserProfile me, UserProfile other)
		{
			// Date and time of day are compared separately: the same day at another time gives a
			// white date and a red time.
			string lastPlayedTime = me.LastPlayed.ToShortTimeString().Recolour(GetColour(me.LastPlayed.TimeOfDay, other.LastPlayed.TimeOfDay));
			string lastPlayedDate = me.LastPlayed.ToShortDateString().Recolour(GetColour(me.LastPlayed.Date, other.LastPlayed.Date));

			m_TxtLastPlayed.LocaliseText("dialog-account-sync-last-played", lastPlayedDate, lastPlayedTime);

			bool otherHasFighter = other.ActiveFighter != null;
			bool meHasFighter = me.ActiveFighter != null;

			if (meHasFighter)
			{
				// If only this profile has a fighter, its name, level and experience are all red;
				// the other profile's State is read only when it has a fighter.
				Color nameColour = otherHasFighter ? Color.white : Color.red;
				m_TxtFighterName.text = me.ActiveFighter.Name.Recolour(nameColour);

				// Level and xp
				Color expColour = otherHasFighter ? GetColour(me.ActiveFighter.State.Exp, other.ActiveFighter.State.Exp) : Color.red;
				Color levelColour = otherHasFighter ? GetColour(me.ActiveFighter.State.Level, other.ActiveFighter.State.Level) : Color.red;
	

				m_TxtExp.LocaliseText("dialog-account-sync-exp", me.ActiveFighter.State.Exp.ToString("N0").Recolour(expColour));
				m_TxtLevel.LocaliseText("dialog-account-sync-level", me.ActiveFighter.State.Level.ToString(2).Recolour(levelColour));
			}
			else
			{
				// With no fighter here, level and experience are cleared whatever the other
				// profile holds.
				m_TxtFighterName.LocaliseText("dialog-account-sync-no-fighter");
				m_TxtLevel.text = string.Empty;
				m_TxtExp.text = string.Empty;
			}

			// Currency
			Color softColour = GetColour(me.Soft.Current, other.Soft.Current);
			Color hardColour = GetColour(me.Hard.Current, other.Hard.Current);

			m_TxtSoft.LocaliseText("dialog-account-sync-coins", me.Soft.Current.ToString("N0").Recolour(softColour));
			m_TxtHard.LocaliseText("dialog-account-sync-cash", me.Hard.Current.ToString("N0").Recolour(hardColour));
		}

		/// <summary>
		/// Used when there is nothing to compare against: same fields, no colouring.
		/// </summary>
		public void Initialise(UserProfile me)
		{
			m_TxtLastPlayed.LocaliseText("dialog-account-sync-last-played", me.LastPlayed.ToShortDateString(), me.LastPlayed.ToShortTimeString());

			if (me.ActiveFighter != null)
			{
				m_TxtFighterName.text = me.ActiveFighter.Name;
				m_TxtLevel.LocaliseText("dialog-account-sync-level", me.ActiveFighter.State.Level.ToString(2));
				m_TxtExp.LocaliseText("dialog-account-sync-exp", me.ActiveFighter.State.Exp.ToString("N0"));
			}
			else
			{
				m_TxtFighterName.LocaliseText("dialog-account-sync-no-fighter");
				m_TxtLevel.text = string.Empty;
				m_TxtExp.text = string.Empty;
			}

			m_TxtSoft.LocaliseText("dialog-account-sync-coins", me.Soft.Current.ToString("N0"));
			m_TxtHard.LocaliseText("dialog-account-sync-cash", me.Hard.Current.ToString("N0"));
		}

    public void OnBtnPressed(Interaction eventData)
    {
      BtnPressed.AttemptInvoke();
    }

		private static Color GetColour<T>(T value1, T value2)
		{
			// The default comparer compares value types such as DateTime, TimeSpan and numbers by
			// value.
			return EqualityComparer<T>.Default.Equals(value1, value2) ? Color.white : Color.red;
		}
	}
}
