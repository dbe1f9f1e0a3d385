using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies default value handling options.
    /// </summary>
    [Flags]
    public enum DefaultValueHandling
    {
        /// <summary>
        /// Include members whose value equals the default value.
        /// </summary>
        Include = 0,

        /// <summary>
        /// Ignore members whose value equals the default value.
        /// </summary>
        Ignore = 1,

        /// <summary>
        /// Set missing members to their default value.
        /// </summary>
        Populate = 2,

        /// <summary>
        /// Ignore default values when writing and populate them when reading.
        /// </summary>
        IgnoreAndPopulate = 3,
    }
}
