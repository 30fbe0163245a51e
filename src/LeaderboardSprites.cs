using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="LeaderboardType"/> sprites.
    /// </summary>
    [Serializable]
    public class LeaderboardSprites
    {
        /// <summary>
        /// <see cref="LeaderboardType"/> visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Leagues;

        /// <summary>
        /// <see cref="LeaderboardType"/> visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Tournament;

        /// <summary>
        /// <see cref="LeaderboardType"/> visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Friends;

        /// <summary>
        /// Gets the image for a given leaderboard.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">The leaderboard.</param>
        public Sprite GetImage(LeaderboardType type)
        {
            switch (type)
			{
				case LeaderboardType.Leagues:
					return m_Leagues;
				case LeaderboardType.Tournament:
					return m_Tournament;
                case LeaderboardType.Friends:
                    return m_Friends;
            }
			// An unknown leaderboard falls back to the leagues image.
			return m_Leagues;
        }
    }
}
