// A small working replacement of the BestHTTP library: the request methods it knows.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options,
    }
}
