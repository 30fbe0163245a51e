/*
 * Spawns short UI effects for a fight's heads-up display. Each public call picks a prefab and a
 * sprite, or a damage number, from serialized fields, clones the prefab under this object's
 * RectTransform and plays it. SpawnEffect adds every clone to m_FxActive, and each effect's
 * completion callback removes it again, so the list holds the effects still running, which
 * MurderAllFx stops. PlayFxForTurn chooses per exchange between a secondary image, a praise
 * message or a hit/blocked message. Combo secondaries go through DealWithCombos, whose per-skill
 * state lives in m_ComboCount and is reset by ClearCombos.
 */
using LanbeTia.Unity.Mmaf;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CombatHudEffects : MonoBehaviour
    {
        [SerializeField]
        private SecondarySprites m_SecondaryImages;

        [SerializeField]
        private List<Sprite> m_ComboImages;

        [SerializeField]
        private List<Sprite> m_PositiveMessages;

        [SerializeField]
        private List<Sprite> m_TurnImages;

        [SerializeField]
        private WinSprites m_ResultImages;

        [SerializeField]
        private Sprite m_FightImage;

        [SerializeField]
        private Sprite m_LoseImage;

        [SerializeField]
        private Sprite m_WinImage;

        [SerializeField]
        private Sprite m_TrainingWinner;

        [SerializeField]
        private Sprite m_SubmissionMinigameImage;

        [SerializeField]
        private Sprite m_KnockoutMinigameImage;

        [SerializeField]
        private Sprite m_BlockedImage;

        [SerializeField]
        private Sprite m_HitImage;

        [SerializeField]
        private GameObject m_FxDamageDefenceRight;

        [SerializeField]
        private GameObject m_FxDamageOffenceRight;

        [SerializeField]
        private GameObject m_FxDamageDefenceLeft;

        [SerializeField]
        private GameObject m_FxDamageOffenceLeft;

        [SerializeField]
        private GameObject m_FxMessageRight;

        [SerializeField]
        private GameObject m_FxMessageLeft;
        
        [SerializeField]
        private GameObject m_FxMessage;
        
        [SerializeField]
        private GameObject m_FxSecondaryRight;

        [SerializeField]
        private GameObject m_FxSecondaryLeft;
        
        [SerializeField]
        private GameObject m_FxMinigame;

        [SerializeField]
        private GameObject m_FxWin;

        [SerializeField]
        private GameObject m_FxShow;

        [SerializeField]
        private GameObject m_FxLarge;

        /// <summary>
        /// Keyed by skill id: -1 means the first combo roll for that skill failed, so it shows no
        /// combo image; 0 or more counts its combo images. It stays null until ClearCombos runs, so
        /// ClearCombos must be called before a combo secondary reaches DealWithCombos.
        /// </summary>
        private Dictionary<string, int> m_ComboCount;

        private RectTransform m_Parent;

        private List<UiEffect> m_FxActive;

        /// <summary>
        /// The effect list and parent are created here, and spawning an effect before Awake would
        /// hit a null list.
        /// </summary>
        private void Awake()
        {
            m_Parent = transform.ToRect();
            m_FxActive = new List<UiEffect>();
        }

        public void MurderAllFx()
        {
            m_FxActive.ForEach(fx => fx.Stop());
        }

        public void ClearCombos()
        {
            m_ComboCount = new Dictionary<string, int>();
        }

        public void PlayFxForTurn(ExchangeHolder holder, MoveWinnerInfo result)
        {
            // This is read up front but only the praise branch below uses it.
            int defenceDamageValue = holder.Result.GetDefenseDamage();

            if (result.Winner.HasActiveSecondary())
            {
                SecondaryType type = result.Winner.Secondary.Attribute;

                // The left-side prefab is used when the player won, the right-side one otherwise.
                GameObject fxPrefab = result.PlayerHasWon ? m_FxSecondaryLeft :  m_FxSecondaryRight;

                //Special string handling for combos cus they're weird
                if (!DealWithCombos(fxPrefab, result.Winner))
                {
                    // Execution reaches here for non-combo secondaries and for combos whose first
                    // roll failed. Those combos fall through to the generic Combo image below,
                    // while Standup, Reinforce and Overload show nothing at all.
                    if (type == SecondaryType.Standup || type == SecondaryType.Reinforce || type == SecondaryType.Overload)
                    {
                        return;
                    }

                    PlayFxWithSprite(fxPrefab, m_SecondaryImages.GetImage(type));
                }
            }
            else if (result.PlayerHasWon && result.PlayerOffence && defenceDamageValue >= 5)
            {
                // Praise is shown only when the player won while attacking and the defence damage
                // is 5 or more. For example, 5 qualifies, but 4 falls to the hit/blocked branch.
                Sprite sprite = m_PositiveMessages.GetRandom();
                PlayFxWithSprite(m_FxMessage, sprite);
            }
            else
            {
                // Hit is shown when the outcome matches the player's role, otherwise Blocked. A
                // player who wins attacking or loses defending gets Hit; one who wins defending or
                // loses attacking gets Blocked.
                Sprite message = (result.PlayerHasWon == result.PlayerOffence) ? m_HitImage : m_BlockedImage;
                GameObject fxPrefab = result.PlayerHasWon ? m_FxMessageLeft : m_FxMessageRight;
                
                PlayFxWithSprite(fxPrefab, message);
            }
        }

        public void PlayDamageFx(bool offence, bool leftWon, int value)
        {
            // The defence pair is listed right-then-left and leftWon picks B. So offence with
            // leftWon gives OffenceRight, offence otherwise gives OffenceLeft, defence with
            // leftWon gives DefenceLeft, and defence otherwise gives DefenceRight.
            Tuple<GameObject, GameObject> posRows = Tuple.Create(m_FxDamageOffenceLeft, m_FxDamageOffenceRight);
            Tuple<GameObject, GameObject> negRows = Tuple.Create(m_FxDamageDefenceRight, m_FxDamageDefenceLeft);

            Tuple<GameObject, GameObject> prefabs = offence ? posRows : negRows;
            GameObject prefab = leftWon ? prefabs.B : prefabs.A;

            UiEffect fx = SpawnEffect<UiEffect>(prefab);

            // Every Text under the spawned effect shows the same number.
            List<Text> texts = fx.GetComponentsInChildren<Text>().ToList();
            texts.ForEach(txt => txt.text = value.ToString());

            // Removing the effect on completion keeps m_FxActive limited to running effects.
            fx.Play(() => m_FxActive.Remove(fx));
        }

        public void PlayFxForMinigame(SecondaryType type, System.Action callback)
        {
            // Only Submission and Knockout have an image; any other type plays nothing and the
            // callback is never invoked.
            if (type == SecondaryType.Submission)
            {
                PlayFxWithSprite(m_FxMinigame, m_SubmissionMinigameImage, callback);
            }
            else if (type == SecondaryType.Knockout)
            {
                PlayFxWithSprite(m_FxMinigame, m_KnockoutMinigameImage, callback);
            }
        }

        public void PlayFxResult(WinType type)
        {
            Sprite sprite = m_ResultImages.GetImage(type);

            // When the win type has a null sprite, no result banner is shown.
            if (sprite != null)
            {
                PlayFxWithSprite(m_FxLarge , sprite);
            }
        }

        public void PlayFxTurns(int turnsLeft)
        {
            // The turns-left value indexes the image list directly. With three images, 0 to 2 play
            // an image, while -1 or 3 play nothing.
            if (turnsLeft >= 0 && turnsLeft < m_TurnImages.Count)
            {
                PlayFxWithSprite(m_FxLarge, m_TurnImages[turnsLeft]);
            }
        }

        public void PlayFxFight()
        {
            PlayFxWithSprite(m_FxLarge, m_FightImage);
        }

        public void PlayFxForWinner(bool isWinner)
        {
            Sprite sprite = isWinner ? m_WinImage : m_LoseImage;

            PlayFxWithSprite(m_FxWin, sprite);
        }

        public void PlayFxForTraining(bool isWinner)
        {
            // Training shows a banner only for a win.
            if (isWinner)
            {
                PlayFxWithSprite(m_FxShow, m_TrainingWinner);
            }
        }

        private void PlayFxWithSprite(GameObject prefab, Sprite sprite, System.Action callback = null)
        {
            AnimationEffect fx = SpawnEffect<AnimationEffect>(prefab);

            fx.ReplaceSprite(sprite);
            // The caller's callback runs when the animation finishes, before the effect is dropped
            // from the active list.
            fx.Play(() =>
            {
                callback.AttemptInvoke();
                m_FxActive.Remove(fx);
            });
        }

        private bool DealWithCombos(GameObject prefab, Skill winner)
        {
            // Returns true only when it played a combo image; false tells PlayFxForTurn to use its
            // own handling.
            if (winner.Secondary.Attribute == SecondaryType.Combo)
            {
                string skillId = winner.Id.GetSkillId();

                if (!m_ComboCount.ContainsKey(skillId))
                {
                    // The first combo of a skill id is a coin flip that decides whether that skill
                    // shows combo images until ClearCombos. Heads stores 0 and shows image 0;
                    // tails stores -1, and that skill never enters the counting branch again.
                    if (Utilities.GetRandomBool())
                    {
                        m_ComboCount.Add(skillId, 0);
                        PlayFxWithSprite(prefab, m_ComboImages[0]);
                        return true;
                    }
                    else
                    {
                        m_ComboCount.Add(skillId, -1);
                    }
                }
                else if (m_ComboCount[skillId] >= 0)
                {
                    // Each later combo raises the stored count, e.g. from 0 to 1 on the second,
                    // and the count is passed through Clamp against the image list before
                    // indexing.
                    m_ComboCount[skillId]++;
                    int count = m_ComboCount[skillId].Clamp(m_ComboImages);
                    PlayFxWithSprite(prefab, m_ComboImages[count]);
                    return true;
                }
            }

            return false;
        }

        private T SpawnEffect<T>(GameObject prefab) where T : UiEffect
        {
            var fx = Utilities.Clone<T>(prefab);
            // Parenting with worldPositionStays false keeps the prefab's local layout relative to
            // this HUD rather than its world placement.
            fx.GetRect<T>().SetParent(m_Parent, false);
            m_FxActive.Add(fx);

            return fx;
        }
    }
}
