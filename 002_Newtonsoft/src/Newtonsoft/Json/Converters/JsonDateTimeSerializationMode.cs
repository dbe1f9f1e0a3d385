namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Specifies how dates are treated when converting to and from JSON.
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        /// <summary>
        /// Treat as local time.
        /// </summary>
        Local,

        /// <summary>
        /// Treat as UTC.
        /// </summary>
        Utc,

        /// <summary>
        /// Treat as unspecified.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Preserve the date kind.
        /// </summary>
        RoundtripKind,
    }
}
