/*
 * Holds one league's point range, prizes and position, read from JSON. The position comes from the
 * first letter of the league id. Leagues built by Current and Fake carry only an id and an index,
 * so they have no prizes and zero point limits.
 */
namespace LanbeTia.Unity.Mmaf
{
	using System.Collections.Generic;
	using LanbeTia.Unity;
	using LanbeTia.Unity.Json;
	using UnityEngine;

	public class LeaderboardLeague : GameData, IDeserialisable
	{
		public List<Prize> Prizes
		{
			get; private set;
		}

		public int MinPoints
		{
			get; private set;
		}

		public int MaxPoints
		{
			get; private set;
		}

		public int Index
		{
			get; private set;
		}

		public override string Name => Singleton<Localiser>.Instance.Localise("leaderboardleague-name-" + Id);

		public LeaderboardLeague()
		{
			Prizes = new List<Prize>();
		}

		public void Deserialise(JsonObject json)
		{
			json.Try("league", obj => m_Id = obj.String);
			json.Try("min", obj => MinPoints = obj.ParseInt(0));
			json.Try("max", obj => MaxPoints = obj.ParseInt(0));
			json.Try("prizes", obj => Prizes = obj.ToList<Prize>());

			// A maximum above 10 is raised by one, so 500 becomes 501; 10 or less is kept as read.
			if (MaxPoints > 10)
				MaxPoints++;

			Index = GetLeagueIndex(Id);

			for (int i = 0; i < Prizes.Count; ++i)
			{
				if (!Prizes[i].IsValid)
				{
					Debug.LogError("Prize " + i + " was not valid - " + json);
					Prizes[i] = null;
				}
			}

			// Invalid prizes are nulled inside the loop and then removed in one pass, so indices
			// stay stable while the loop runs.
			Prizes.RemoveAll(p => p == null);
		}

		public static int GetLeagueIndex(string id)
		{
			// Only the first character counts: "a" gives 0, "e" gives 4 and "ab" also gives 0.
			return id[0] - 'a';
		}

		public static LeaderboardLeague Current()
		{
			return FakeLeague(GameState.User.Leaderboard.LeagueId);
		}

		public static LeaderboardLeague Fake()
		{
			return FakeLeague("e");
		}

		private static LeaderboardLeague FakeLeague(string id)
		{
			return new LeaderboardLeague { Index = GetLeagueIndex(id), m_Id = id };
		}
	}
}
