/*
 * Names the kinds of collection change and declares a handler type that receives them.
 */
namespace PlatformSupport.Collections.Specialized
{
    public enum NotifyCollectionChangedAction
    {
        Add     = 0,
        Remove  = 1,
        Replace = 2,
        Move    = 3,
        Reset   = 4,
    }

    /// <summary>
    /// A method group converts to either same-named handler, but an instance of this delegate does
    /// not convert to the ObjectModel type.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
