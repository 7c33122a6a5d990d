/*
 * Singleton front for the game's advertising. It wraps AdMob banners and interstitials,
 * Chartboost, Unity Ads and a native rate-us popup behind one set of calls. Each network is gated
 * on its own init flag and on a shared no-ads mode, which masks the IsUse properties and
 * IsNoTouchAdsEnable once it is activated. AdMob interstitials are throttled by a request counter,
 * a minimum minute gap persisted in PlayerPrefs and a random roll. When no-touch ads are enabled,
 * Update shows an ad by itself after TouchManager reports no input for a set time, and ad-close
 * handlers restart that idle clock.
 */
using UnityEngine;
using System;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    public class DRABEROAdManager : TMonoSingleton<DRABEROAdManager>
    {
        #region Const Fields
        /// <summary>
        /// PlayerPrefs key holding the time of the last shown AdMob interstitial, stored as the int
        /// produced by Utility.ConvertToUnixTimestamp.
        /// </summary>
        private const string m_lastAdMobInterstisialTimeKey = "LastAdmobInterstisialTimeAd";
        #endregion

        #region Public Fields
        /// <summary>
        /// Minimum minutes that must pass since the last interstitial before a non-forced one may
        /// show; with the default 0, any positive gap passes.
        /// </summary>
        public int AdMobInterstiscialMinute = 0;
        /// <summary>
        /// Non-forced requests needed before one can actually show; the counter resets only after a
        /// show, so with 4 the first request loads, the second and third are dropped and the fourth
        /// is the earliest that can display.
        /// </summary>
        public int AdMobInterstiscialDelayCount = 4;
        #endregion

        #region Fields
        private bool m_isUseAdMob = false;
        private string m_rateUsAppId = string.Empty;
        /// <summary>
        /// Bottom banner id from UM_AdManager.CreateAdBanner; 0 means none exists, and a failed
        /// load sets it back to 0 so the next ShowAdMobBanner creates a new one.
        /// </summary>
        private int m_adMobBannerId = 0;
        /// <summary>
        /// Middle banner id; 0 until the first creation, and a failed load re-requests the banner
        /// instead of resetting this.
        /// </summary>
        private int m_adMobMiddleBannerId = 0;
        private bool m_isUseChartBoost = false;
        private bool m_isNoAdModeActivate = false;
        private bool m_isInitRateUs = false;
        private bool m_isInitUseUnityAds = false;
        /// <summary>
        /// Non-forced interstitial requests since the last show; see ShowAdMobInterstisial for how
        /// each value is handled.
        /// </summary>
        private int m_adMobInterstiscialRequestCount = 0;
        private DateTime m_lastAdMobInterstisialTime;
        /// <summary>
        /// Set in OnAdMobInterstitialLoaded and cleared in OnAdMobInterstitialClosed, the handlers
        /// InitAdMob attaches to the controller events.
        /// </summary>
        private bool m_isInterstitalLoaded = false;
        /// <summary>
        /// Consecutive interstitial load failures; a successful load resets it, and retries stop
        /// once it reaches 5.
        /// </summary>
        private int m_loadInterstitialFailedCount = 0;
        /// <summary>
        /// Seconds without input after which Update shows an ad while no-touch ads are enabled.
        /// </summary>
        private float m_kNoTouchAdsTime = 35.0f;
        /// <summary>
        /// Percent chance, out of 100, that a non-forced interstitial that passed every other gate
        /// is shown.
        /// </summary>
        private float m_kAdmobIntersticialProb = 50.0f;
        private bool m_isNoTouchAdsEnable = false;
        #endregion

        #region Properties
        /// <summary>
        /// Each network flag is masked by no-ads mode, so after ActivateNoAds every show method
        /// guarded by these returns early; nothing in this class clears that mode.
        /// </summary>
        public bool IsUseAdMob { get { return m_isUseAdMob && !m_isNoAdModeActivate; } }
        public bool IsUseChartBoost { get { return m_isUseChartBoost && !m_isNoAdModeActivate; } }
        public bool IsInitRateUs { get { return m_isInitRateUs; } }
        public bool IsUseUnityAds { get { return m_isInitUseUnityAds && !m_isNoAdModeActivate; } }
        public bool IsNoTouchAdsEnable
        {
            set { m_isNoTouchAdsEnable = value; }
            // Reads false in no-ads mode even if it was set to true.
            get { return m_isNoTouchAdsEnable && !m_isNoAdModeActivate; }
        }
        #endregion

        #region Unity Messages
        void Update()
        {
            if (!IsNoTouchAdsEnable)
                return;

            DateTime lastTouchTime = TouchManager.Instance.LastTouchTime;

            // Fires once LastTouchTime is at least 35 seconds old; a last touch at t=100 s
            // triggers at t=135 s.
            if (lastTouchTime.AddSeconds(m_kNoTouchAdsTime) <= DateTime.UtcNow)
            {
                // Unity Ads is used when it reports ready; otherwise a forced AdMob interstitial
                // is tried, which skips the counter, minute and probability gates.
                if (DRABEROAdManager.Instance.IsUnityAdsReady())
                {
                    DRABEROAdManager.Instance.ShowUnityAds("defaultVideoAndPictureZone",
                        new UnityEngine.Advertisements.ShowOptions { pause = true, resultCallback = (result) =>
                        {
                            // Restarts the idle countdown when the video finishes, so time spent
                            // watching does not count as idle.
                            TouchManager.Instance.UpdateLastTouchTime();
                        }
                    });
                }
                else
                {
                    DRABEROAdManager.Instance.ShowAdMobInterstisial(true);
                }
                // Restarted at once as well, so the following frames do not fire again while the
                // ad is opening.
                TouchManager.Instance.UpdateLastTouchTime();
            }

        }
        #endregion
        /// <summary>
        /// Restores the last interstitial time; on first run it seeds the value
        /// AdMobInterstiscialMinute minutes in the past and saves it, so the minute gate is already
        /// open.
        /// </summary>
        public override void Initialize()
        {
            //Load Save Time
            if (PlayerPrefs.HasKey(m_lastAdMobInterstisialTimeKey))
            {
                m_lastAdMobInterstisialTime = Utility.ConvertFromUnixTimestamp(PlayerPrefs.GetInt(m_lastAdMobInterstisialTimeKey));
            }
            else
            {
                m_lastAdMobInterstisialTime = DateTime.UtcNow.AddMinutes(-AdMobInterstiscialMinute);
                PlayerPrefs.SetInt(DRABEROAdManager.m_lastAdMobInterstisialTimeKey, Utility.ConvertToUnixTimestamp(m_lastAdMobInterstisialTime));
            }
        }

        /// <summary>
        /// No-ads mode is held only in memory here, so this purchase check is what turns it back on
        /// after a restart.
        /// </summary>
        public void CheckNoAds()
        {
            if (PurchaseManager.Instance.IsNoAdsPurchased())
            {
                ActivateNoAds();
            }
        }


        /// <summary>
        /// Hides the bottom banner at once; later show calls are blocked through the IsUse
        /// properties.
        /// </summary>
        public void ActivateNoAds()
        {
            m_isNoAdModeActivate = true;

            HideAdMobBanner();
        }

        #region Google Ad Mob
        /// <summary>
        /// The use flag is set before the controller check, so IsUseAdMob is true even when
        /// GoogleMobileAd.controller is null and no interstitial listeners get attached.
        /// </summary>
        public void InitAdMob()
        {
            m_isUseAdMob = true;
            UM_AdManager.instance.Init();
            // DontDestroyOnLoad keeps the UM_AdManager object alive across scene loads.
            DontDestroyOnLoad(UM_AdManager.instance);
            if (GoogleMobileAd.controller == null)
            {
                return;
            }

            GoogleMobileAd.controller.addEventListener("on_interstitial_ad_loaded", OnAdMobInterstitialLoaded);
            GoogleMobileAd.controller.addEventListener("on_interstitial_ad_failed_loading", OnAdMobInterstitialLoadFailed);
            GoogleMobileAd.controller.addEventListener("on_interstitial_ad_closed", OnAdMobInterstitialClosed);
        }

        /// <summary>
        /// After the bottom banner loads, the middle banner is created once if none exists yet.
        /// </summary>
        public void OnAdMobBannerLoaded()
        {
            if (0 == m_adMobMiddleBannerId)
            {
                LoadAdMobMiddleBanner();
            }
        }

        public void OnAdMobBannerLoadFailed()
        {
            m_adMobBannerId = 0;
        }

        /// <summary>
        /// With no banner, a smart banner is created already showing; if one exists but hasn't
        /// loaded, a new one replaces it; otherwise the loaded banner is moved to anchor and shown.
        /// </summary>
        public void ShowAdMobBanner(TextAnchor anchor = TextAnchor.LowerCenter)
        {	
            if (!IsUseAdMob)
            {
                return;
            }	
			if (0 == m_adMobBannerId)
            {
                LoadAdMobBanner(anchor, GADBannerSize.SMART_BANNER, true);
            }
            else
            {
                if (!UM_AdManager.instance.IsBannerLoaded(m_adMobBannerId))
                {
                    LoadAdMobBanner(anchor, GADBannerSize.SMART_BANNER, true);
                    return;
                }

                GoogleMobileAdBanner bannerInfo = UM_AdManager.instance.GetBanner(m_adMobBannerId);
                bannerInfo.SetBannerPosition(anchor);
                UM_AdManager.instance.ShowBanner(m_adMobBannerId);
            }
        }

        /// <summary>
        /// Overwrites the stored id with the new banner's; isOnShow is passed straight through to
        /// CreateAdBanner.
        /// </summary>
        public void LoadAdMobBanner(TextAnchor anchor = TextAnchor.LowerCenter, GADBannerSize bannerSize = GADBannerSize.SMART_BANNER, bool isOnShow = false)
        {
            m_adMobBannerId = UM_AdManager.instance.CreateAdBanner(anchor, bannerSize, isOnShow, OnAdMobBannerLoaded, OnAdMobBannerLoadFailed);
        }


        public void HideAdMobBanner()
        {
            if (0 != m_adMobBannerId)
            {
                UM_AdManager.instance.HideBanner(m_adMobBannerId);
            }
        }


        #region Google Ad Mob
        /// <summary>
        /// Medium-rectangle banner centred on screen, created hidden (isOnShow false), so
        /// ShowAdMobMiddleBanner controls when it appears.
        /// </summary>
        public void LoadAdMobMiddleBanner()
        {
            m_adMobMiddleBannerId = UM_AdManager.instance.CreateAdBanner(TextAnchor.MiddleCenter, GADBannerSize.MEDIUM_RECTANGLE, false, OnAdMobMiddleBannerLoaded, OnAdMobMiddleBannerLoadFailed);
        }

        public void OnAdMobMiddleBannerLoaded()
        {
        }

        /// <summary>
        /// Each failure immediately requests a new middle banner.
        /// </summary>
        public void OnAdMobMiddleBannerLoadFailed()
        {
            LoadAdMobMiddleBanner();
        }

        /// <summary>
        /// Creates the middle banner on first use, then shows it only once UM_AdManager reports it
        /// loaded; until then the call shows nothing.
        /// </summary>
        public void ShowAdMobMiddleBanner()
        {
            if (!IsUseAdMob)
            {
                return;
            }
            if (0 == m_adMobMiddleBannerId)
            {
                LoadAdMobMiddleBanner();
            }

            if(!UM_AdManager.instance.IsBannerLoaded(m_adMobMiddleBannerId))
            {
                return;
            }

            UM_AdManager.instance.ShowBanner(m_adMobMiddleBannerId);
        }

        public void HideAdMobMiddleBanner()
        {
            if (0 == m_adMobMiddleBannerId)
            {
                return;
            }
            UM_AdManager.instance.HideBanner(m_adMobMiddleBannerId);
        }

        /// <summary>
        /// Returns null when no middle banner exists or it hasn't loaded yet; the banner object
        /// comes from GoogleMobileAd.controller.
        /// </summary>
        public GoogleMobileAdBanner GetMiddleBanner()
        {
            if(0 == m_adMobMiddleBannerId)
            {
                return null;
            }
            GoogleMobileAdBanner banner = null;
            if (UM_AdManager.instance.IsBannerLoaded(m_adMobMiddleBannerId))
            {
                banner = GoogleMobileAd.controller.GetBanner(m_adMobMiddleBannerId);
            }

            return banner;
        }

        #endregion

        #region Ad Mob Intersitial AD

        public void OnAdMobInterstitialLoaded()
        {
            m_isInterstitalLoaded = true;
            m_loadInterstitialFailedCount = 0;
        }

        public bool IsInterstitalLoaded()
        {
            return m_isInterstitalLoaded;
        }

        /// <summary>
        /// The counter is bumped after the request, so failures 1 to 5 each trigger a reload and
        /// the sixth in a row does not.
        /// </summary>
        public void OnAdMobInterstitialLoadFailed()
        {
            if (5 > m_loadInterstitialFailedCount)
            {
                LoadAdMobInterstitial();
                ++m_loadInterstitialFailedCount;
            }
        }

        /// <summary>
        /// Clears the loaded flag, preloads the next interstitial and restarts the idle countdown.
        /// </summary>
        public void OnAdMobInterstitialClosed()
        {
            m_isInterstitalLoaded = false;
            LoadAdMobInterstitial();
            TouchManager.Instance.UpdateLastTouchTime();
        }

        public void LoadAdMobInterstitial()
        {
            UM_AdManager.instance.LoadInterstiticalAd();
        }

        /// <summary>
        /// Non-forced calls must pass every gate below. Forced calls skip them. Both paths then
        /// record the show time in PlayerPrefs and reset the request counter.
        /// </summary>
        public void ShowAdMobInterstisial(bool isForce = false)
        {
            if (!IsUseAdMob)
            {
                return;
            }

            ++m_adMobInterstiscialRequestCount;
            if (!isForce)
            {
                // The first request after a show only preloads, and the counter stays at 1 so
                // later requests keep counting.
                if (1 == m_adMobInterstiscialRequestCount)
                {
                    LoadAdMobInterstitial();
                    return;
                }

                if (!m_isInterstitalLoaded)
                {
                    return;
                }
                // With a delay count of 4, requests 2 and 3 return here and request 4 goes on.
                if (AdMobInterstiscialDelayCount > m_adMobInterstiscialRequestCount)
                {
                    return;
                }

                // Needs strictly more than AdMobInterstiscialMinute minutes since the last show;
                // with 3, a gap of exactly 3.0 minutes returns and 3.1 goes on.
                if (AdMobInterstiscialMinute >= (DateTime.UtcNow - m_lastAdMobInterstisialTime).TotalMinutes)
                {
                    return;
                }

                // A roll above 50 rejects, so about half of eligible requests show; a rejected
                // request leaves counter and time untouched, so the next request is eligible again
                // at once.
                if (m_kAdmobIntersticialProb < UnityEngine.Random.Range(0.0f, 100.0f))
                {
                    return;
                }
				
                UM_AdManager.instance.ShowInterstiticalAd();
            }
            else
            {
                // Forced path: when nothing is loaded, StartInterstitialAd is called instead of
                // ShowInterstiticalAd.
                if (!m_isInterstitalLoaded)
                {
                    UM_AdManager.instance.StartInterstitialAd();
                }
                else
                {
                    UM_AdManager.instance.ShowInterstiticalAd();
                }        
            }

            // Reached by every forced call and by non-forced ones that passed all gates;
            // Initialize reads the saved time back after a restart.
            m_lastAdMobInterstisialTime = DateTime.UtcNow;
            PlayerPrefs.SetInt(DRABEROAdManager.m_lastAdMobInterstisialTimeKey, Utility.ConvertToUnixTimestamp(m_lastAdMobInterstisialTime));
            m_adMobInterstiscialRequestCount = 0;
        }

        #endregion

        #endregion

        #region ChartBoost

        /// <summary>
        /// Caches interstitial, more-apps and rewarded video at the default location, and restarts
        /// the idle countdown whenever a Chartboost interstitial closes.
        /// </summary>
        public void InitChartBoost()
        {
            m_isUseChartBoost = true;

            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
            ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
            ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);

            ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
        }

        void didCloseInterstitial(ChartboostSDK.CBLocation location)
        {
            TouchManager.Instance.UpdateLastTouchTime();
        }

        public void ShowChartBoostInterstiscial()
        {
            if (!IsUseChartBoost)
            {
                return;
            }

            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
        }

        public void ShowChartBoostMoreApps()
        {
            Debug.Log("Show More Apps 1");
            Debug.Log("Show More Apps 2");
            ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
        }

        public void ShowChartBoostVideo()
        {
            if (!IsUseChartBoost)
            {
                return;
            }

            ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
        }


        #endregion

        #region Unity Ads

        /// <summary>
        /// The flag is set even on unsupported platforms, so IsUseUnityAds can be true without
        /// Initialize having been called on Unity Ads.
        /// </summary>
        public void InitUnityAds(string appId)
        {
            m_isInitUseUnityAds = true;
            if (UnityEngine.Advertisements.Advertisement.isSupported)
            {
                UnityEngine.Advertisements.Advertisement.allowPrecache = true;
                UnityEngine.Advertisements.Advertisement.Initialize(appId, false);

                Debug.Log("Unity Ads Init");
            }
            else
            {
                Debug.Log("Platform not supported");
            }
        }

        /// <summary>
        /// Queries isReady twice, once for the log line and once for the returned value.
        /// </summary>
        public bool IsUnityAdsReady(string zone = null)
        {
            Debug.Log("Unity Ads is Ready(" + zone + ") : " + UnityEngine.Advertisements.Advertisement.isReady(zone));
            return UnityEngine.Advertisements.Advertisement.isReady(zone);
        }

        public void ShowUnityAds(string zone = null, UnityEngine.Advertisements.ShowOptions option = null)
        {
            UnityEngine.Advertisements.Advertisement.Show(zone, option);
        }

	/// <summary>
	/// Wrappers that pick a fixed zone name for ShowUnityAds.
	/// </summary>
	public void ShowUnityVideoAds(UnityEngine.Advertisements.ShowOptions option = null)
        {
            ShowUnityAds("defaultVideoAndPictureZone", option);
        }
	
        public void ShowUnityRewardedAds(UnityEngine.Advertisements.ShowOptions option = null)
        {
            ShowUnityAds("rewardedVideoZone", option);
        }
        #endregion

		#region Rate Us
        /// <summary>
        /// The same id is later passed both as the Apple id and as the Android app URL.
        /// </summary>
        public void InitRateUs(string appId)
        {
            m_isInitRateUs = true;
            m_rateUsAppId = appId;
        }

        /// <summary>
        /// Does nothing until InitRateUs has run; each call builds and starts a new popup.
        /// </summary>
        public void ShowRateUsPopup()
        {
            if (!IsInitRateUs)
            {
                return;
            }

            MobileNativeRateUs rate = new MobileNativeRateUs("Like this game?", "Please rate to support future updates!");
            rate.SetAppleId(m_rateUsAppId);
            rate.SetAndroidAppUrl(m_rateUsAppId);

            rate.Start();
        }
        #endregion
        /// <summary>
        /// Lets Chartboost handle the back key first; SystemManager skips its own back callbacks
        /// when this returns true.
        /// </summary>
        public bool OnBackPressed()
        {
            return ChartboostSDK.CBExternal.onBackPressed();
        }

        /// <summary>
        /// These methods add external handlers to Chartboost events with +=, so registering the
        /// same delegate twice makes it run twice per event.
        /// </summary>
        public void ChartShowInterstitialOpenFunc(Action<ChartboostSDK.CBLocation> _didShowInterstitial)
        {
            ChartboostSDK.Chartboost.didDisplayInterstitial += _didShowInterstitial;
        }

        public void ChartShowInterstitialCloseFunc(Action<ChartboostSDK.CBLocation> _didCloseInterstitial)
        {
            ChartboostSDK.Chartboost.didCloseInterstitial += _didCloseInterstitial;
        }

        public void ChartboostMoreAppOpenFunc(Action<ChartboostSDK.CBLocation> _didDisplayMoreApps)
        {
            ChartboostSDK.Chartboost.didDisplayMoreApps += _didDisplayMoreApps;
        }

        public void ChartboostMoreAppCloseFunc(Action<ChartboostSDK.CBLocation> _didCloseMoreApps)
        {
            ChartboostSDK.Chartboost.didCloseMoreApps += _didCloseMoreApps;
        }

        /// <summary>
        /// Purchase hook with the same effect as ActivateNoAds.
        /// </summary>
        public void OnNoAdsPurchase()
        {
            ActivateNoAds();
        }
    }
}
