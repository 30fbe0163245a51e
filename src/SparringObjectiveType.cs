namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Sparring objective types.
	/// </summary>
	public enum SparringObjectiveType
	{
		/// <summary>
		/// None is zero, the default for an objective with no condition.
		/// </summary>
		None,
		HealthValue,
		NoDamage,
		StaminaTotal,
		StaminaValue,
		//combat
		MovesUsed,
		DamageDefended,
		DamageBlocked,
		DamageDealt,
		OffenceHit,
		//secondary
		SecondaryValue,
		SecondaryTriggered
	}
}
