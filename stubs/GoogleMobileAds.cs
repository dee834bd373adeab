// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api and its AppLovin mediation), an ad
// service that is not rebuilt here: written from what CommonCode/AdsManager.cs calls. Ads load and
// show at once; every event is raised on a later frame, never inside LoadAd or Show. A rewarded video
// pays its reward unless closeEarly says the player closed it before the end.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public enum AdSize { Banner }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public void Show()
        {
            Debug.Log("Banner shown " + adUnitId);
        }

        public void Hide()
        {
            Debug.Log("Banner hidden " + adUnitId);
        }
    }

    /// <summary>What the interstitial and the rewarded video share: loading, and a show that ends closed.</summary>
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        bool loaded;

        protected void Load()
        {
            Engine.Post(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log(GetType().Name + " shown");
            Engine.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Played();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Played()
        {
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        /// <summary>Set by a test or the host: the player closes the next videos before their end.</summary>
        public static bool closeEarly;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Played()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (!closeEarly)
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            }
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public static class AppLovin
    {
        public static void Initialize()
        {
        }
    }
}
