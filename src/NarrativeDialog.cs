namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a character speaking in the story.
    /// </summary>
    public class NarrativeDialog : Dialog
    {
    }
}
