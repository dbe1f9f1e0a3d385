namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies missing member handling options.
    /// </summary>
    public enum MissingMemberHandling
    {
        /// <summary>
        /// Ignore a missing member.
        /// </summary>
        Ignore,

        /// <summary>
        /// Raise an error for a missing member.
        /// </summary>
        Error,
    }
}
