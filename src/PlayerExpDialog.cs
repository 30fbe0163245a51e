namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Result dialog of the experience the fighter won.
    /// </summary>
    public class PlayerExpDialog : ExpDialog
    {
    }
}
