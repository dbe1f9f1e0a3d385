namespace Facebook.Unity
{
    /// <summary>
    /// An enum to set the mode that the Share dialog will run in.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Automatice mode chooses the best mode for the user. On Android prefers Native and on
        /// Unity and iOS it prefers Share Sheet.
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// The sharing will happen inside native Facebook application.
        /// </summary>
        NATIVE,

        /// <summary>
        /// Must have Share Sheets
        /// </summary>
        WEB,

        /// <summary>
        /// The Shares will happen in a web view (Web dialogs). You don't need a Facebook account for this.
        /// </summary>
        FEED,
    }
}
