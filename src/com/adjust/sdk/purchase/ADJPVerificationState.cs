/*
 * Purchase verification outcomes, numbered from zero with Passed first and NotVerified last.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPVerificationState
    {
        // Purchase verification states.
        ADJPVerificationStatePassed,
        ADJPVerificationStateFailed,
        ADJPVerificationStateUnknown,
        ADJPVerificationStateNotVerified
    }
}
