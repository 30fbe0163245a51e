using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog of the player's messages: raises <see cref="Refresh"/> when it closes, so the
    /// screen updates what the messages changed, and <see cref="ToScreen"/> when a message sends
    /// the player elsewhere.
    /// </summary>
    public class MessageDialog : Dialog
    {
        #region Events
        public event Action Refresh = () => { };
        public event ToScreenHandler ToScreen = (environment, screen) => { };
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            Closing += () => Refresh();
        }
        #endregion
    }
}
