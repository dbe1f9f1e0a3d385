namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies formatting options.
    /// </summary>
    public enum Formatting
    {
        /// <summary>
        /// No special formatting.
        /// </summary>
        None,

        /// <summary>
        /// Child objects are indented.
        /// </summary>
        Indented,
    }
}
