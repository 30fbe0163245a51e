/*
 * Shows the fighter's experience toward the next level on a progress bar, with the level numbers,
 * an exp counter and, when the next level grants one, a max-health or max-stamina reward. Awake
 * copies the global fighter's level and exp into a separate local state, so animating the bar
 * moves only that copy, while AwardExpToFighter switches to the global state itself.
 * UpdateLevelInfo looks up the next level, and a null result means max level, which swaps the main
 * view for the max-level view. AnimateExp fills the bar and, on reaching the threshold, raises
 * LevelUp with a continuation that refreshes and animates the leftover exp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class PlayerExpBar : MonoBehaviour, IExpBar
	{
		[SerializeField]
		Sprite m_HealthIcon;
		[SerializeField]
		Sprite m_StaminaIcon;

		ProgressBar m_ExpBar;

		RectTransform m_RectMain;
		RectTransform m_RectMax;

		RectTransform m_Reward;
		Image m_ImgReward;
		Text m_TxtReward;

		Text m_TxtPrevLvl;
		Text m_TxtNextLvl;

		Text m_TxtExp;

		FighterState m_State;
		FighterLevel m_Level;

		public int Exp 
		{
			get 
			{
				return m_State.Exp;
			}
		}

		/// <summary>
		/// Handlers receive a continuation, and the animation carries on only when a handler calls
		/// it; the default handler ignores it.
		/// </summary>
		public event Action<Action> LevelUp = (Action arg) => {	};

		void Awake()
		{
			m_ExpBar = GetComponentInChildren<ProgressBar>();
			m_ExpBar.UpdatedValue += OnUpdatedExp;

			m_RectMax = transform.FindRect("MaxLevel");
			m_RectMain = transform.FindRect("Main");

			m_Reward = m_RectMain.FindRect("Reward");
			m_ImgReward = m_Reward.FindComponent<Image>("ImgIcon");
			m_TxtReward = m_Reward.FindComponent<Text>("Txt");


			m_TxtPrevLvl = m_RectMain.FindComponent<Text>("Level/TxtPrev");
			m_TxtNextLvl = m_RectMain.FindComponent<Text>("Level/TxtNext");
			m_TxtExp = m_RectMain.FindComponent<Text>("Exp/Txt");

			m_State = new FighterState();
			// Level is forced first and the saved exp added on top, rebuilding the fighter's
			// position within that level.
			m_State.ForceLevel(GameState.Fighter.State.Level);
			m_State.AddExp(GameState.Fighter.State.Exp);

			UpdateLevelInfo();

		}

		public void AwardExpToFighter ( int exp )
		{
			// From here m_State is the shared game state, so later AddExp calls here and in
			// AnimateExp change the fighter itself.
			m_State = GameState.Fighter.State;
			UpdateLevelInfo();

			// A null next level means max level, where no exp is added.
			if (m_Level != null) {
				m_State.AddExp(exp);
				// Looks up the next level again against the level after AddExp.
				UpdateLevelInfo();
			}
		}

		public void Refresh()
		{
			// The main and max-level views are exclusive, chosen by whether a next level exists.
			m_RectMain.SetActive(m_Level != null);
			m_RectMax.SetActive(m_Level == null);

			if (m_Level != null) {
				m_TxtNextLvl.text = (m_State.Level + 1).ToString (2);
				m_TxtPrevLvl.text = m_State.Level.ToString(2);

				// The bar's maximum is the exp the next level needs, and it then moves up to the
				// current exp.
				m_ExpBar.SetMax(m_Level.Exp);
				m_ExpBar.IncreaseTo(m_State.Exp);

				var rewardTypes = new List<RewardType>() {
					RewardType.MaxHealth, RewardType.MaxStamina
				};

				// Only the first max-health or max-stamina reward of the level is shown.
				var reward = m_Level.Rewards.Find(r => rewardTypes.Contains(r.Type));
				m_Reward.SetActive(reward != null);

				if (reward != null) {

					m_ImgReward.sprite = GetRewardIcon(reward);

					// The key comes from the lowercased enum name, so MaxHealth gives
					// "reward-maxhealth".
					var text = "reward-" + reward.Type.ToString().ToLower();
					m_TxtReward.LocaliseText(text, reward.GetInt());
				}
			}
		}

		public void AnimateExp ( int exp, Action callback )
		{
			if (m_Level == null) {
				callback.AttemptInvoke();
				return;
			}

			// -1 means no level-up; zero or more is the overflow carried into the next level. With
			// 80 of 100 exp and 50 awarded: total 130, extra 30, so the bar fills by 20, LevelUp
			// fires, and 30 is animated on the new level. Landing exactly on 100 gives extra 0 and
			// still levels up.
			int extra = -1;
			int totalExp = m_State.Exp + exp;
			if (totalExp >= m_Level.Exp) {
				extra = totalExp - m_Level.Exp;
				exp -= extra;
			}

			m_State.AddExp(exp);

			if (exp > 0) {
				PrefabSingleton<SFXManager>.Instance.PlayUISfx(UISfx.Xp);
			}

			m_ExpBar.IncreaseBy(exp, 1, 0, () => {

				PrefabSingleton<SFXManager>.Instance.StopXpCounter();

				if (extra >= 0) {

					PrefabSingleton<SFXManager>.Instance.PlayUISfx(UISfx.Level);

					// The continuation moves to the new level, redraws, and recurses with the
					// leftover; at max level the recursion's first check runs the callback.
					LevelUp(() => {
						UpdateLevelInfo();
						Refresh();
						AnimateExp(extra, callback);
					});

				} else {
					callback.AttemptInvoke();
				}
			});
		}

		public void StopAnimating()
		{
			PrefabSingleton<SFXManager>.Instance.StopXpCounter();
			m_ExpBar.StopAllTweens();
		}

		void UpdateLevelInfo()
		{
			m_Level = Data.Instance.Fighter.GetLevelInfo(m_State.Level + 1);
		}

		Sprite GetRewardIcon ( Reward reward )
		{
			switch (reward.Type) {
				case RewardType.MaxHealth:
					return m_HealthIcon;
				case RewardType.MaxStamina:
					return m_StaminaIcon;
				default:
					return null;
			}
		}

		/// <summary>
		/// Receives the bar's tweened value, so the counter follows the animation.
		/// </summary>
		void OnUpdatedExp ( float exp )
		{
			if (m_Level != null) {
				m_TxtExp.text = exp.ToString("N0") + " / " + m_Level.Exp.ToString("N0");
			} else {
				m_TxtExp.text = "Max Level!";
			}
		}
	}
}
