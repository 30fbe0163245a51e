namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a coach speaking during the tutorial; a kind of narrative, so that the one
    /// speech prefab serves both openers.
    /// </summary>
    public class TutorialDialog : NarrativeDialog
    {
    }
}
