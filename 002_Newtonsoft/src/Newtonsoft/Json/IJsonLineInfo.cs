namespace Newtonsoft.Json
{
    /// <summary>
    /// Provides line information.
    /// </summary>
    public interface IJsonLineInfo
    {
        /// <summary>
        /// Gets a value indicating whether line information is available.
        /// </summary>
        bool HasLineInfo();

        /// <summary>
        /// Gets the current line number.
        /// </summary>
        int LineNumber { get; }

        /// <summary>
        /// Gets the current line position.
        /// </summary>
        int LinePosition { get; }
    }
}
