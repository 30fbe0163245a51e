namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of creating a fighter.
    /// </summary>
    public class FighterCreationHud : HudController
    {
    }
}
