namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the story map.
    /// </summary>
    public class StoryHud : HudController
    {
    }
}
