namespace Facebook.Unity
{
    /// <summary>
    /// Result of Token refresh
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the AccessToken.
        /// </summary>
        AccessToken AccessToken
        {
            // Get-only, so the interface gives callers no way to replace the token.
            get;
        }
    }
}
