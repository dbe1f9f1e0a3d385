using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// As the LoadAd comment says, a banner must be created before an ad is loaded into it.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        // Creates an AdView (banner) based on the specified width, height and
        // position.
        void CreateBannerView(
            string adUnitId, AdSize adSize, AdPosition position);

        // Loads a new ad into an already created AdView.
        void LoadAd(AdRequest request);

        // Displays the AdView.
        void ShowBannerView();

        // Hides the AdView.
        void HideBannerView();

        // Destroys the AdView.
        void DestroyBannerView();
    }
}
