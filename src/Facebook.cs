/*
 * Abstract base for the platform Facebook service. Public calls forward to protected Attempt
 * methods that a subclass implements, and login holds the only state, a single pending callback.
 */
using UnityEngine;
namespace LanbeTia.Unity.Mmaf
{
    public abstract class Facebook
    {
        private FacebookLoginHandler m_LoginCallback;

        public abstract void Initialise();

        public abstract bool IsSessionValid();

        public abstract void Logout();

        protected abstract void AttemptLogin();

        protected abstract void AttemptLoadFriends(FacebookFriendHandler callback);

        protected abstract void AttemptLoadProfileImage(string facebookId, System.Action<Texture2D> callback);

        protected Facebook() { }

        public void Login(FacebookLoginHandler callback)
        {
            // While a login is pending, further calls are ignored and their callbacks never run.
            if (m_LoginCallback == null)
            {
                m_LoginCallback = callback;
                AttemptLogin();
            }
        }

        public void LoadFriends(FacebookFriendHandler callback)
        {
            AttemptLoadFriends(callback);
        }

        public void LoadProfileImage(string facebookId, System.Action<Texture2D> callback)
        {
            AttemptLoadProfileImage(facebookId, callback);
        }

        protected void InvokeLoginCallback(FacebookLoginStatus status, string id)
        {
            // The stored callback is cleared before it runs, so the callback itself can start a
            // new login.
            FacebookLoginHandler callback = m_LoginCallback;
            m_LoginCallback = null;

            callback(status, id);
        }
    }
}
