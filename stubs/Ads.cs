// Stand-in for the ad service: prints the ad it shows; a reward video is always watched to its end.
public static class Ads
{
    public enum AdsType
    {
        banner,
        rewardVideo
    }

    public delegate void AdsFinished(AdsType type, string argType = null, double argAmount = 0);

    public static event AdsFinished OnAdsFinished;

    public static void ShowAds(AdsType type)
    {
        if (type == AdsType.banner)
        {
            System.Console.WriteLine("ads: banner");
            return;
        }
        System.Console.WriteLine("ads: reward video");
        OnAdsFinished?.Invoke(AdsType.rewardVideo);
    }
}
