/*
 * Picks sandbox or production for the Adjust SDK; Sandbox is zero.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production,
    }
}
