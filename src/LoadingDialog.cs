using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog covering the screen while something loads; shown by its caller, fading in or
    /// at once, and calling back once it covers the screen.
    /// </summary>
    public class LoadingDialog : Dialog
    {
        #region Properties
        public override bool AutoPlay
        {
            get { return false; }
        }
        #endregion

        #region Methods
        public void Show(bool fade, Action callback)
        {
            Transition(TransitionType.Enter, fade ? TransitionDirection.Forward : TransitionDirection.None, () =>
            {
                Begin();
                callback.AttemptInvoke();
            });
        }
        #endregion
    }
}
