namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The currency dialog's list of products.
    /// </summary>
    public class CurrencyTilePanel : TilePanel<CurrencyTile>
    {
    }
}
