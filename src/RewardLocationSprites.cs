using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="RewardLocation"/> sprites.
    /// </summary>
    [Serializable]
    public class RewardLocationSprites
    {
        /// <summary>
        /// Reward title visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Level;

        /// <summary>
        /// Reward title visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Fight;

        /// <summary>
        /// Reward title visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Quest;

        /// <summary>
        /// Reward title visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Misc;

        /// <summary>
        /// Gets the <see cref="RewardLocation"/> image for a given value.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">RewardLocation value.</param>
        public Sprite GetImage(RewardLocation type)
        {
            switch (type)
            {
                case RewardLocation.Level:
                    return m_Level;
                case RewardLocation.Fight:
                    return m_Fight;
                case RewardLocation.Quest:
                    return m_Quest;
                case RewardLocation.Misc:
                    return m_Misc;
            }
            return null;
        }
    }
}
