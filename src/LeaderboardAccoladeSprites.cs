using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="LeaderboardAccoladeType"/> sprites.
    /// </summary>
    [Serializable]
    public class LeaderboardAccoladeSprites
    {
        /// <summary>
        /// Icon image with a type that is visible in the leaderboards.
        /// </summary>
        [SerializeField]
        private Sprite m_Streak;

        /// <summary>
        /// Icon image with a type that is visible in the leaderboards.
        /// </summary>
        [SerializeField]
        private Sprite m_Favour;

        /// <summary>
        /// Icon image with a type that is visible in the leaderboards.
        /// </summary>
        [SerializeField]
        private Sprite m_Health;

        /// <summary>
        /// Gets the icon image for a given accolade.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">Accolade.</param>
        public Sprite GetImage(LeaderboardAccoladeType type)
        {
            switch (type)
            {
                case LeaderboardAccoladeType.Streak:
                    return m_Streak;
                case LeaderboardAccoladeType.Favour:
                    return m_Favour;
                case LeaderboardAccoladeType.Health:
                    return m_Health;
            }

            // An unknown accolade gives null.
            return null;
        }
    }
}
