/*
 * Names tutorial areas, numbered from zero in declaration order, so reordering renumbers them.
 */
namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tutorial areas.
	/// </summary>
	public enum TutorialArea
	{
		DisciplineSelect,
		SessionSelect,
		Achievements,
		Rankings,
		Store,
		Profile,
		QuickFight,
		TournamentFight,
		Fight
	}
}
