/*
 * Declares an event-based contract for collection-change notification.
 */
namespace PlatformSupport.Collections.ObjectModel
{
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    /// <summary>
    /// The Specialized namespace declares a delegate with the same name and signature, but the two
    /// are distinct types. This event uses the ObjectModel one.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, PlatformSupport.Collections.Specialized.NotifyCollectionChangedEventArgs e);
}
