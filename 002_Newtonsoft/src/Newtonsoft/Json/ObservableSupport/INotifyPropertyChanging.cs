using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// The interface for the PropertyChanged event.
    /// </summary>
    public interface INotifyPropertyChanging
    {
        /// <summary>
        /// Occurs when the object is being changed (constructed).
        /// </summary>
        event PropertyChangingEventHandler PropertyChanging;
    }
}
