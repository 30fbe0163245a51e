// Plain stand-in of the TOPS.Plugins namespace, which Device.cs imports: the game uses nothing of
// it, so it holds only this placeholder.
namespace TOPS.Plugins
{
    internal static class PluginsNamespace
    {
    }
}
