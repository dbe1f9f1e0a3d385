using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies reference handling options.
    /// </summary>
    [Flags]
    public enum PreserveReferencesHandling
    {
        /// <summary>
        /// Do not preserve references.
        /// </summary>
        None = 0,

        /// <summary>
        /// Preserve references for objects.
        /// </summary>
        Objects = 1,

        /// <summary>
        /// Preserve references for arrays.
        /// </summary>
        Arrays = 2,

        /// <summary>
        /// Preserve references for objects and arrays.
        /// </summary>
        All = 3,
    }
}
