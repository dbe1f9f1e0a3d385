namespace Newtonsoft.Json
{
    /// <summary>
    /// Indicates whether a property is required.
    /// </summary>
    public enum Required
    {
        /// <summary>
        /// The property is not required.
        /// </summary>
        Default,

        /// <summary>
        /// The property must be defined but may be null.
        /// </summary>
        AllowNull,

        /// <summary>
        /// The property must be defined and not null.
        /// </summary>
        Always,
    }
}
