/*
 * Extends ScreenRelativePosition by shifting the object the banner's height away from whichever
 * screen edge the ad banner occupies. With a top banner and a top-anchored object it moves down,
 * and with a bottom banner and a bottom-anchored object it moves up. Every other combination gets
 * no shift. The shift lives in bannerTransformVector and is recomputed on enable, on banner load
 * and on ads being disabled. TransformPosition then adds it after the base positioning.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.Percussion.Utils
{
    public class PercussionScreenRelativePosition : ScreenRelativePosition {

        public enum Direction { DOWN, UP }
        private float bannerHeight;
        public float BannerHeight
        {
            set { bannerHeight = value; }
            // Reads the height from AdMobManager in main-camera units on every access.
            get { return AdMobManager.Instance.GetBannerHeightMainCameraUnits() ; }
        }

        private Vector3 bannerTransformVector;
      
        public Direction direction
        {
            get
            {
                // Any banner position other than Top or Bottom is treated as DOWN.
                switch (AdMobManager.Instance.BannerPos)
                {
                    case GoogleMobileAds.Api.AdPosition.Top:
                        return Direction.DOWN;
                    case GoogleMobileAds.Api.AdPosition.Bottom:
                        return Direction.UP;
                }
                return Direction.DOWN;
            }
        }

        void OnEnable()
        {
            AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
            // When banners are not allowed, the shift is cleared instead, so the object takes its
            // plain base position.
            if (AdMobManager.Instance.AllowToShowBanner)
            {
                AdMobManager_OnBannerLoaded();
            }
            else
            {
                Settings_OnDisabledAds();
            }
            Settings.OnDisabledAds += Settings_OnDisabledAds;
        }
        void OnDisable()
        {
            AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
            Settings.OnDisabledAds -= Settings_OnDisabledAds;
        }

        private void AdMobManager_OnBannerLoaded()
        {
            if (direction == Direction.DOWN && horizontalEdge == HorizontalEdge.TOP)
            {
                bannerTransformVector = BannerHeight * Vector3.down;
            }
            else if (direction == Direction.UP && horizontalEdge == HorizontalEdge.BOTTOM)
            {
                bannerTransformVector = BannerHeight * Vector3.up;
            }
            else
            {
                bannerTransformVector = Vector3.zero;
            }
            TransformPosition();
        }
        private void Settings_OnDisabledAds()
        {
            bannerTransformVector = Vector3.zero;
            TransformPosition();
        }
        protected override void TransformPosition()
        {
            base.TransformPosition();
            // The base places the object relative to its screen edge first, and the shift is added
            // to that result. A banner 0.8 units high at the top moves a top-anchored object 0.8
            // units down.
            transform.position += bannerTransformVector;
        }
    }
}
