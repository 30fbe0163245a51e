namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the reward of a gate of the story.
    /// </summary>
    public class GateRewardDialog : Dialog
    {
    }
}
