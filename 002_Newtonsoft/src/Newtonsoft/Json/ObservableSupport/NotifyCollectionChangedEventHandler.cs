namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Describes the method that will be called when an item is added to the collection.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
