/*
 * Read-only IResult extension that exposes a URL, a target URL, a ref string and a dictionary of
 * extras.
 */
namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IAppLinkResult : IResult
    {
        string Url
        {
            get;
        }

        string TargetUrl
        {
            get;
        }

        string Ref
        {
            get;
        }

        IDictionary<string, object> Extras
        {
            get;
        }
    }
}
