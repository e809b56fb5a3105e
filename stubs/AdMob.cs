// Stand-in for the ad plug-in: each call prints what it would show. Ads are not rebuilt.
using System;

public class AdMobBanner
{
    public void ShowBanner()
    {
        Console.WriteLine("ad: banner");
    }
}

public static class GoogleMobileAd
{
    public static void StartInterstitialAd()
    {
        Console.WriteLine("ad: interstitial requested");
    }

    public static void ShowInterstitialAd()
    {
        Console.WriteLine("ad: interstitial shown");
    }
}
