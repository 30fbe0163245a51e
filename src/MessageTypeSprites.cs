using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="MessageAreaType"/> sprites.
    /// </summary>
    [Serializable]
    public class MessageTypeSprites
    {
        /// <summary>
        /// Message decoration for a given <see cref="MessageAreaType"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_Welcome;

        /// <summary>
        /// Message decoration for a given <see cref="MessageAreaType"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_Reward;

        /// <summary>
        /// Message decoration for a given <see cref="MessageAreaType"/>.
        /// </summary>
        [SerializeField]
        private Sprite m_Info;

        /// <summary>
        /// Gets the icon image for a given type.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">Message type.</param>
        public Sprite GetImage(MessageAreaType type)
        {
            switch (type)
            {
                case MessageAreaType.Welcome:
                    return m_Welcome;
                case MessageAreaType.Reward:
                    return m_Reward;
                // Broken reward and custom info messages share the info image.
                case MessageAreaType.Info:
                case MessageAreaType.BrokenReward:
                case MessageAreaType.CustomInfo:
                    return m_Info;
                // Revenge, accolade, challenge and friend messages have no decoration.
                case MessageAreaType.Revenge:
                    return null;
                case MessageAreaType.Accolade:
                case MessageAreaType.Challenge:
                case MessageAreaType.Friend:
                default:
                    return null;
            }
        }
    }
}
