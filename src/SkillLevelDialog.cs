using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Shows cards for a skill that has just levelled up, animating from the previous level to the
    /// current one.
    /// </summary>
    public class SkillLevelDialog : PrizeDialog
    {
        [SerializeField]
        private GameObject m_SkillPrefab;

        private List<SkillTile> m_SkillTiles;

        private AnimationPlayer m_CardAnimation;
        private RectTransform m_RectReward;

        /// <summary>
        /// One increment from Begin, one when all tiles have loaded, and one when the card
        /// animation finishes.
        /// </summary>
        protected override int TaskCount { get { return 3; } }

        private Skill m_Skill;
        private int m_Level;

        protected override void Awake()
        {
            base.Awake();

            m_RectReward = m_RectRoot.FindRect("Reward");
            m_CardAnimation = m_RectReward.GetComponent<AnimationPlayer>();
        }

        public void Initialise(Skill skill)
        {
            int currentLevel = skill.GetCurrentLevel();

            // Revert to original level
            skill.SetLevel(currentLevel - 1);

            m_SkillTiles = new List<SkillTile>();

            // Customising of animation will be needed to support skilling up from and above level 3
            int count = (currentLevel + 1).Clamp(1, 3);

            // Set up a task waiting for each tile to load, and increment total
            // once they are all set up.
            var task = new Task(count, m_OpenedAndLoadedTask.Increment);

            for (int i = 0; i < count; i++)
            {
                SkillTile tile = Utilities.Clone<SkillTile>(m_SkillPrefab, m_RectReward);

                tile.UseIndexAsName = true;
                tile.SetLoadingCompleteHandler(task.Increment);
                tile.Initialise(skill, i + 1);
                tile.Root.AnchorTo(0.5f, 0f);
                tile.Root.SetAnchorPos(0f, null);
                m_SkillTiles.Add(tile);
            }

            // Ensure higher skill tiles are in front on animating stack.
            for (int i = 0; i < m_SkillTiles.Count; i++)
            {
                m_SkillTiles[i].Root.SetAsLastSibling();
            }

            // Ensure no empty animation states remain, as transition pluses will not play.
            m_CardAnimation.Animator.Rebind();
            m_CardAnimation.SnapToStart("LevelTo" + currentLevel);

            m_Skill = skill;
            m_Level = currentLevel;
        }

        public override void Begin()
        {
            base.Begin();

            // Waits for one tile effect per level below m_Level plus the delayed level restore, so
            // m_Level + 1 increments in total.
            var task = new Task(m_Level + 1, () =>
            {
                m_CardAnimation.Play("LevelTo" + m_Level, () =>
                {
                    m_OpenedAndLoadedTask.Increment();
                });
            });

            // Animate tile pluses
            for (int i = 0; i < m_Level; i++)
            {
                // Indexes tiles 0 to m_Level - 1, so it relies on at least m_Level tiles having
                // been created.
                m_SkillTiles[i].PlayFx("Level" + m_Level, task.Increment);
            }

            // Change level after animation level is reached, so actual skill is higher, but shown at screen level.
            this.WaitFor(0.1f, () =>
            {
                m_Skill.SetLevel(m_Level);
                // The loading handler is removed first so refreshing the tiles does not increment
                // the already finished tile-load task again.
                m_SkillTiles.ForEach(t => t.SetLoadingCompleteHandler(null));
                m_SkillTiles.ForEach(t => t.Refresh());
                task.Increment();
            });
        }
    }
}
