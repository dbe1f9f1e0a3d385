/*
 * Internal IResult extension that adds a callback ID string to the result.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId
        {
            get;
        }
    }
}
