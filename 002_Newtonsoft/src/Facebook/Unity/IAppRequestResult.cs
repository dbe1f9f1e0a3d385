/*
 * Read-only IResult extension that exposes a request ID string and an enumerable of target
 * strings.
 */
namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IAppRequestResult : IResult
    {
        string RequestID
        {
            get;
        }
        IEnumerable<string> To
        {
            get;
        }
    }
}
