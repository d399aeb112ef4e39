// Stand-in for the ad network, which can't be had here: it shows no ad and says that one was asked for.
using System;

public class AdHandler
{
    public static readonly AdHandler singleton = new AdHandler();

    public void ShowInterstitial() => Console.WriteLine("Ad: interstitial asked for (no ad shown)");
}
