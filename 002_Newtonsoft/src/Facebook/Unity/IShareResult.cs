namespace Facebook.Unity
{
    /// <summary>
    /// Result to a Share call
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post ID.
        /// </summary>
        /// <value>The post ID.</value>
        string PostId
        {
            // Get-only, so implementations decide how PostId is filled.
            get;
        }
    }
}
