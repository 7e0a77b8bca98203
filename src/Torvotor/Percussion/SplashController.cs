/*
 * Runs the splash screen: Awake finds the Lights and Drums under the Container, restyles their
 * sprites and subscribes AfterAd to the ad manager's close action, and Start begins a polling
 * coroutine. That coroutine waits until banners are not allowed or Light1 has reached its end
 * position. It then plays the splash animation, may widen the one remaining spotlight while it
 * plays, and hands over to ToggleGui. ToggleGui waits for the animation to end, then either shows
 * ads or calls AfterAd, which hides the Container. Each wait is a coroutine that restarts itself
 * by name one frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using Torvotor.Percussion.Utils;
using System.Collections;
using Torvotor.Utils;

namespace Torvotor.Percussion
{
    public class SplashController : MonoBehaviour
    {
        /// <summary>
        /// Used twice: as the range given to the one light left on, and as the spot angle in
        /// degrees at which LightsOn stops widening.
        /// </summary>
        int lightRange = 65;
        Transform light1;
        Transform drums;
        Transform lights;
        float width;
        float height;
        new Animation animation;
        Transform container;
        /// <summary>
        /// Looked up once by child name and cached; Awake relies on it, so without a child named
        /// Container the lookups there throw.
        /// </summary>
        public Transform Container
        {
            get
            {
                if (container == null)
                {
                    container = transform.Find("Container");
                }
                return container;
            }
        }
        Material defaultMaterial;

        void Awake()
        {
            lights = Container.Find("Lights");
            light1 = Container.Find("Lights/Light1");
            drums = Container.Find("Drums");
            // Light1's sprite material is reused later by ChangeSprites for the drum sprites.
            defaultMaterial = light1.GetComponent<SpriteRenderer>().material;
            animation = GetComponent<Animation>();
            // Subscribing here lets the ad manager call AfterAd when an ad closes; AfterAd removes
            // the handler itself.
            AdMobManager.Instance.closeAction += AfterAd;

            ChangeSprites();
        }

        void Start()
        {
            StartCoroutine("LightsCoroutines");
        }

        private void AfterAd()
        {
            Container.gameObject.SetActive(false);
            AdMobManager.Instance.closeAction -= AfterAd;
        }

        /// <summary>
        /// Lights sprites cast shadows, while drum sprites are tinted gray, receive shadows, and
        /// take Light1's material only when banners are not allowed.
        /// </summary>
        void ChangeSprites()
        {
            foreach (var sprite in lights.GetComponentsInChildren<SpriteRenderer>())
            {
                sprite.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
            foreach (var sprite in drums.GetComponentsInChildren<SpriteRenderer>())
            {
                if (!GameManager.Instance.AllowToShowBanner)
                {
                    sprite.material = defaultMaterial;
                }
                sprite.color = Color.gray;
                sprite.receiveShadows = true;
            }
        }

        /// <summary>
        /// Keeps the first Light in hierarchy order on, with range lightRange, and disables every
        /// later one.
        /// </summary>
        void DisableLights()
        {
            bool first = true;
            foreach (var light in lights.GetComponentsInChildren<Light>())
            {
                if (!first)
                {
                    light.enabled = false;
                    continue;
                }
                light.range = lightRange;
                first = false;
            }

        }
        IEnumerator LightsCoroutines()
        {
            yield return null;
            // Unity's Vector3 equality is approximate, so this passes once Light1 is within a tiny
            // distance of (0, 0, SPLASH_LIGHTS_Z_POSITION); until then the else branch polls again
            // next frame.
            if (!GameManager.Instance.AllowToShowBanner || light1.GetComponent<BezierController>().transform.position == new Vector3(0, 0, Constants.SPLASH_LIGHTS_Z_POSITION))
            {
                animation.Play();
                if (GameManager.Instance.AllowToShowBanner)
                {
                    DisableLights();
                    StartCoroutine("LightsOn", light1.GetComponentInChildren<Light>());
                }

                StartCoroutine("ToggleGui");
                yield break;
            }
            else
            {
                StartCoroutine("LightsCoroutines");
            }
        }


        /// <summary>
        /// Each call adds 0.7 degrees and reschedules itself one frame later while the animation
        /// plays; a light starting at 30 degrees, for example, stops after about 51 steps at
        /// roughly 65.7.
        /// </summary>
        IEnumerator LightsOn(Light light)
        {
            yield return 0;
            light.spotAngle += 0.7f;

            if (animation.isPlaying && light.spotAngle <= lightRange)
            {
                StartCoroutine("LightsOn", light1.GetComponentInChildren<Light>());
            }
        }

        /// <summary>
        /// Polls each frame until the animation ends, then pauses 1.5 seconds before deciding on
        /// ads.
        /// </summary>
        IEnumerator ToggleGui()
        {
            yield return null;
            if (animation.isPlaying)
            {
                StartCoroutine("ToggleGui");
                yield break;
            }
            yield return new WaitForSeconds(1.5f);
            if (!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds))
            {
                AdMobManager.Instance.RequestBanner(GoogleMobileAds.Api.AdPosition.Top);
                AdMobManager.Instance.ShowBannerBg();
                // Holds the full-screen attempt until the ads manager no longer reports that it is
                // waiting.
                while (GameManager.Instance.AdsManager.WaitingForFullScreen)
                {
                    yield return 0;
                }
                // If no full-screen ad is shown, the splash is hidden at once; otherwise hiding is
                // left to the close action subscribed in Awake.
                if (!GameManager.Instance.AdsManager.TryShowFullScreenAd(false))
                {
                    AfterAd();
                }
            }
            else
            {
                AfterAd();
            }
        }
    }
}
