namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a coach speaking during the tutorial.
    /// </summary>
    public class TutorialDialog : Dialog
    {
    }
}
