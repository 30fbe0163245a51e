namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the gym during the tutorial.
    /// </summary>
    public class TutorialGymHud : HudController
    {
    }
}
