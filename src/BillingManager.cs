namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Global access to in-app billing. CreateInstance installs the Google Play billing.
    /// </summary>
    public class BillingManager : DependantSingleton<Billing>
    {
        public static void CreateInstance()
        {
            SetInstance<Billing>();
        }
    }
}
