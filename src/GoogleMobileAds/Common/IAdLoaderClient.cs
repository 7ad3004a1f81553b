/*
 * Declares a loader whose LoadAd takes a request and returns nothing; failures and loaded custom
 * template ads come through events.
 */
namespace GoogleMobileAds.Common {
    public interface IAdLoaderClient {
        event System.EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event System.EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}
