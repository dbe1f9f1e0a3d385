namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a logical position for an AdView.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The AdView is positioned at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// The AdView is positioned at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// The AdView is positioned at the top left side of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// The AdView is positioned at the top right side of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// The AdView is positioned on the bottom left side of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// The AdView is positioned on the bottom right side of the screen.
        /// </summary>
        BottomRight,
    }
}
