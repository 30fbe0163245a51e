namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the result of a training session.
    /// </summary>
    public class SessionOverviewHud : HudController
    {
    }
}
