/*
 * Three non-generic list and dictionary interfaces, each of which also exposes the wrapped
 * collection, list or dictionary as a plain object.
 */
namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedCollection : System.Collections.IList
    {
        object UnderlyingCollection { get; }
    }

    internal interface IWrappedList : System.Collections.IList
    {
        object UnderlyingList { get; }
    }

    internal interface IWrappedDictionary : System.Collections.IDictionary
    {
        object UnderlyingDictionary { get; }
    }
}
