/*
 * Kinds of native ad format; only custom templates are listed.
 */
namespace GoogleMobileAds.Api
{    
    public enum NativeAdType
    {
        CustomTemplate
    }
}
