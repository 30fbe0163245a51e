/*
 * A selectable tile that shows a tournament's countdown timer and a picture chosen by its image
 * id; selecting the tile also toggles its effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class TournamentTile : Tile<Tournament>
	{
		TournamentTimer m_Timer;
		Image m_Icon;

		[SerializeField]
		List<Sprite> tournamentImages;

		protected override void Awaken()
		{
			base.Awaken();
			m_Timer = m_Transform.FindComponent<TournamentTimer>("Timer");
			m_Icon = m_Transform.FindComponent<Image>("ImgIcon");
		}

		protected override void PopulateWith(Tournament data)
		{
			m_Timer.Initialise(data);
			SetTournamentIcon (data.m_ImageId);
		}
			
		public override void ToggleSelected (bool state)
		{
			base.ToggleSelected (state);
			ToggleFx(state);
		}

		/// <summary>
		/// Compares sprite names with the lowercased id, so names must be lower case to match; a
		/// null or unmatched id falls back to the first sprite, so the list needs at least one.
		/// </summary>
		void SetTournamentIcon(string iconName)
		{
			Sprite icon = null;

			if (iconName != null) {
				icon = tournamentImages.Find (img => img.name == iconName.ToLower ());
			}

			if (icon != null) {
				m_Icon.sprite = icon;
			} else {
				m_Icon.sprite = tournamentImages [0];
			}
		}
	}
}
