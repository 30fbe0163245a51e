namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Shop fighter state.
	/// </summary>
	public enum ShopFighterState
	{
		/// <summary>
		/// Idle is zero and the default. The other members are the equipment body regions in
		/// head-to-feet order.
		/// </summary>
		Idle,
		Head,
		Body,
		Arms,
		Hands1,
		Hands2,
		Legs,
		Feet
	}
}
