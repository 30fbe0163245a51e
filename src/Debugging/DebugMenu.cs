using LanbeTia.Unity;

namespace LanbeTia.Unity.Mmaf.Debugging
{
    /// <summary>
    /// The developers' in-game menu; the game only hides it when it boots.
    /// </summary>
    public class DebugMenu : MonoSingleton<DebugMenu>
    {
        #region Methods
        public void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
