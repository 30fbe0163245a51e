namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of choosing a fight.
    /// </summary>
    public class CombatSelectHud : HudController
    {
    }
}
