using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A class for storing which sprite to display.
    /// </summary>
    [Serializable]
    public class PlatformLoginSprites
    {
        /// <summary>
        /// Store visuals for one type of login.
        /// </summary>
        [Serializable]
        public class LoginSprites
        {
            /// <summary>
            /// Transition state.
            /// </summary>
            [SerializeField]
            private Sprite m_Login;

            /// <summary>
            /// Transition state.
            /// </summary>
            [SerializeField]
            private Sprite m_Logout;

            /// <summary>
            /// Gets the appropriate image for the current login state.
            /// </summary>
            /// <returns>The image.</returns>
            /// <param name="login">Is a login or a logout.</param>
            public Sprite GetImage(bool login)
            {
                // True picks the login sprite and false picks the logout sprite.
                return login ? m_Login : m_Logout;
            }
        }

        /// <summary>
        /// Transition state.
        /// </summary>
        [SerializeField]
        private LoginSprites m_EditorLogin;

        /// <summary>
        /// Transition state.
        /// </summary>
        [SerializeField]
        private LoginSprites m_GoogleLogin;

        /// <summary>
        /// Transition state.
        /// </summary>
        [SerializeField]
        private LoginSprites m_AppleLogin;

        /// <summary>
        /// Gets the appropriate image for the current login state.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="login">Is a login or a logout.</param>
        public Sprite GetImage(bool login)
        {
            // The Google set is always used, whatever the platform; the editor and Apple sets are
            // never read here.
            return m_GoogleLogin.GetImage(login);
        }
    }
}
