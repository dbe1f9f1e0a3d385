namespace Facebook.Unity
{
    /// <summary>
    /// Login result.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// It has the same AccessToken member as IAccessTokenRefreshResult but is a separate type.
        /// </summary>
        AccessToken AccessToken
        {
            get;
        }
    }
}
