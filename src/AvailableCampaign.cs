namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Puts its targets on sale while it runs.
    /// </summary>
    public class AvailableCampaign : StockCampaign
    {
    }
}
