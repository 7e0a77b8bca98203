/*
 * Adjusts the vertical offsets of a set of RectTransforms supplied by a subclass, so they clear a
 * bottom UI margin and the ad banner. It also computes scroll content sizes. In Awake it captures
 * the subclass list once and reads the bottom margin from the scene's MainMenuGUIManager, then
 * applies that margin. Next it either applies the banner offset at once or waits for
 * AdMobManager's banner-loaded event. The ads-disabled event resets the top offsets to zero.
 * Children under Canvas are found by hierarchy path and cached on first use by the protected
 * properties.
 */
using UnityEngine;
using Torvotor;
using Torvotor.Utils;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Torvotor.Percussion.Utils
{
    public abstract class PanelResizer : MonoBehaviour {

        private const float MARGIN = 2f;
        /// <summary>
        /// Read once in Awake and stored in rTransforms, which every later adjustment iterates.
        /// </summary>
        protected abstract List<RectTransform> RTransforms{ get; }
        private List<RectTransform> rTransforms;
        private float bottomMargin;

        private Canvas canvas;
        private RectTransform panel;
        private ScrollRect list;
        private Transform viewport;
        private Transform content;
        /// <summary>
        /// Each of these getters looks its object up by path on first access and caches it. Unity's
        /// overloaded null check also re-runs the lookup if the cached object was destroyed.
        /// </summary>
        protected Canvas Canvas { get {
                if (canvas == null)
                {
                    canvas = transform.Find("Canvas").GetComponent<Canvas>();
                }
       
                return canvas; } }
        protected RectTransform Panel
        {
            get
            {
                if (panel == null)
                {
                    panel = transform.Find("Canvas/Panel").GetComponent<RectTransform>();
                }

                return panel;
            }
        }
        protected ScrollRect List
        {
            get
            {
                if (list == null)
                {
                    list = transform.Find("Canvas/Panel/List").GetComponent<ScrollRect>();
                }

                return list;
            }
        }
        protected Transform Viewport
        {
            get
            {
                if (viewport == null)
                {
                    viewport = transform.Find("Canvas/Panel/List/Viewport");
                }

                return viewport;
            }
        }
        protected Transform Content
        {
            get
            {
                if (content == null)
                {
                    content = transform.Find("Canvas/Panel/List/Viewport/Content");
                }

                return content;
            }
        }
        protected void Awake()
        {
            Settings.OnDisabledAds += DisableAds;
            rTransforms = RTransforms;
            // The margin value is copied once, so later changes on the manager do not move these
            // panels.
            bottomMargin = FindObjectOfType<MainMenuGUIManager>().bottomMargin;
            CountBottomMargin();

            // Checking the flag covers a banner that finished loading before this Awake ran.
            // Otherwise the handler is deferred until the event.
            if(AdMobManager.Instance.BannerAdLoaded)
            {
                OnBannerLoaded();
            }
            else
            {
                AdMobManager.OnBannerLoaded += OnBannerLoaded;
            }
           
        }
        /// <summary>
        /// Both events are static, so unsubscribing here stops them calling into a destroyed
        /// object.
        /// </summary>
        private void OnDestroy()
        {
            Settings.OnDisabledAds -= DisableAds;
            AdMobManager.OnBannerLoaded -= OnBannerLoaded;
        }
        /// <summary>
        /// Returns Content's current sizeDelta with only y replaced, measured relative to the panel
        /// height. For 5 elements of height 40, size is 5*40*2 = 400. With a panel height of 1000,
        /// y becomes -(1000-400) = -600. With a panel height of 300, y becomes 400-300 = 100.
        /// </summary>
        protected Vector2 CountContentSize(int elementCount, float elementHeight)
        {
            if (elementCount == 0)
            {
                Debug.Log("EMPTY");
                // With no elements, x is fixed at 800 and y is the negative panel height.
                return new Vector2(800, -Panel.rect.height);
            }
            Vector2 contentSize = Content.GetComponent<RectTransform>().sizeDelta;

            float size = elementCount * elementHeight * MARGIN;
            Debug.Log("size: " + size + " Panel.rect.height: " + Panel.rect.height);
            if (size < Mathf.Abs(Panel.rect.height))
            {
                contentSize.y = -(Panel.rect.height - size);
                Debug.Log("size < Panel : " + contentSize);
            }
            else
            {
                contentSize.y = size - Panel.rect.height;
                Debug.Log("size > Panel : " + contentSize);
            }

            return contentSize;
        }
        private void CountBottomMargin()
        {
            float anotherMargin;
            foreach (RectTransform rTransform in rTransforms)
            {
                // Converts the pixel margin to a 600-pixel-high reference and takes 85 percent of
                // it. A margin of 100 on a 1200-pixel screen gives 100*600/1200*0.85 = 42.5.
                anotherMargin = bottomMargin * 600f / Screen.height * 0.85f;
                rTransform.offsetMin = new Vector2(rTransform.offsetMin.x, anotherMargin);
            }
        }
        private void DisableAds()
        {
            foreach (RectTransform rTransform in rTransforms)
            {
                // Zeroes the top offset, which removes any banner shift previously applied.
                rTransform.offsetMax = new Vector2(rTransform.offsetMax.x, 0);
            }
        }
        private void OnBannerLoaded()
        {
            foreach (RectTransform rTransform in rTransforms)
            {
                // Lowers the top edge by the banner height minus 5 pixels, scaled to the 600-pixel
                // reference. A 100-pixel banner on a 1200-pixel screen lowers it by 95*0.5 = 47.5.
                // The change is relative to the current offset.
                rTransform.offsetMax = new Vector2(rTransform.offsetMax.x, rTransform.offsetMax.y - (AdMobManager.Instance.GetBannerHeightPx() - 5f) * 600f / Screen.height);
            }
        }
    }
}
