// Stand-in for the PlatformSupport collections library (outside the game): the event data of a
// collection change. The game names the type only, so it holds nothing more.
namespace PlatformSupport.Collections.Specialized
{
    /// <summary>
    /// The event data of a collection change.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : System.EventArgs
    {
    }
}
