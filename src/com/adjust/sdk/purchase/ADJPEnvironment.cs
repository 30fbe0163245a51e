/*
 * Picks sandbox or production for purchase verification; Sandbox is zero.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPEnvironment
    {
        Sandbox,
        Production,
    }
}
