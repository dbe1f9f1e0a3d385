namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies reference loop handling options.
    /// </summary>
    public enum ReferenceLoopHandling
    {
        /// <summary>
        /// Raise an error when a loop is encountered.
        /// </summary>
        Error,

        /// <summary>
        /// Ignore loop references.
        /// </summary>
        Ignore,

        /// <summary>
        /// Serialize loop references.
        /// </summary>
        Serialize,
    }
}
