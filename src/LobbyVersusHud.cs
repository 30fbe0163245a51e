using System;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// The screen where the user waits in a versus lobby: a tournament's, or the user's league's.
	/// </summary>
	public class LobbyVersusHud : HudController
	{
		#region Properties
		/// <summary>The lobby spawned last: the tournament's id, or the user's league when it is none.</summary>
		public static string Lobby { get; private set; }
		#endregion

		#region Methods
		/// <summary>Spawns the lobby of the tournament (of the user's league when null), then calls back to go to the screen.</summary>
		public static void SpawnLobby(Action callback, Tournament tournament = null)
		{
			Lobby = tournament != null ? tournament.Id : GameState.User.Leaderboard.LeagueId;
			callback.AttemptInvoke();
		}
		#endregion
	}
}
