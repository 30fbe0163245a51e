namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the result of a fight.
    /// </summary>
    public class CombatOverviewHud : HudController
    {
    }
}
