namespace com.adjust.sdk.purchase
{
    /// <summary>
    /// Plain stand-in of the Adjust Purchase SDK's verification result (here, not in stubs, as it
    /// holds an ADJPVerificationState).
    /// </summary>
    public class ADJPVerificationInfo
    {
        public ADJPVerificationInfo(ADJPVerificationState state, int statusCode, string message)
        {
            VerificationState = state;
            StatusCode = statusCode;
            Message = message;
        }

        public ADJPVerificationState VerificationState { get; private set; }
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
    }
}
