/*
 * Names tutorial effect kinds, with None as the zero default; the Small, Big and Collide members
 * repeat a Stamina, Target and Value trio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tutorial.
	/// </summary>
	public enum TutorialFxType
	{
		None,
		SmallCard,
		SmallCardPerk,
		SmallStamina,
		SmallTarget,
		SmallValue,
		SmallPerk,
		BigStamina,
		BigTarget,
		BigValue,
		CollideStamina,
		CollideTarget,
		CollideValue,
		HealthPlayer,
		HealthOpponent,
		StaminaPlayer,
		StaminaOpponent,
		StaminaRegen,
		Currency,
		Quests,
		Lock,
		HardTab,
		SoftTab,
		CurrencyTab,
		Discipline,
		DeckMove,
		TrainingStars,
		TrainingReward,
		/// <summary>
		/// Stamina gain and loss each come in Top, Mid and Bot variants.
		/// </summary>
		StaminaGainTop,
		StaminaGainMid,
		StaminaGainBot,
		StaminaLossTop,
		StaminaLossMid,
		StaminaLossBot,
		HealthLossOpponent,
		HealthLossPlayer
	}
}
