namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Represents the method that will be called when items are being added to the ObservableCollection.
    /// </summary>
    public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
