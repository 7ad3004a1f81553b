/*
 * Declares access to a custom template ad: its template id, text and image assets by key, clicks
 * and impressions.
 */
namespace GoogleMobileAds.Common {
    public interface ICustomNativeTemplateClient {
        string GetTemplateId();
        /// <summary>
        /// Returns the image asset for the given key as raw bytes, not as a decoded texture.
        /// </summary>
        byte[] GetImageByteArray(string key);
        System.Collections.Generic.List<string> GetAvailableAssetNames();
        string GetText(string key);
        void PerformClick(string assetName);
        void RecordImpression();
    }
}
