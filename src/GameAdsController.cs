/*
 * Concrete ad controller whose dynamic ad is the AdMob interstitial; it has no static ad. At each
 * level end it checks the no-ads purchase and the unlock level, refreshes the cooldown from remote
 * config, and lets the base class decide.
 */
using Common;
using Firebase.RemoteConfig;
using UnityEngine;

public class GameAdsController : AdsControllerInGame
{
    public static GameAdsController Instance;
    public override bool IsDynamicAdValid()
    {
        return CommonCode.AdsManager.instance.isInterstitialValid(AdsID.AdmobInterstitialID);
    }

    public override bool IsStaticAdValid() 
    {
        return false;
    }

    public override void ShowDynamicAd()
    {
        CommonCode.AdsManager.instance.interstitialAds(AdsID.AdmobInterstitialID,null);
    }

    public override void ShowStaticAd()
    {
    }
    
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void OnGameFinish()
    {
        if (CanShowAd())
        {
            cdTime = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(GameRemoteConfig.AdInterval).LongValue;
            HandleAd();
        }
    }

    public bool CanShowAd()
    {
        Debug.Log("Finish Level "+PlayerPrefs.GetInt(GameDataManager.NewLevel,1));
        if (GameIAPManager.Instance.IsNoAdsValid())
        {
            return false;
        }
        
        // Example with the default ad_level of 3: ads start once the stored level reaches 4. A
        // missing level counts as 1.
        return PlayerPrefs.GetInt(GameDataManager.NewLevel, 1) >= Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(GameRemoteConfig.AdLevel).LongValue + 1;
    }
}
