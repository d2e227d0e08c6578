// Stand-in for the game's wrappers of its ad networks (AdMob, Heyzap, Chartboost and Unity Ads), which
// are not part of this code and are not rebuilt: each call only logs what it was asked. No ad is shown.
using System.Collections;
using UnityEngine;

public static class AdsManager
{
    /// <summary>True once loadAdmobIntrestitial was called.</summary>
    public static bool admobInterstitialLoaded;

    public static bool isAdmobInterstitialLoaded() { return admobInterstitialLoaded; }

    public static void loadAdmobIntrestitial()
    {
        admobInterstitialLoaded = true;
        Debug.Log("ads: loadAdmobIntrestitial");
    }

    public static void showAdmobIntrestitial() { Debug.Log("ads: showAdmobIntrestitial"); }
    public static void showHeyzapIntrestitial() { Debug.Log("ads: showHeyzapIntrestitial"); }
    public static void loadHeyzapIntrestitial() { Debug.Log("ads: loadHeyzapIntrestitial"); }
    public static void loadChartboostIntrestitial() { Debug.Log("ads: loadChartboostIntrestitial"); }
    public static void showChartboostIntrestitial() { Debug.Log("ads: showChartboostIntrestitial"); }
}

public static class AdNetwork_Unity
{
    public static IEnumerator ShowUnityVideo()
    {
        Debug.Log("ads: ShowUnityVideo");
        yield break;
    }
}
