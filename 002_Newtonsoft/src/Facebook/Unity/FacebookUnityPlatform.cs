namespace Facebook.Unity
{
    /// <summary>
    /// Ordinal representing the source environment of the Facebook SDK for Unity, useful for framework-specific and telemetry data.
    /// </summary>
    public enum FacebookUnityPlatform
    {
        /// <summary>
        /// C# code called from an unknown environment..
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// C# code called directly from Android Unity code.
        /// </summary>
        Android = 1,

        /// <summary>
        /// C# code called directly from iOS Unity code.
        /// </summary>
        IOS = 2,

        /// <summary>
        /// C# code called directly from WebGL code.
        /// </summary>
        WebGL = 3,

        /// <summary>
        /// C# code called directly from WebPlayer code.
        /// </summary>
        WebPlayer = 4,
    }
}
