/*
 * Holds ad enums: Gender, whose zero default is Unknown, and NativeAdType.
 */
namespace GoogleMobileAds.Api {
    public enum Gender : int {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
    public enum NativeAdType : int {
        CustomTemplate = 0,
    }
}
