namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the sponsors and their daily rewards.
    /// </summary>
    public class SponsorDialog : Dialog
    {
    }
}
