namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// A distinction shown on the leaderboards (a win streak, the crowd's favour, health kept): its
	/// type, the value it stands for and whether the user has earned it.
	/// </summary>
	public class LeaderboardAccolade
	{
		#region Constructors
		public LeaderboardAccolade(LeaderboardAccoladeType type, int value, bool earned)
		{
			Type = type;
			Value = value;
			Earned = earned;
		}
		#endregion

		#region Properties
		public LeaderboardAccoladeType Type { get; private set; }
		public int Value { get; private set; }
		public bool Earned { get; private set; }
		#endregion

		#region Methods
		/// <summary>The localised line of the type ("leaderboard-accolade-streak"...) with the value.</summary>
		public string GetSummary()
		{
			return Type.ToLocalisedString(Value);
		}
		#endregion
	}
}
