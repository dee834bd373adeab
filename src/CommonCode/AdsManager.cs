/*
 * Wraps the Google Mobile Ads plugin behind one persistent singleton that holds a banner, a map of
 * interstitials keyed by ad unit ID, and the plugin's shared rewarded video. Each ad type reloads
 * itself: it retries six seconds after a failed load and loads a fresh ad after one closes. Show
 * calls store one-shot finish or fail delegates. Ad events only raise flags, and Update runs and
 * clears the delegates on the next frame. init is called before the load methods, as AdManager
 * does.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using UnityEngine;
using System.Collections;

namespace CommonCode
{
    public class AdsManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned by the static constructor, so touching the type is enough to create the
        /// manager.
        /// </summary>
        public static AdsManager instance;
        public const string TAG = "AdsManager ";
    
        /// <summary>
        /// A single slot shared by interstitials and rewarded video. Each show call overwrites it,
        /// and Update clears it after one call.
        /// </summary>
        public System.Action onAdsFinishDelegate;
        public System.Action onAdsFailDelegate;

        /// <summary>
        /// Set true by the banner's loaded event and read by isBannerValid.
        /// </summary>
        private bool isBannerLoaded;
        /// <summary>
        /// Set by the rewarded event and checked on close to choose between finish and fail.
        /// rewardedVideo clears it before each show.
        /// </summary>
        private bool needRewardWhenVideoClose;

        private BannerView bannerView;
        private string bannerID;

        /// <summary>
        /// Holds one InterstitialAd per ad unit ID. An entry is replaced with a new object after
        /// its ad closes or fails to load.
        /// </summary>
        private Dictionary<string, InterstitialAd> interstitials = new Dictionary<string, InterstitialAd>();

        /// <summary>
        /// Raised by onAdsFinish and onAdsFail from ad events, then consumed in Update.
        /// </summary>
        private bool needRunOnAdsFinish;
        private bool needRunOnAdsFail;
        
        /// <summary>
        /// Runs once, on first use of the type. It builds a GameObject that survives scene loads,
        /// so the coroutines and Update keep a live host.
        /// </summary>
        static AdsManager()
        {
            GameObject container = new GameObject("AdsManager");
            instance = container.AddComponent<AdsManager>();
            DontDestroyOnLoad(container);
        }

        // Update is called once per frame
        void Update()
        {
            // The flag is cleared even when no delegate is set, so a finish with no listener is
            // dropped rather than delivered to a delegate stored later.
            if (needRunOnAdsFinish)
            {
                needRunOnAdsFinish = false;
                if (onAdsFinishDelegate != null)
                {
                    // The delegate runs before the slot is cleared. If this delegate starts
                    // another show, the delegate that show stores is cleared on the next line.
                    onAdsFinishDelegate();
                    onAdsFinishDelegate = null;
                }
            }
            if (needRunOnAdsFail)
            {
                needRunOnAdsFail = false;
                if (onAdsFailDelegate != null)
                {
                    onAdsFailDelegate();
                    onAdsFailDelegate = null;
                }
            }
        }

        #region Init

        public void init(String appid)
        {
            // Initializes the ads SDK with the app ID, along with the AppLovin mediation adapter.
            MobileAds.Initialize(appid);
            AppLovin.Initialize();
        }

        #endregion
    
        #region ManageAds

        #region Banner
        public void initBanner(String adid)
        {
            Debug.Log(TAG + "initBanner " + adid);
            // Uses the standard banner size, anchored to the bottom of the screen.
            bannerView = new BannerView(adid, AdSize.Banner, AdPosition.Bottom);
            bannerID = adid;
            bannerView.LoadAd(getBannerAdRequest());

            bannerView.OnAdLoaded += (sender, args) => { Debug.Log(TAG + "bannerView.OnAdLoaded"); isBannerLoaded = true;};
            bannerView.OnAdFailedToLoad += (sender, args) =>
            {
                Debug.Log(TAG + "bannerView.OnAdFailedToLoad");
                // Retries after 6 seconds with the same BannerView. Each new failure schedules
                // another retry, so retrying goes on until a load succeeds.
                StartCoroutine(loadBannerAdDelay(6, adid));
            };
            bannerView.OnAdOpening += (sender, args) =>{ Debug.Log(TAG + "bannerView.OnAdOpening");};
            bannerView.OnAdClosed += (sender, args) => { Debug.Log(TAG + "bannerView.OnAdClosed"); };
            bannerView.OnAdLeavingApplication += (sender, args) => { Debug.Log(TAG + "bannerView.OnAdLeavingApplication"); };
        }

        /// <summary>
        /// Waits the given number of seconds, then reloads the existing bannerView with a fresh
        /// request.
        /// </summary>
        IEnumerator loadBannerAdDelay(float time, String adid)
        {
            yield return new WaitForSeconds(time);
            bannerView.LoadAd(getBannerAdRequest());
        }

        private AdRequest getBannerAdRequest()
        {
            // A plain request with no targeting. The interstitial and rewarded request builders
            // below are built the same way.
            return new AdRequest.Builder().Build();
        }
        #endregion

        #region Interstitial
    
        public void addInterstitialId(String adid)
        {
            Debug.Log(TAG + "addInterstitialId " + adid);

            // Repeated IDs are ignored, so each ID gets one entry and this call starts one load.
            if (interstitials.ContainsKey(adid) == false)
            {
                InterstitialAd interstitial = getNewInterstitialAd(adid);
                interstitials.Add(adid, interstitial);
                interstitial.LoadAd(getInterstitialAdAdRequest());
            }
        }
    
        /// <summary>
        /// The handlers capture adid, so every replacement this method creates gets the same
        /// reload-on-close and retry-on-failure behavior for that ID.
        /// </summary>
        private InterstitialAd getNewInterstitialAd(String adid)
        {
            InterstitialAd interstitial = new InterstitialAd(adid);
            interstitial.OnAdLoaded += new EventHandler<EventArgs>((sender, args) => { Debug.Log(TAG + "interstitial.OnAdLoaded"); ;});
            interstitial.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>((sender, args) =>
            {
                Debug.Log(TAG + "interstitial.OnAdFailedToLoad");
                StartCoroutine(loadInterstitialAdDelay(6, adid));

            });
            interstitial.OnAdOpening += new EventHandler<EventArgs>((sender, args) =>
            {
                Debug.Log(TAG + "interstitial.OnAdOpening");

            });
            interstitial.OnAdClosed += new EventHandler<EventArgs>((sender, args) => {
                Debug.Log(TAG + "interstitial.OnAdClosed");
                // The replacement is created first; the old object is then destroyed and removed,
                // and the new one added and loaded. Removing first keeps Dictionary.Add from
                // throwing on the existing key.
                InterstitialAd newInterstitial = getNewInterstitialAd(adid);
                if (interstitials.ContainsKey(adid))
                {
                    interstitials[adid].Destroy();
                    interstitials.Remove(adid);
                }
                interstitials.Add(adid, newInterstitial);
                newInterstitial.LoadAd(getInterstitialAdAdRequest());
                // Closing counts as finishing, whatever the user did inside the ad. This raises
                // the flag that Update acts on.
                onAdsFinish();
            });
            interstitial.OnAdLeavingApplication += new EventHandler<EventArgs>((sender, args) => { Debug.Log(TAG + "interstitial.OnAdLeavingApplication");});

            return interstitial;
        }

        IEnumerator loadInterstitialAdDelay(float time, String adid)
        {
            yield return new WaitForSeconds(time);
            // Replaces the failed object the same way a close does, but raises no finish, since
            // nothing was shown.
            InterstitialAd newInterstitial = getNewInterstitialAd(adid);
            if (interstitials.ContainsKey(adid))
            {
                interstitials[adid].Destroy();
                interstitials.Remove(adid);
            }
            interstitials.Add(adid, newInterstitial);
            newInterstitial.LoadAd(getInterstitialAdAdRequest());
        }

        private AdRequest getInterstitialAdAdRequest()
        {
            return new AdRequest.Builder().Build();
        }

        #endregion

        #region RewardedVideo

        public void addRewardedVideoId(String adid)
        {
            Debug.Log(TAG + "addRewardedVideoId " + adid);

            // The rewarded video is the plugin's one shared instance. adid only picks the unit to
            // load, and the handlers below attach to that shared instance.
            RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);

            RewardBasedVideoAd.Instance.OnAdLoaded +=new EventHandler<EventArgs>((sender, args) => { Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdLoaded");});

            RewardBasedVideoAd.Instance.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>((sender, args) =>
            {
                Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdFailedToLoad " + args.Message);
                StartCoroutine(loadRewardedVideoDelay(6, adid));

            });

            RewardBasedVideoAd.Instance.OnAdOpening += new EventHandler<EventArgs>((sender, args) =>
            {
                Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdOpening");
            });

            RewardBasedVideoAd.Instance.OnAdStarted += new EventHandler<EventArgs>((sender, args) => { Debug.Log("RewardBasedVideoAd.Instance.OnAdStarted"); });

            RewardBasedVideoAd.Instance.OnAdRewarded += new EventHandler<Reward>((sender, args) =>
            {
                Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdRewarded");
                // Only records that the reward was earned. The delegates run after the video
                // closes.
                needRewardWhenVideoClose = true;
            });

            RewardBasedVideoAd.Instance.OnAdClosed += new EventHandler<EventArgs>((sender, args) =>
            {
                Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdClosed");
                // Starts loading the next video before reporting, so one is loading while the game
                // handles the result.
                RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);

                // Example: a user who watches until the reward and then closes gets finish. One
                // who closes early leaves the flag false and gets fail.
                if (needRewardWhenVideoClose)
                {
                    onAdsFinish();
                }
                else
                {
                    onAdsFail();
                }
            });
            
            RewardBasedVideoAd.Instance.OnAdLeavingApplication += new EventHandler<EventArgs>((sender, args) => {
                Debug.Log(TAG + "RewardBasedVideoAd.Instance.OnAdLeavingApplication");
            });
        }

        IEnumerator loadRewardedVideoDelay(float time, String adid)
        {
            yield return new WaitForSeconds(time);
            RewardBasedVideoAd.Instance.LoadAd(getRewardedVideoAdRequest(), adid);
        }

        private AdRequest getRewardedVideoAdRequest()
        {
            return new AdRequest.Builder().Build();
        }

        #endregion

        #endregion

        #region Show ads

        public bool isInterstitialValid(String adid)
        {
            if (interstitials.ContainsKey(adid))
            {
                // An ID never passed to addInterstitialId reports false instead of throwing.
                return interstitials[adid].IsLoaded();
            }
            return false;
        }

        public void interstitialAds(String adid, System.Action onAdsFinishDelegate)
        {
            // When no ad is loaded, nothing is shown and the delegate is not stored, so it never
            // runs for this call.
            if (interstitials.ContainsKey(adid) && isInterstitialValid(adid))
            {
                this.onAdsFinishDelegate = onAdsFinishDelegate;
                interstitials[adid].Show();
            }
        }

        public bool isRewardedVideoValid(String adid)
        {
            // Reports the state of the shared rewarded instance, so the result is the same for any
            // adid.
            return RewardBasedVideoAd.Instance.IsLoaded();
        }

        public void rewardedVideo(String adid, System.Action onAdsFinishDelegate, System.Action onAdsFailDelegate = null)
        {
            // Both delegates are stored even when no video is loaded. In that case this call shows
            // nothing, so neither runs from it.
            needRewardWhenVideoClose = false;
            this.onAdsFinishDelegate = onAdsFinishDelegate;
            this.onAdsFailDelegate = onAdsFailDelegate;
            if (RewardBasedVideoAd.Instance.IsLoaded())
            {
                RewardBasedVideoAd.Instance.Show();
            }
        }

        public void setBannerVisiable(bool visiable)
        {
            Debug.Log(TAG + "setBannerVisiable " + visiable);
            // Does nothing until initBanner has created the view.
            if (bannerView == null)
            {
                return;
            }
            if (visiable)
            {
                bannerView.Show();
            }
            else
            {
                bannerView.Hide();
            }
        }

        public bool isBannerValid()
        {
            return isBannerLoaded;
        }

        #endregion

        
        /// <summary>
        /// Only sets a flag; the delegate runs in the next Update.
        /// </summary>
        public void onAdsFinish()
        {
            needRunOnAdsFinish = true;
        }

        public void onAdsFail()
        {
            needRunOnAdsFail = true;
        }
    }
}
