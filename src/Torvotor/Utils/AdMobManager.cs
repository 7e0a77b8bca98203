using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Torvotor.Utils
{
    /// <summary>
    /// Ads through Google Mobile Ads: one banner at the top or bottom of the screen and full-screen
    /// (interstitial) ads. Nothing is requested or shown once the DisableAds setting is on, and
    /// turning it on removes the banner. Created on first access of Instance.
    /// </summary>
    public class AdMobManager : AdsBase
    {
        #region Constants

        private const string BANNER_AD_UNIT_ID = "banner-ad-unit";
        private const string INTERSTITIAL_AD_UNIT_ID = "interstitial-ad-unit";

        #endregion Constants

        #region Fields

        private static AdMobManager instance;

        /// <summary>
        /// Raised when a requested banner has arrived.
        /// </summary>
        public static event Action OnBannerLoaded;

        private BannerView bannerView;
        private bool bannerAdLoaded;
        private AdPosition bannerPos = AdPosition.Top;

        private InterstitialAd interstitialAd;
        private bool waitingForFullScreen;

        #endregion Fields

        #region Properties

        public static AdMobManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdMobManager();
                }
                return instance;
            }
        }

        public bool BannerAdLoaded
        {
            get { return bannerAdLoaded; }
        }

        public AdPosition BannerPos
        {
            get { return bannerPos; }
        }

        /// <summary>
        /// Banners are allowed where the device allows them and ads are not disabled.
        /// </summary>
        public bool AllowToShowBanner
        {
            get { return GameManager.Instance.AllowToShowBanner && !AdsDisabled; }
        }

        public override bool WaitingForFullScreen
        {
            get { return waitingForFullScreen; }
        }

        private bool AdsDisabled
        {
            get { return GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds); }
        }

        #endregion Properties

        private AdMobManager()
        {
            Settings.OnDisabledAds += Settings_OnDisabledAds;
            RequestFullScreenAd();
        }

        #region Public methods

        /// <summary>
        /// Requests a banner at the position, replacing an earlier one. OnBannerLoaded is raised
        /// when it arrives.
        /// </summary>
        public void RequestBanner(AdPosition position)
        {
            if (!AllowToShowBanner)
                return;

            DestroyBanner();
            bannerPos = position;
            bannerView = new BannerView(BANNER_AD_UNIT_ID, AdSize.Banner, position);
            bannerView.OnBannerAdLoaded += BannerView_OnBannerAdLoaded;
            bannerView.LoadAd(new AdRequest());
        }

        /// <summary>
        /// Shows the requested banner's view, which then appears as soon as the banner arrives.
        /// </summary>
        public void ShowBannerBg()
        {
            if (bannerView != null)
                bannerView.Show();
        }

        /// <summary>
        /// Height of the shown banner in screen pixels, 0 while no banner is shown.
        /// </summary>
        public float GetBannerHeightPx()
        {
            if (!bannerAdLoaded)
                return 0f;
            return bannerView.GetHeightInPixels();
        }

        /// <summary>
        /// Height of the shown banner in main-camera world units: Screen.height pixels span
        /// 2 × orthographicSize units.
        /// </summary>
        public float GetBannerHeightMainCameraUnits()
        {
            return GetBannerHeightPx() * 2f * Camera.main.orthographicSize / Screen.height;
        }

        /// <summary>
        /// With no ad ready, the next one is requested and nothing is shown. The ad's close runs
        /// closeAction.
        /// </summary>
        public override bool TryShowFullScreenAd(bool force)
        {
            if (AdsDisabled)
                return false;
            if (interstitialAd == null || !interstitialAd.CanShowAd())
            {
                if (!waitingForFullScreen)
                    RequestFullScreenAd();
                return false;
            }

            interstitialAd.Show();
            return true;
        }

        #endregion Public methods

        #region Private methods

        private void RequestFullScreenAd()
        {
            if (AdsDisabled)
                return;

            waitingForFullScreen = true;
            InterstitialAd.Load(INTERSTITIAL_AD_UNIT_ID, new AdRequest(), InterstitialAd_Loaded);
        }

        private void DestroyBanner()
        {
            if (bannerView != null)
            {
                bannerView.Destroy();
                bannerView = null;
            }
            bannerAdLoaded = false;
        }

        #endregion Private methods

        #region Handlers

        private void BannerView_OnBannerAdLoaded()
        {
            bannerAdLoaded = true;
            if (OnBannerLoaded != null)
                OnBannerLoaded();
        }

        /// <summary>
        /// A failed request leaves no ad; the next TryShowFullScreenAd asks again.
        /// </summary>
        private void InterstitialAd_Loaded(InterstitialAd ad, LoadAdError error)
        {
            waitingForFullScreen = false;
            if (error != null)
                return;

            interstitialAd = ad;
            interstitialAd.OnAdFullScreenContentClosed += InterstitialAd_OnAdFullScreenContentClosed;
        }

        /// <summary>
        /// An interstitial shows once, so the next one is requested after the close.
        /// </summary>
        private void InterstitialAd_OnAdFullScreenContentClosed()
        {
            interstitialAd.Destroy();
            interstitialAd = null;
            if (closeAction != null)
                closeAction();
            RequestFullScreenAd();
        }

        private void Settings_OnDisabledAds()
        {
            DestroyBanner();
            if (interstitialAd != null)
            {
                interstitialAd.Destroy();
                interstitialAd = null;
            }
        }

        #endregion Handlers
    }
}
