using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies type name handling options.
    /// </summary>
    [Flags]
    public enum TypeNameHandling
    {
        /// <summary>
        /// Do not include type names.
        /// </summary>
        None = 0,

        /// <summary>
        /// Include type names for objects.
        /// </summary>
        Objects = 1,

        /// <summary>
        /// Include type names for arrays.
        /// </summary>
        Arrays = 2,

        /// <summary>
        /// Include type names when the type differs from the declared type.
        /// </summary>
        Auto = 4,

        /// <summary>
        /// Include type names for objects and arrays.
        /// </summary>
        All = 3,
    }
}
