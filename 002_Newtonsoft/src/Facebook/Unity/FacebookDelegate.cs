/*
 * Generic result callback whose argument type must implement IResult.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T: IResult;
}
