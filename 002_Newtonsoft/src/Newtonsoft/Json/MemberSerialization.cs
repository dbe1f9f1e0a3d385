namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies the member serialization options.
    /// </summary>
    public enum MemberSerialization
    {
        /// <summary>
        /// All members are serialized unless excluded.
        /// </summary>
        OptOut,

        /// <summary>
        /// Only marked members are serialized.
        /// </summary>
        OptIn,
    }
}
