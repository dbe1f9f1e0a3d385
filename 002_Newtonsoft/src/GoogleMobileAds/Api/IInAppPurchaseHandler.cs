namespace GoogleMobileAds.Api
{
    /// <summary>
    /// IInAppPurcahseHandler provides the interfaces between the plugin and
    /// the IAP plugin or the game itself handling IAP processing.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called when an InAppPurchase was sent by the GMA plugin.
        /// </summary>
        /// <param name="result">IInAppPurchaseResult result containing product
        ///  ID and finishing methods.</param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Check if the sku is valid from the IAP plugin.
        /// </summary>
        /// <param name="sku">Sku indicating the product ID.</param>
        bool IsValidPurchase(string sku);

        /// <value>
        /// Defines android public key.
        /// </value>
        string AndroidPublicKey { get; }
    }
}
