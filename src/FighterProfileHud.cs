namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the fighter's profile.
    /// </summary>
    public class FighterProfileHud : HudController
    {
    }
}
