namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Common result interface. Used to handle asynchronous responses.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Error, Cancelled and RawResult are separate members. The interface does not tie their
        /// values together.
        /// </summary>
        string Error
        {
            get;
        }

        IDictionary<string, object> ResultDictionary
        {
            get;
        }

        string RawResult
        {
            get;
        }

        bool Cancelled
        {
            get;
        }
    }
}
