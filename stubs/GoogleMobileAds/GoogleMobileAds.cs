// Stand-in for the Google Mobile Ads SDK types that the loader interfaces name; nothing here loads ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }
}
