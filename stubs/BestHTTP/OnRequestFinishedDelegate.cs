// A small working replacement of the BestHTTP library: the callback a request calls once when it
// ends (answered, failed, timed out or aborted), on the engine's main thread.
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
