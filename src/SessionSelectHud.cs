namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of choosing a training session.
    /// </summary>
    public class SessionSelectHud : HudController
    {
    }
}
