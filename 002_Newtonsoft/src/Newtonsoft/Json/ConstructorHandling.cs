namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies how constructors are used when initializing objects during deserialization.
    /// </summary>
    public enum ConstructorHandling
    {
        /// <summary>
        /// Use the public default constructor.
        /// </summary>
        Default,

        /// <summary>
        /// Allow a non-public default constructor to be used.
        /// </summary>
        AllowNonPublicDefaultConstructor,
    }
}
