/*
 * Log levels run from one to six; zero names no member.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPLogLevel
    {
        Verbose = 1,
        Debug   = 2,
        Info    = 3,
        Warn    = 4,
        Error   = 5,
        Assert  = 6
    }
}
