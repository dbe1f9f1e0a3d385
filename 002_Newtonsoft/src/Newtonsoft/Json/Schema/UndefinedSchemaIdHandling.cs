namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// Specify what happens when the <see cref="JsonSchemaNode"/> is missing an Id.
    /// </summary>
    public enum UndefinedSchemaIdHandling
    {
        /// <summary>
        /// No node is added for undefined ids.
        /// </summary>
        None = 0,
        /// <summary>
        /// An id is derived using the .NET type name of the object being deserialized.
        /// </summary>
        UseTypeName = 1,
        /// <summary>
        /// An id is derived using the .NET assembly qualified type name of the object being deserialized.
        /// </summary>
        UseAssemblyQualifiedName = 2
    }
}
