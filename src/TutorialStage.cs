/*
 * Lists tutorial stages from None, which is zero, through Complete in declaration order.
 */
namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tutorial stage types.
	/// </summary>
	public enum TutorialStage
	{
		None,
		CreateFighter,
		IntroFight,
		ChooseDisciplines,
		TrainingFight,
		TrainingReward,
		CareerFight,
		CareerReward,
		PurchaseEquipment,
		QuestReward,
		Complete
	}
}
