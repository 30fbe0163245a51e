using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="MessageStatus"/> sprites.
    /// </summary>
    [Serializable]
    public class MessageStatusSprites
    {
        /// <summary>
        /// <see cref="MessageStatus"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Read;

        /// <summary>
        /// <see cref="MessageStatus"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Unread;

        /// <summary>
        /// <see cref="MessageStatus"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Claimed;

        /// <summary>
        /// <see cref="MessageStatus"/> instance visual.
        /// </summary>
        [SerializeField]
        private Sprite m_Unclaimed;

        /// <summary>
        /// Gets the icon image for a given status.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="status">Status.</param>
        public Sprite GetImage(MessageStatus status)
        {
            switch (status)
            {
                case MessageStatus.Read:
                    return m_Read;
                case MessageStatus.Unclaimed:
                    return m_Unclaimed;
                case MessageStatus.Unread:
                    return m_Unread;
                case MessageStatus.Claimed:
                    return m_Claimed;
                // An unknown status gives null.
                default:
                    return null;
            }
        }
    }
}
