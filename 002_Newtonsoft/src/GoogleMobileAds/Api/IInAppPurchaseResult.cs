namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// It takes no arguments and returns nothing, so completion reports no outcome.
        /// </summary>
        void FinishPurchase();

        /// <value> The Google Play product id or iTunes store product id</value>
        string ProductId { get; }
    }
}
