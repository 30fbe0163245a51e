/*
 * Holds one leaderboard entry read from JSON. Rank is stored one-based. Fields that are missing
 * from the JSON keep their defaults, such as 0 for Rank.
 */
namespace LanbeTia.Unity.Mmaf
{
	using LanbeTia.Unity;
	using LanbeTia.Unity.Json;

	public class LeaderboardUser : IDeserialisable, IGameData
	{
		public string Id
		{ 
			get; private set; 
		}

		public string Username 
		{ 
			get; private set;
		}

		public int Rank
		{ 
			get; private set;
		}

		public int Points
		{ 
			get; private set; 
		}

		public string League 
		{ 
			get; private set; 
		}

		public int PercentRank
		{
			get; private set;
		}

		public void Deserialise(JsonObject json)
		{
			json.Try("id", obj => Id = obj.String);
			json.Try("username", obj => Username = obj.String);
			// A server rank of 0 becomes 1. Without a "rank" field, Rank stays 0, which
			// LeaderboardTile shows as a plain number.
			json.Try("rank", obj => Rank = obj.ParseInt(-1) + 1);
			json.Try("points", obj => Points = obj.ParseInt(0));
			json.Try("league", obj => League = obj.String);
			json.Try("percentile", obj => PercentRank = obj.Int);
		}
	}
}
