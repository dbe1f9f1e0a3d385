namespace GoogleMobileAds.Common
{
  /// <summary>
  /// Internal, so only this assembly can implement or call these two hooks.
  /// </summary>
  internal interface IInAppPurchaseListener
  {
    /// <summary>
    /// Handle the In App Purchase result.
    /// </summary>
    void FireOnInAppPurchaseFinished(GoogleMobileAds.Api.IInAppPurchaseResult result);

    /// <summary>
    /// Returns true if it is a valid purchase in the sku.
    /// </summary>
    bool FireIsValidPurchase(string sku);
  }
}
