namespace Facebook.Unity
{
    /// <summary>
    /// HTTP methods that requests can be sent to the Graph API over
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET request method
        /// </summary>
        GET,

        /// <summary>
        /// POST request method
        /// </summary>
        POST,

        /// <summary>
        /// DELETE request method
        /// </summary>
        DELETE,
    }
}
