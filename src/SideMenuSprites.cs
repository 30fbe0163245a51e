using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing <see cref="SideMenuBtn"/> sprites.
    /// </summary>
    [Serializable]
    public class SideMenuSprites
    {
        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Switch;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Achievements;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Sponsors;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_History;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Login;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Logout;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Settings;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Help;

        /// <summary>
        /// Side menu icon.
        /// </summary>
        [SerializeField]
        private Sprite m_Credits;

        /// <summary>
        /// Gets the <see cref="SideMenuBtn"/> image for a given value.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="type">SideMenuBtn value.</param>
        public Sprite GetImage(SideMenuBtn type)
        {
            switch (type)
            {
                case SideMenuBtn.Switch:
                    return m_Switch;
                case SideMenuBtn.Achievements:
                    return m_Achievements;
                case SideMenuBtn.Sponsors:
                    return m_Sponsors;
                case SideMenuBtn.History:
                    return m_History;
                case SideMenuBtn.Login:
                    return m_Login;
                case SideMenuBtn.Logout:
                    return m_Logout;
                case SideMenuBtn.Settings:
                    return m_Settings;
                case SideMenuBtn.Help:
                    return m_Help;
                case SideMenuBtn.Credits:
                    return m_Credits;
            }
            return null;
        }
    }
}
