using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="Brand"/> sprites.
    /// </summary>
    [Serializable]
    public class MessageCoachSprites
    {
        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_AmericanTopTeam;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_Tristar;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_BasRutten;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_StraightBlastGym;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_LondonShootFighters;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_GrapplersQuest;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_Samurai;

        /// <summary>
        /// Message decoration for a given <see cref="Brand"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_NovaUniao;

        /// <summary>
        /// Gets the appropriate icon for the given <see cref="Team"/>.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="team">The group.</param>
        public Sprite GetImage(Team team)
        {
            // The team must not be null, and only its brand decides the image.
            switch (team.Brand)
            {
                case Brand.AmericanTopTeam:
                    return m_AmericanTopTeam;
                case Brand.BasRutten:
                    return m_BasRutten;
                case Brand.GrapplersQuest:
                    return m_GrapplersQuest;
                case Brand.LondonShootFighters:
                    return m_LondonShootFighters;
                case Brand.StraightBlastGym:
                    return m_StraightBlastGym;
                case Brand.Tristar:
                    return m_Tristar;
                case Brand.Samurai:
                    return m_Samurai;
                case Brand.NovaUniao:
                    return m_NovaUniao;
            }
            // A brand without a case gives null.
            return null;
        }
    }
}
