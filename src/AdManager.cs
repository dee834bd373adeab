/*
 * At startup, initializes the shared ads manager with the app ID, then starts loading the banner,
 * interstitial and rewarded video units.
 */
using GoogleMobileAds.Api;
using UnityEngine;


public class AdManager : MonoBehaviour
{
    void Start()
    {
        CommonCode.AdsManager.instance.init(AdsID.AdmobAppID);
        CommonCode.AdsManager.instance.initBanner(AdsID.AdmobBannerID);
        CommonCode.AdsManager.instance.addInterstitialId(AdsID.AdmobInterstitialID);
        CommonCode.AdsManager.instance.addRewardedVideoId(AdsID.AdmobRewardVideoID);
    }
}
