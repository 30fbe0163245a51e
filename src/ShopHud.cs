namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Screen of the shop.
    /// </summary>
    public class ShopHud : HudController
    {
    }
}
