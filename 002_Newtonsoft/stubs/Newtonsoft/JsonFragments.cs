// Empty declarations of the types that the tree's own Json.NET fragments name and the Newtonsoft.Json package lacks or hides.
namespace Newtonsoft.Json.Converters
{
    internal interface IXmlNode
    {
    }
}

namespace Newtonsoft.Json.ObservableSupport
{
    public class AddingNewEventArgs
    {
    }

    public class NotifyCollectionChangedEventArgs
    {
    }

    public class PropertyChangingEventArgs
    {
    }
}
