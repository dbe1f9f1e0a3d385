namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Represents the method that will be called when an object is being constructed.
    /// </summary>
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
