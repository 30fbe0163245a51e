namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the game's settings.
    /// </summary>
    public class SettingsDialog : Dialog
    {
    }
}
