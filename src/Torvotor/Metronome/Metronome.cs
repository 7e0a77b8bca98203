/*
 * Lazily creates a single metronome from a Resources prefab and lays out its GUI to fit the
 * screen. Init must run first: it finds the child transforms, applies the landscape layout,
 * parents the metronome to the main camera and restores the saved position of metronomeOFF.
 * Banner-loaded and ads-disabled events then shift, shrink or restore the GUI and close button by
 * the banner height, and bannerMargin remembers that shift. Two coroutines ease an object toward a
 * target with SmoothDamp, one frame per step, and each step starts a new coroutine for the next;
 * metOFFmove is true while a chain runs.
 */
using UnityEngine;
using System.Collections;
using Torvotor.Utils;

namespace Torvotor.Metronome
{
    public class Metronome : MonoBehaviour
    {
        /// <summary>
        /// Path given to Resources.Load, relative to a Resources folder and without a file
        /// extension.
        /// </summary>
        const string METRONOME_PREFAB_PATH = "Prefabs/Metronome/Metronome";

        #region Instance

        static Metronome INSTANCE;

        /// <summary>
        /// Created on first access by instantiating the prefab, and later reads return that same
        /// object. Unity's overloaded bool test treats a destroyed object as false, so a fresh copy
        /// is made after destruction.
        /// </summary>
        public static Metronome Instance
        {
            get
            {
                if (!INSTANCE)
                {
                    INSTANCE = Instantiate(Resources.Load<Metronome>(METRONOME_PREFAB_PATH));
                    INSTANCE.name = "Metronome";
                    if (INSTANCE == null)
                    {
                        Debug.Log("Prefab not loaded, path: " + METRONOME_PREFAB_PATH);
                    }
                }
                return INSTANCE;
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Holds the newest step of either smoothing chain. Each step starts the next one before it
        /// ends, so only this step is alive, and stopping it stops the whole chain.
        /// </summary>
        public IEnumerator objectSmoothDampCoroutine;
        /// <summary>
        /// Shrinks the GUI almost to nothing in Init; z stays 1 so depth is not scaled.
        /// </summary>
        [HideInInspector]
        public Vector3 MIN_SCALE = new Vector3(0.01f, 0.01f, 1);

        /// <summary>
        /// Layout factor computed by LandscapeLayout from the screen aspect. The smoothing
        /// coroutines also use it for their edge margin of 0.8 * locScale.
        /// </summary>
        [HideInInspector]
        public float locScale;
        [HideInInspector]
        public bool outsideScene = false;
        [HideInInspector]
        public bool metOFFmove = false;

        [HideInInspector]
        public Transform metronomOFF;
        [HideInInspector]
        public Transform closeSide;

        [HideInInspector]
        public MetronomeGUIController metronomeGUI;

        [HideInInspector]
        public GameObject playSide;

        [HideInInspector]
        public GameObject backgroundCollider;
        [HideInInspector]
        public SpriteRenderer backgroundSpriteRenderer;

        [HideInInspector]
        public Vector3 tmpMetOFFPosition;
        /// <summary>
        /// Height of the top screen edge above the main camera's local y, in world units, measured
        /// once in Init. The two-axis coroutine compares the object's local y against it.
        /// </summary>
        [HideInInspector]
        public float cameraPozY;

        [HideInInspector]
        public Vector3 closeSideBaseScale;
        [HideInInspector]
        public Vector3 metronomOFFBaseScale;
        /// <summary>
        /// Banner height in world units while the banner layout is applied, and 0 otherwise. The
        /// ads-disabled handler uses it to raise metronomeOFF again.
        /// </summary>
        [HideInInspector]
        public float bannerMargin;

        Vector3 tapVolumeSideBaseScale;
        Vector3 playMeterSideBaseScale;
        Vector3 closeSideBasePos;
        Vector3 offPoz;
        /// <summary>
        /// SmoothDamp velocities kept between frames and passed by ref at each step so the easing
        /// carries on across steps. The one-axis coroutine uses yVelocity when moving x and
        /// xVelocity when moving y.
        /// </summary>
        float yVelocity = 0.0F;
        float xVelocity = 0.0F;

        bool metOFFMoved;

        Transform playMeterSide;
        Transform tapVolumeSide;
        Transform volumeSide;
        Transform meterSide;
        Transform meterTxtSide;
        Transform meter5Side;
        Transform changeMusicSide;
        Transform tapButtonSide;
        Transform borderline1Side;
        Transform borderline2Side;
        Transform tempoSide;
        Transform tempoNameSide;

        #endregion

        #region Properties

        /// <summary>
        /// Fetched from GameManager on every access instead of being cached.
        /// </summary>
        MetronomeSettings settings
        {
            get
            {
                return GameManager.Instance.MetronomeSettings;
            }
        }

        #endregion

        #region Initialization

        void OnEnable()
        {
        }

        /// <summary>
        /// Removes the two handlers that Init subscribes; OnEnable adds nothing.
        /// </summary>
        void OnDisable()
        {
            AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
            Settings.OnDisabledAds -= Settings_OnDisabledAds;
        }

        /// <summary>
        /// Must be called before the coroutines run, because they depend on the transforms and
        /// locScale set here.
        /// </summary>
        public void Init()
        {
            //skalovani metronomu na pomer stran
            cameraPozY = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - Camera.main.transform.localPosition.y;

            // Children are located by name path; if a prefab child is renamed, Find returns null
            // and the calls that follow throw.
            backgroundCollider = transform.Find("BackgroundCollider").gameObject;
            backgroundSpriteRenderer = backgroundCollider.GetComponentInChildren<SpriteRenderer>();
            backgroundCollider.SetActive(false);

            metronomeGUI = transform.Find("MetronomeGUI").GetComponent<MetronomeGUIController>();
            closeSide = transform.Find("close");
            metronomOFF = transform.Find("metronomeOFF");

            playMeterSide = transform.Find("MetronomeGUI/MeterPlay_Side");
            tapVolumeSide = transform.Find("MetronomeGUI/TapVolume_Side");
            volumeSide = transform.Find("MetronomeGUI/TapVolume_Side/SliderVolume");
            meterSide = transform.Find("MetronomeGUI/MeterPlay_Side/Meter");
            meterTxtSide = transform.Find("MetronomeGUI/MeterPlay_Side/Meter/metrum_txt");
            meter5Side = transform.Find("MetronomeGUI/MeterPlay_Side/Meter/metrum5_txt");
            changeMusicSide = transform.Find("MetronomeGUI/MeterPlay_Side/ChangeMusic");
            playSide = transform.Find("MetronomeGUI/MeterPlay_Side/play").gameObject;
            tapButtonSide = transform.Find("MetronomeGUI/TapVolume_Side/tap_button");
            borderline1Side = transform.Find("MetronomeGUI/TapVolume_Side/borderline_0");
            borderline2Side = transform.Find("MetronomeGUI/MeterPlay_Side/borderline_1");
            tempoSide = transform.Find("MetronomeGUI/TapVolume_Side/SliderTempo");
            tempoNameSide = transform.Find("MetronomeGUI/TapVolume_Side/tempoName_Txt");

            gameObject.SetActive(true);

            LandscapeLayout();

            // Parenting to the camera makes every later localPosition camera-relative. x and y are
            // zeroed to centre the metronome, and depth is kept.
            transform.parent = Camera.main.transform;
            transform.localPosition = new Vector3(0, 0, transform.localPosition.z);

            // Places the close button one unit in from the top-right corner of an orthographic
            // view, where aspect * orthographicSize is the half-width and orthographicSize the
            // half-height. Example: size 5 at aspect 1.6 gives (7, 4, -110).
            closeSideBasePos = new Vector3(Camera.main.aspect * Camera.main.orthographicSize - 1, Camera.main.orthographicSize - 1, -110);
            closeSide.localPosition = closeSideBasePos;

            backgroundCollider.SetActive(false);

            metronomeGUI.transform.localScale = MIN_SCALE;
            // The base scales are stored so the banner handlers can shrink from them to 95% and
            // later restore them.
            closeSideBaseScale = new Vector3(locScale, locScale, 1);
            metronomOFFBaseScale = new Vector3(locScale, locScale, -10);
            metronomOFF.localScale = metronomOFFBaseScale;

            // While the flag is set, the saved position is overwritten with the close-button
            // corner at z -20 before it is read back, so metronomeOFF starts on top of the close
            // button.
            if (settings.GetBoolValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap))
            {
                //metronOFF pozicia je pred tapnutim
                settings.SetValue(MetronomeSettings.SettingsValuesNames.OldmetOFFposition, new Vector3(closeSideBasePos.x, closeSideBasePos.y, -20));
            }
            metronomOFF.localPosition = settings.GetVector3Value(MetronomeSettings.SettingsValuesNames.OldmetOFFposition);

            // Subscribes to later banner and ad changes; the if/else below applies the current
            // state once right away.
            AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
            Settings.OnDisabledAds += Settings_OnDisabledAds;

            // A loaded banner with ads not disabled gets the banner layout. Every other case gets
            // the full layout, which also resets bannerMargin to 0.
            if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds) == false && AdMobManager.Instance.BannerAdLoaded)
            {
                AdMobManager_OnBannerLoaded();
            }
            else
            {
                Settings_OnDisabledAds();
            }

            metOFFmove = false;
        }

        private void LandscapeLayout()
        {
            // Example: on a 1920x1080 screen, 1920 / 1404 * 0.65 gives about 0.889.
            locScale = (Screen.width / (1.3f * Screen.height)) * 0.65f;
            // Both sides are reset first so the child offsets below are set in unscaled units.
            tapVolumeSide.localScale = Vector3.one;
            playMeterSide.localScale = Vector3.one;
            playMeterSide.localPosition = Vector3.zero;
            tapVolumeSide.localPosition = Vector3.zero;

            //tapvolume side
            tempoNameSide.localPosition = new Vector3(0f, 4.5f);
            tapButtonSide.localPosition = new Vector3(0, 2);

            tempoSide.localPosition = new Vector3(0, -1.3f);
            tempoSide.localScale = new Vector3(0.031f, 0.031f, 1);

            borderline1Side.localPosition = new Vector3(0, -2.5f);
            borderline1Side.localScale = new Vector3(0.9f, 1f, 1);

            volumeSide.localPosition = new Vector3(0, -3.8f);
            volumeSide.localScale = new Vector3(0.031f, 0.031f, 1);

            //playmeter side
            borderline2Side.localScale = new Vector3(0.9f, 1f, 1);
            meterSide.localPosition = new Vector3(1.5f, -2f);
            meterTxtSide.localPosition = new Vector3(-2.7f, -1.65f);
            meterSide.localScale = Vector3.one;

            borderline2Side.localPosition = new Vector3(0, -2.1f);
            meter5Side.localPosition = new Vector3(1.1f, -0.45f);
            changeMusicSide.localPosition = new Vector3(0, 0.2f);
            //play
            playSide.transform.localPosition = new Vector3(0, 2);
            playSide.transform.localScale = new Vector3(1.3f, 1.3f, 1);

            closeSide.localScale = new Vector3(locScale, locScale, 1);
            // The panels sit 4 * locScale to the right and left of centre, so they spread apart on
            // wider screens; a locScale of 0.889 gives x = ±3.56.
            playMeterSide.localPosition = new Vector3(locScale * 4, 0);
            tapVolumeSide.localPosition = new Vector3(locScale * -4, 0);
            tapVolumeSide.localScale = new Vector3(locScale, locScale, 1);
            playMeterSide.localScale = new Vector3(locScale, locScale, 1);

            // These results become the base values that the ad handlers scale and restore from.
            closeSideBaseScale = closeSide.localScale;
            tapVolumeSideBaseScale = tapVolumeSide.localScale;
            playMeterSideBaseScale = playMeterSide.localScale;
        }

        /// <summary>
        /// Lowers the GUI by half the banner height and moves the close button down by the full
        /// banner height. It also shrinks both panels, the close button and metronomeOFF to 95%.
        /// Example: a banner 1 unit tall puts the GUI centre at y -0.5 and the close button at
        /// closeSideBasePos.y - 1.
        /// </summary>
        private void AdMobManager_OnBannerLoaded()
        {
            float bannerHeightWorld = AdMobManager.Instance.GetBannerHeightMainCameraUnits();
            bannerMargin = bannerHeightWorld;
            metronomeGUI.transform.position = new Vector3(0, -bannerHeightWorld / 2f, metronomeGUI.transform.position.z);

            tapVolumeSide.localScale = tapVolumeSideBaseScale * 0.95f;
            playMeterSide.localScale = playMeterSideBaseScale * 0.95f;

            closeSide.localPosition = new Vector3(closeSideBasePos.x, closeSideBasePos.y - bannerHeightWorld, closeSideBasePos.z);
            closeSide.localScale = closeSideBaseScale * 0.95f;

            // metronomeOFF follows the lowered close button only while the flag is set; otherwise
            // its saved placement is kept.
            if (settings.GetBoolValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap))
            {
                //metronOFF pozicia je pred tapnutim
                metronomOFF.localPosition = new Vector3(closeSide.localPosition.x, closeSide.localPosition.y, metronomOFF.localPosition.z);
            }

            metronomOFF.localScale = metronomOFFBaseScale * 0.95f;
        }

        /// <summary>
        /// Undoes the banner layout by restoring the base GUI position and the base scales and
        /// positions.
        /// </summary>
        private void Settings_OnDisabledAds()
        {
            metronomeGUI.transform.position = new Vector3(0, 0, metronomeGUI.transform.position.z);

            tapVolumeSide.localScale = tapVolumeSideBaseScale;
            playMeterSide.localScale = playMeterSideBaseScale;

            if (settings.GetBoolValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap))
            {
                //metronOFF pozicia je pred tapnutim
                metronomOFF.localPosition = new Vector3(closeSide.localPosition.x, closeSide.localPosition.y, metronomOFF.localPosition.z);
            }
            else
            {
                // A metronomeOFF within 0.2 world units of the close button is treated as parked
                // there, so it is raised by the old banner height to follow the button. The check
                // uses closeSide's still-lowered position, so it must run before closeSide is
                // reset below.
                if (Vector2.Distance(metronomOFF.position, closeSide.position) < 0.2f)
                {
                    metronomOFF.localPosition = new Vector3(metronomOFF.localPosition.x, metronomOFF.localPosition.y + bannerMargin, metronomOFF.localPosition.z);
                }
            }

            metronomOFF.localScale = metronomOFFBaseScale;
            closeSide.localPosition = closeSideBasePos;
            closeSide.localScale = closeSideBaseScale;
            // Cleared last so the raise above still uses the old margin. A second call with no
            // banner shown raises by 0.
            bannerMargin = 0f;
        }

        #endregion

        #region Moving

        // speed animation zo settings na hlavnu obrazovku
        public IEnumerator CameraSmoothDampToSettingsPosition(GameObject targetObject, float position, bool transformX)
        {
            // Eases one axis of targetObject toward position: x when transformX is true, otherwise
            // y. The other axis is clamped to stay 0.8 * locScale inside the screen edges. Once
            // within 0.01 units, it saves metronomeOFF's local position to settings.
            metOFFmove = true;
            // Waits one frame, so each step moves the object once per frame.
            yield return 0;
            float smoothTime = 0.1f;
            float difference = 0f;
            bool cou = false;

            float newPosition;
            if (transformX)
            {
                newPosition = Mathf.SmoothDamp(targetObject.transform.position.x, position, ref yVelocity, smoothTime);

                // Clamp example: with the top edge at world y 5 and locScale 1, the cross axis is
                // held at 4.2 or lower; the bottom edge sets the matching lower bound.
                if (targetObject.transform.position.y > Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * locScale)
                {
                    offPoz.y = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * locScale;
                }
                else if (targetObject.transform.position.y < Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + 0.8f * locScale)
                {
                    offPoz.y = Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + 0.8f * locScale;
                }
                else
                {
                    offPoz.y = targetObject.transform.position.y;
                }
                targetObject.transform.position = new Vector3(newPosition, offPoz.y, targetObject.transform.position.z);
                difference = targetObject.transform.position.x - position;

            }
            else
            {
                newPosition = Mathf.SmoothDamp(targetObject.transform.position.y, position, ref xVelocity, smoothTime);

                if (targetObject.transform.position.x > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * locScale)
                {
                    offPoz.x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * locScale;
                }
                else if (targetObject.transform.position.x < Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * locScale)
                {
                    offPoz.x = Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * locScale;
                }
                else
                {
                    offPoz.x = targetObject.transform.position.x;
                }
                targetObject.transform.position = new Vector3(offPoz.x, newPosition, targetObject.transform.position.z);
                difference = targetObject.transform.position.y - position;
            }

            // The next step is started before this one ends, so exactly one step stays alive and
            // objectSmoothDampCoroutine names it.
            if (Mathf.Abs(difference) >= 0.01f)
            {
                objectSmoothDampCoroutine = CameraSmoothDampToSettingsPosition(targetObject, position, transformX);
                StartCoroutine(objectSmoothDampCoroutine);
                cou = true;
            }
            else
            {
                // On arrival, metronomeOFF's local position is saved, whatever targetObject is.
                settings.SetValue(MetronomeSettings.SettingsValuesNames.OldmetOFFposition, metronomOFF.localPosition);
                tmpMetOFFPosition = metronomOFF.localPosition;
                if (cou)
                {
                    StopCoroutine(objectSmoothDampCoroutine);
                }
                metOFFmove = false;
            }
        }

        /// <summary>
        /// Eases both local axes toward (positionX, positionY) frame by frame, like the one-axis
        /// version, until both are within 0.01, but it saves nothing.
        /// </summary>
        public IEnumerator CameraSmoothDampToSettingsPosition(GameObject targetObject, float positionX, float positionY)
        {
            metOFFmove = true;
            yield return 0;
            float smoothTime = 0.1f;
            float targetPositionY = positionY;

            // Example: with cameraPozY 5 and locScale 1, an object at local y 5.3 aims for 4.2.
            // Once it is below 5, later steps aim for positionY again, because each step passes
            // the original positionY on.
            if (targetObject.transform.localPosition.y > cameraPozY)
            {
                targetPositionY = cameraPozY - 0.8f * locScale;
            }

            float newPositionX = Mathf.SmoothDamp(targetObject.transform.localPosition.x, positionX, ref xVelocity, smoothTime);
            float newPositionY = Mathf.SmoothDamp(targetObject.transform.localPosition.y, targetPositionY, ref yVelocity, smoothTime);

            targetObject.transform.localPosition = new Vector3(newPositionX, newPositionY, targetObject.transform.localPosition.z);
            float differenceX = targetObject.transform.localPosition.x - positionX;
            float differenceY = targetObject.transform.localPosition.y - targetPositionY;

            // Either axis still 0.01 or more away keeps the chain going.
            if (Mathf.Abs(differenceX) >= 0.01f || Mathf.Abs(differenceY) >= 0.01f)
            {
                objectSmoothDampCoroutine = CameraSmoothDampToSettingsPosition(targetObject, positionX, positionY);
                StartCoroutine(objectSmoothDampCoroutine);
            }
            else
            {
                if (metOFFMoved)
                {
                    StopCoroutine(objectSmoothDampCoroutine);
                }
                metOFFmove = false;
            }
        }

        #endregion
    }
}
