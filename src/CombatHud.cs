namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of a fight.
    /// </summary>
    public class CombatHud : HudController
    {
    }
}
