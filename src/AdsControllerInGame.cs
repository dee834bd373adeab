/*
 * Decides at the end of a level whether to show the dynamic ad or, failing that, the static one.
 * The cooldown is counted in seconds from the first level start after the last dynamic ad.
 * Subclasses say which ads exist and whether each is ready.
 */
using System;
using Firebase.RemoteConfig;
using UnityEngine;

public abstract class AdsControllerInGame : MonoBehaviour
{
    public static long cdTime = 90;

    private static long levelBeginTimeAfterLastAds = -1;
    private static long lastAdsShowTime = -1;

    public void OnGameBegin()
    {
        // Both values start at -1, so the first level sets the clock. After that the clock resets
        // only after an ad has shown. Example: start at 1000, ad at 1095, next start at 1100
        // resets the clock to 1100. If no ad showed, the clock keeps its 1000.
        if (levelBeginTimeAfterLastAds <= lastAdsShowTime)
        {
            levelBeginTimeAfterLastAds = GetTimestamp() / 1000;
        }
    }


    public void HandleAd()
    {
        bool showDynamicAd = false;
        long now = GetTimestamp() / 1000;
        if (now - levelBeginTimeAfterLastAds >= cdTime && IsDynamicAdValid())
        {
            ShowDynamicAd();
            lastAdsShowTime = now;
            showDynamicAd = true;
        }
        if (showDynamicAd == false && IsStaticAdValid())
        {
            ShowStaticAd();
        }
    }

    public static long GetTimestamp()
    {
        return (long) (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    public abstract bool IsStaticAdValid();
    public abstract void ShowStaticAd();
    
    public abstract bool IsDynamicAdValid();
    public abstract void ShowDynamicAd();
}
