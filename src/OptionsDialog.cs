namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the settings offered during the tutorial.
    /// </summary>
    public class OptionsDialog : Dialog
    {
    }
}
