namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies null value handling options.
    /// </summary>
    public enum NullValueHandling
    {
        /// <summary>
        /// Include null values.
        /// </summary>
        Include,

        /// <summary>
        /// Ignore null values.
        /// </summary>
        Ignore,
    }
}
