/*
 * Static AdMob IDs for the app and each ad unit, read by AdManager at startup and by
 * GameAdsController when showing interstitials.
 */
using UnityEngine;

public class AdsID
{
    public static string AdmobAppID = "ADMOB_APP_ID_PLACEHOLDER";
    public static string AdmobBannerID = "ADMOB_BANNER_ID_PLACEHOLDER";
    public static string AdmobInterstitialID = "ADMOB_INTERSTITIAL_ID_PLACEHOLDER";
    public static string AdmobRewardVideoID = "ADMOB_REWARD_VIDEO_ID_PLACEHOLDER";
}
