namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the game's settings, the options of <see cref="OptionsDialog"/> (so one
    /// settings prefab serves both openers).
    /// </summary>
    public class SettingsDialog : OptionsDialog
    {
    }
}
