namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// The interface for the CollectionChanged event.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Occurs when the items being added to the collection.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
