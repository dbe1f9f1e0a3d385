namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Contains gender marketing data.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender marketing data is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Registers the ad as male in ad serving logic.
        /// </summary>
        Male,

        /// <summary>
        /// Registers the ad as female in ad serving logic.
        /// </summary>
        Female
    }
}
