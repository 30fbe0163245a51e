// A small working replacement of the BestHTTP library: a request's states, in BestHTTP's order
// (callers compare "State < HTTPRequestStates.Finished" to tell a request still in flight).
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        /// <summary>Made, not sent yet.</summary>
        Initial,
        /// <summary>Send was called; waiting for a connection.</summary>
        Queued,
        /// <summary>On the wire.</summary>
        Processing,
        /// <summary>Answered: the response is set (whatever its status code).</summary>
        Finished,
        /// <summary>A network or other error: no response, Exception is set.</summary>
        Error,
        /// <summary>Abort was called before it finished: no response.</summary>
        Aborted,
        /// <summary>No connection within ConnectTimeout: no response, Exception is a TimeoutException.</summary>
        ConnectionTimedOut,
        /// <summary>No answer within Timeout: no response, Exception is a TimeoutException.</summary>
        TimedOut,
    }
}
