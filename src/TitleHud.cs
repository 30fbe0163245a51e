namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the title screen.
    /// </summary>
    public class TitleHud : HudController
    {
    }
}
