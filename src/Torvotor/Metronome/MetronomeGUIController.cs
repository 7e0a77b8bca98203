/*
 * Runs a metronome panel: it turns slider, button and gesture input into a tempo, a meter and a
 * click sound, persists them through two settings objects, and schedules clicks ahead of time on
 * eight audio sources against the audio DSP clock. Play queues eight beats and starts Tick. Each
 * frame, Tick gives the source whose click has just sounded the beat seven intervals ahead. Reload
 * restarts that cycle after a change made while playing, and Update tracks the beat phase so a
 * restart keeps the bar position. A draggable icon opens the panel when released without a pan and
 * snaps to the nearest screen edge after a pan, while opening and closing run chains of timed
 * coroutines that scale and fade the panel, backdrop, close control and icon and re-enable their
 * gesture flags at the end.
 */
using UnityEngine;
using Torvotor.Utils;
using Torvotor.Audio;
using System.Collections;
using Torvotor.GUI;
using UnityEngine.UI;
using System.Collections.Generic;
using TouchScript.Gestures;

namespace Torvotor.Metronome
{
    /// <summary>
    /// Expects a Metronome component on itself or an ancestor, and the close and metronomeOFF
    /// objects as children of its parent; the panel's own controls are found by path below this
    /// transform.
    /// </summary>
    public class MetronomeGUIController : MonoBehaviour
    {
        /// <summary>
        /// Read from DoubleTap_LongPressScript.direction: up moves a slider toward its maximum,
        /// down toward its minimum, on both double tap and long press.
        /// </summary>
        [HideInInspector]
        public enum Directions
        {
            down,
            up
        }
        /// <summary>
        /// Selects which slider a DoubleTap_LongPressScript drives; while long-pressed, tempo steps
        /// by 1 and volume by 0.02 per frame.
        /// </summary>
        [HideInInspector]
        public enum SliderValuesTypes
        {
            tempo,
            volume
        }
        /// <summary>
        /// True from Play until StopMusic; Reload, SliderTempoChange and Update act on the click
        /// loop only while it is set.
        /// </summary>
        [HideInInspector]
        public bool isPlaying = false;
        /// <summary>
        /// Target tint of the backdrop while the panel is open; BackgroundShow fades toward it and
        /// BackgroundHide fades away from it.
        /// </summary>
        Color colorBlack = new Color(0.0f, 0.0f, 0.0f, 0.9f);

        /// <summary>
        /// Gates the icon gestures: cleared when a plain release opens the panel, set again by
        /// Start and by WaitForMetOFFHide one second after closing begins to return the icon.
        /// </summary>
        bool allowToMetronomeShow = false;
        [HideInInspector]
        public bool AllowToMetronomeShow
        {
            get
            {
                return allowToMetronomeShow;
            }
            set
            {
                allowToMetronomeShow = value;
            }
        }
        /// <summary>
        /// Becomes true only when MetShowCoroutine finishes growing the panel and false as soon as
        /// MetronomeHide starts, so it reads false during the opening animation.
        /// </summary>
        bool metronomeIsOpen = false;
        [HideInInspector]
        public bool MetronomeIsOpen
        {
            get
            {
                return metronomeIsOpen;
            }
        }

        /// <summary>
        /// Holds the icon, close control, backdrop and the scale, margin and position values used
        /// by the snapping and the animations.
        /// </summary>
        Metronome metronome;
        /// <summary>
        /// Handle of the running SliderChange loop, kept so SliderReleased can stop that instance.
        /// </summary>
        IEnumerator coroutineSliderChange;
        /// <summary>
        /// Handle of the MetronomeMove drag loop, stopped by MetOFFReleased.
        /// </summary>
        IEnumerator coroutineMetronomeMove;
        /// <summary>
        /// Last glide coroutine started for the icon; each new glide overwrites it.
        /// </summary>
        IEnumerator objectSmoothDampCoroutine;

        //dźwięki
        SoundNames soundOfMet,
                   akcentMocny,
                   akcentSlaby,
                   aktualnieGrany;
        /// <summary>
        /// Used as a ring: Play fills all eight with consecutive beats and Tick reuses them in
        /// order, so a source is rescheduled only after its previous click time has passed. The
        /// seven-interval lead in Tick depends on there being eight.
        /// </summary>
        AudioSourceNames[] audioTab = new AudioSourceNames[8] { AudioSourceNames.MetronomAudioSource1,  AudioSourceNames.MetronomAudioSource2,
                                                            AudioSourceNames.MetronomAudioSource3,  AudioSourceNames.MetronomAudioSource4,
                                                            AudioSourceNames.MetronomAudioSource5,  AudioSourceNames.MetronomAudioSource6,
                                                            AudioSourceNames.MetronomAudioSource7,  AudioSourceNames.MetronomAudioSource8};

        AudioManager audioManager;

        //SUWAKI
        Slider sliderVolume;
        /// <summary>
        /// Its onValueChanged is wired to SliderTempoChange in Awake, so every write to value
        /// (arrows, long press, double tap, tap tempo, LoadSettings) passes through that method
        /// when the value actually changes.
        /// </summary>
        Slider sliderTempo;

        Text tempoTxt;
        Text metrumUpTxt;
        Text metrumDownTxt;
        Text tempoNameTxt;
        /// <summary>
        /// Shows the grouping label (2+3) or (3+2) for the two five-beat patterns.
        /// </summary>
        Text metrum5Txt;

        /// <summary>
        /// Reused buffer for the drag position written by MetronomeMove each frame.
        /// </summary>
        Vector3 metOFFposition = new Vector3();

        //TAPTEMPO
        ArrayList tapTab = new ArrayList();
        /// <summary>
        /// interval is seconds per beat (60 / tempo); nextTime is the DSP time Tick waits to pass
        /// before scheduling another beat; startTime is the DSP time of the last Play, used by
        /// Update to count elapsed beats.
        /// </summary>
        float interval, nextTime, startTime;
        /// <summary>
        /// track is the next ring slot Tick reuses; beatsCounter is the position inside the bar, 0
        /// being the strong beat; tempoNameFlag runs 1 to 10 and picks tempoNames[flag - 1];
        /// tapCounter counts taps since the last reset.
        /// </summary>
        int track, tempo, beatsCounter, tempoNameFlag, tapCounter;
        /// <summary>
        /// metrumUp is beats per bar, metrumDown the shown denominator (4 or 8), metrumCounter the
        /// pattern index 1 to 6 that MetrumSwitch maps to metrumUp; additionalCounter is beats
        /// elapsed since the last Play and additionalCounter2 their running total across restarts.
        /// i is a shared loop index that Play(true) also reads.
        /// </summary>
        int i, j, metrumUp = 2, metrumDown = 4, metrumCounter = 1, additionalCounter, additionalCounter2;
        /// <summary>
        /// firstTap makes the next tap start a fresh timing reference; whichClick alternates which
        /// time field gets the new tap; allowToChangeTempo limits immediate restarts to one per 0.5
        /// s; metronomeMoving and PanMetOFF record a running drag and whether it panned;
        /// allowToCloseClick is set when the close control finishes appearing.
        /// </summary>
        bool firstTap = true, whichClick = true, coroutineSliderOnOff, allowToChangeTempo = true, metronomeMoving, PanMetOFF, allowToCloseClick;
        /// <summary>
        /// Tap tempo timing in DSP seconds: clickOne and clickTwo hold the last two tap times,
        /// delay the latest gap and delayFinal the mean gap.
        /// </summary>
        double delayFinal, clickOne, clickTwo, delay;

        /// <summary>
        /// Indexed by tempoNameFlag - 1 in SliderTempoChange, one entry for each of the ten flag
        /// values.
        /// </summary>
        string[] tempoNames = new string[10] { "Larghissimo ", "Grave", "Lento", "Larghetto", "Adagio", "Andante", "Moderato", "Allegro", "Presto", "Prestissimo" };

        MainMenuGUIManager mainMenuDrums;

        //GUIButtons & GUICheckBox
        GUIButton tapButton
        {
            get
            {
                // Every access repeats the path lookup and GetComponent, including the separate
                // lookups in OnEnable and OnDisable; if a path stops matching, FindChild returns
                // null and the GetComponent call throws.
                return transform.FindChild("TapVolume_Side/tap_button").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowDownTempoButton
        {
            get
            {
                return transform.FindChild("TapVolume_Side/SliderTempo/arrow_down").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowUpTempoButton
        {
            get
            {
                return transform.FindChild("TapVolume_Side/SliderTempo/arrow_up").GetComponent<GUIButton>();
            }
        }

        GUIButton minusButton
        {
            get
            {
                return transform.FindChild("TapVolume_Side/SliderVolume/minus").GetComponent<GUIButton>();
            }
        }

        GUIButton plusButton
        {
            get
            {
                return transform.FindChild("TapVolume_Side/SliderVolume/plus").GetComponent<GUIButton>();
            }
        }

        GUIButton frameMetrumDownButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/frame_metrumDown").GetComponent<GUIButton>();
            }
        }

        GUIButton frameMetrumUpButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/frame_metrumUp").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowDownMetrumDownButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/arrow_down_metrumDown").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowUpMetrumDownButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/arrow_up_metrumDown").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowDownMetrumUpButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/arrow_down_metrumUp").GetComponent<GUIButton>();
            }
        }

        GUIButton arrowUpMetrumUpButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/Meter/arrow_up_metrumUp").GetComponent<GUIButton>();
            }
        }

        GUIButton changeMusicMetronomeButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic0").GetComponent<GUIButton>();
            }
        }

        GUIButton changeMusicBellButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic1").GetComponent<GUIButton>();
            }
        }

        GUIButton changeMusicWoodButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic2").GetComponent<GUIButton>();
            }
        }

        GUIButton playButton
        {
            get
            {
                return transform.FindChild("MeterPlay_Side/play").GetComponent<GUIButton>();
            }
        }

        /// <summary>
        /// The check box sits on the same object as the play button.
        /// </summary>
        GUICheckBox playCheckBox
        {
            get
            {
                return playButton.GetComponent<GUICheckBox>();
            }
        }

        GUIButton metronomeOFFButton
        {
            get
            {
                // Looked up under the parent rather than this transform, like closeButton.
                return transform.parent.FindChild("metronomeOFF").GetComponent<GUIButton>();
            }
        }

        GUIButton closeButton
        {
            get
            {
                return transform.parent.FindChild("close").GetComponent<GUIButton>();
            }
        }

        /// <summary>
        /// Panel settings; the tempo itself is kept in GameManager.Instance.Settings instead.
        /// </summary>
        MetronomeSettings settings { get { return GameManager.Instance.MetronomeSettings; } }

        /// <summary>
        /// Searches the scene with FindObjectOfType on first use and caches the result; while none
        /// is found the field stays null and the search repeats on each access.
        /// </summary>
        MainMenuGUIManager MainMenuDrums
        {
            get
            {
                if (mainMenuDrums == null)
                {
                    mainMenuDrums = FindObjectOfType<MainMenuGUIManager>();
                }
                return mainMenuDrums;
            }
        }

        /// <summary>
        /// Refreshes both meter labels after a handler changes metrumUp or metrumDown.
        /// </summary>
        private void ShowMetrum()
        {
            metrumUpTxt.text = metrumUp.ToString();
            metrumDownTxt.text = metrumDown.ToString();
        }

        /// <summary>
        /// Gesture handler: the sender is the gesture, and a DoubleTap_LongPressScript on the same
        /// object gives the slider and direction. The slider jumps to its max or min, which for
        /// tempo runs SliderTempoChange. A sender that is not a gesture, or has no script, is
        /// ignored.
        /// </summary>
        public void SliderDoubleTap(object sender, System.EventArgs e)
        {
            Gesture gesture = sender as Gesture;
            if (gesture)
            {
                DoubleTap_LongPressScript script = gesture.GetComponent<DoubleTap_LongPressScript>();
                if (script)
                {
                    switch (script.type)
                    {
                        case SliderValuesTypes.tempo:
                            {
                                if (script.direction == Directions.up)
                                {
                                    sliderTempo.value = sliderTempo.maxValue;
                                }
                                else
                                {
                                    sliderTempo.value = sliderTempo.minValue;
                                }
                                break;
                            }
                        case SliderValuesTypes.volume:
                            {
                                if (script.direction == Directions.up)
                                {
                                    sliderVolume.value = sliderVolume.maxValue;
                                }
                                else
                                {
                                    sliderVolume.value = sliderVolume.minValue;
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a per-frame stepping loop for the pressed control and remembers it for
        /// SliderReleased. If the object has no script, SliderChange idles each frame until
        /// stopped.
        /// </summary>
        public void SliderLongPressed(object sender, System.EventArgs e)
        {
            Gesture gesture = sender as Gesture;
            if (gesture)
            {
                DoubleTap_LongPressScript script = gesture.GetComponent<DoubleTap_LongPressScript>();
                coroutineSliderChange = SliderChange(script);
                // Nothing resets this flag, so after the first long press every release stops
                // whichever loop coroutineSliderChange holds.
                coroutineSliderOnOff = true;
                StartCoroutine(coroutineSliderChange);
            }
        }

        /// <summary>
        /// Before the first long press the flag is false and coroutineSliderChange is still null,
        /// so nothing is stopped.
        /// </summary>
        public void SliderReleased(object sender, System.EventArgs e)
        {
            if(coroutineSliderOnOff)
            {
                StopCoroutine(coroutineSliderChange);
            }
        }

        /// <summary>
        /// Ends a press on the icon. After a pan it drops the enlarged scale and glides the icon to
        /// the nearest screen edge, keeping it below the banner when one is shown; without a pan it
        /// opens the panel. Both paths end by clearing the drag flags and setting
        /// metronome.metOFFmove, which MetOFFLongPressed needs to be false; in this class only
        /// MetOFFHide clears it.
        /// </summary>
        public void MetOFFReleased(object sender, System.EventArgs e)
        {
            if (allowToMetronomeShow)
            {
                // Stops the pointer-following loop so the positions set below are not overwritten
                // next frame.
                if (metronomeMoving)
                {
                    StopCoroutine(coroutineMetronomeMove);
                }

                if (PanMetOFF)
                {
                    // Reverses the 0.2 enlargement applied by MetOFFLongPressed.
                    metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);
                    // outsideScene is true when the icon centre is within 0.8 * locScale of any
                    // screen edge or beyond it, with edges taken from the camera's screen corners
                    // in world units; snap targets below then use the bare edge instead of the
                    // inset one.
                    if (metronome.metronomOFF.position.x > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale || metronome.metronomOFF.position.x < Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * metronome.locScale ||
                        metronome.metronomOFF.position.y <  Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + 0.8f * metronome.locScale || metronome.metronomOFF.position.y > Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale)
                    {
                        metronome.outsideScene = true;
                    }
                    else
                    {
                        metronome.outsideScene = false;
                    }

                    // Compares horizontal room (half view width minus |x|) with vertical room
                    // (half view height minus |y|). With at least as much room sideways the icon
                    // is nearer the top or bottom and snaps vertically; otherwise it snaps left or
                    // right. Example with the camera at the origin, half-width 5, half-height 3,
                    // icon at (1, 2): 4 is at least 1, so it goes to the top.
                    if (Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - Camera.main.transform.localPosition.x) - Mathf.Abs(metronome.metronomOFF.localPosition.x) >= Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y) - Camera.main.transform.localPosition.y - Mathf.Abs(metronome.metronomOFF.localPosition.y))
                    {
                        // Upper half: with ads enabled and a banner loaded, the target is lowered
                        // by bannerMargin as well as the inset.
                        if (metronome.metronomOFF.localPosition.y > 0)
                        {
                            if (!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds) && AdMobManager.Instance.BannerAdLoaded)
                            {
                                objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale - metronome.bannerMargin, false);
                            }
                            else if (metronome.outsideScene)
                            {
                                objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y, false);
                            }
                            else
                            {
                                objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale, false);
                            }
                            StartCoroutine(objectSmoothDampCoroutine);
                        }
                        else
                        {
                            // Lower half: the bottom edge has no banner adjustment.
                            if (metronome.outsideScene)
                            {
                                objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y, false);
                            }
                            else
                            {
                                objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + 0.8f * metronome.locScale, false);
                            }
                            StartCoroutine(objectSmoothDampCoroutine);
                        }

                    }
                    else
                    {
                        // Right side. The single-coordinate calls with true receive x targets,
                        // while those with false above receive y targets.
                        if (metronome.metronomOFF.localPosition.x > 0)
                        {
                            if (!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds) && AdMobManager.Instance.BannerAdLoaded)
                            {
                                // If the icon sits in the band the banner covers, the
                                // two-coordinate call moves it sideways and down below the banner
                                // in one glide.
                                if (metronome.metronomOFF.localPosition.y > Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - metronome.bannerMargin - 0.8f * metronome.locScale)
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale - metronome.bannerMargin);
                                }
                                else
                                {
                                    if (metronome.outsideScene)
                                    {
                                        objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x, true);
                                    }
                                    else
                                    {
                                        objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale, true);
                                    }

                                }
                            }
                            else
                            {
                                if (metronome.outsideScene)
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x, true);
                                }
                                else
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale, true);
                                }
                            }
                            StartCoroutine(objectSmoothDampCoroutine);
                        }
                        else
                        {
                            // Left side, mirrored: the inset is added to the left edge instead of
                            // subtracted from the right one.
                            if (!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds) && AdMobManager.Instance.BannerAdLoaded)
                            {
                                if (metronome.metronomOFF.localPosition.y > Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - metronome.bannerMargin - 0.8f * metronome.locScale)
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * metronome.locScale, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale - metronome.bannerMargin);
                                }
                                else
                                {
                                    if (metronome.outsideScene)
                                    {
                                        objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x, true);
                                    }
                                    else
                                    {
                                        objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * metronome.locScale, true);
                                    }
                                }
                            }
                            else
                            {
                                if (metronome.outsideScene)
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x, true);
                                }
                                else
                                {
                                    objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + 0.8f * metronome.locScale, true);
                                }
                            }
                            StartCoroutine(objectSmoothDampCoroutine);
                        }
                    }
                }
                else
                {
                    // A plain release opens the panel, but only while metOFFmove is false.
                    if (!metronome.metOFFmove)
                    {
                        // Blocks further icon gestures until the close sequence re-enables them.
                        allowToMetronomeShow = false;

                        metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);

                        // A long press without a pan still moved the icon under the pointer; this
                        // puts it back where the press began.
                        if (metronome.metronomOFF.localPosition != metronome.tmpMetOFFPosition)
                        {
                            metronome.metronomOFF.localPosition = metronome.tmpMetOFFPosition;
                        }
                        // Saved so MetOFFHide and WaitForMetOFFHide return the icon here when the
                        // panel opens and closes.
                        settings.SetValue(MetronomeSettings.SettingsValuesNames.OldmetOFFposition, metronome.metronomOFF.localPosition);
                        MetronomeShow();

                        // Sets the check box to the opposite of isPlaying.
                        if (isPlaying)
                        {
                            playCheckBox.IsChecked = false;
                        }
                        else
                        {
                            playCheckBox.IsChecked = true;
                        }
                    }
                }
                PanMetOFF = false;
                metronome.metOFFmove = true;
                metronomeMoving = false;
            }
        }

        /// <summary>
        /// Starts dragging the icon: remembers its position for a release without a pan, follows
        /// the pointer every frame, enlarges it by 0.2 and marks the drag running. It also clears
        /// the persisted BeforemetOFFtap flag, so later closes return the icon to its saved place
        /// instead of saving the close control's position as its home.
        /// </summary>
        public void MetOFFLongPressed(object sender, System.EventArgs e)
        {
            if (allowToMetronomeShow)
            {
                Gesture gesture = sender as Gesture;
                if (gesture && !metronome.metOFFmove)
                {
                    metronome.tmpMetOFFPosition = metronome.metronomOFF.localPosition;
                    MetOFF_LongPressScript script = gesture.GetComponent<MetOFF_LongPressScript>();
                    coroutineMetronomeMove = MetronomeMove(script);
                    StartCoroutine(coroutineMetronomeMove);
                    metronome.metronomOFF.localScale += new Vector3(0.2f, 0.2f);
                    metronomeMoving = true;
                    settings.SetValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap, false);
                }
            }
        }

        /// <summary>
        /// A pan during a drag marks it as a move, so MetOFFReleased snaps the icon instead of
        /// opening the panel; pans without a preceding long press are ignored.
        /// </summary>
        public void MetOFFPanned(object sender, System.EventArgs e)
        {
            if (allowToMetronomeShow)
            {
                if (metronomeMoving)
                {
                    PanMetOFF = true;
                    metronome.metOFFmove = true;
                }
            }
        }

        /// <summary>
        /// Tempo slider handler: stores the whole-number tempo, restarts the clicks if playing, and
        /// updates the tempo label and its name. While playing, the first change restarts Play at
        /// once and locks further immediate restarts for 0.5 s; TempoCheck then applies the tempo
        /// present after that window with a delayed restart, so a drag restarts at its start and
        /// once more rather than on every value.
        /// </summary>
        public void SliderTempoChange(float value)
        {
                // Any tempo change, including one made by tap tempo, makes the next tap start a
                // new timing reference.
                firstTap = true;

                // Truncates toward zero: 99.7 becomes 99.
                tempo = (int)value;
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.MetronomeTempo, tempo);

                if (isPlaying && allowToChangeTempo)
                {
                    allowToChangeTempo = false;
                    StartCoroutine(WaitForTempoChange());
                    StartCoroutine(TempoCheck());
                    Reload(false);
                }

                tempoTxt.text = tempo.ToString();

                // Maps tempo to a name band, e.g. 100 falls in 77..108, flag 6, which shows
                // tempoNames[5]. A tempo below 1 matches no band and keeps the previous flag.
                if (tempo >= 1 && tempo <= 24)
                {
                    tempoNameFlag = 1;
                }
                else
                {
                    if (tempo >= 25 && tempo <= 45)
                    {
                        tempoNameFlag = 2;
                    }
                    else
                    {
                        if (tempo >= 46 && tempo <= 60)
                        {
                            tempoNameFlag = 3;
                        }
                        else
                        {
                            if (tempo >= 61 && tempo <= 66)
                            {
                                tempoNameFlag = 4;
                            }
                            else
                            {
                                if (tempo >= 67 && tempo <= 76)
                                {
                                    tempoNameFlag = 5;
                                }
                                else
                                {
                                    if (tempo >= 77 && tempo <= 108)
                                    {
                                        tempoNameFlag = 6;
                                    }
                                    else
                                    {
                                        if (tempo >= 109 && tempo <= 120)
                                        {
                                            tempoNameFlag = 7;
                                        }
                                        else
                                        {
                                            if (tempo >= 121 && tempo <= 168)
                                            {
                                                tempoNameFlag = 8;
                                            }
                                            else
                                            {
                                                if (tempo >= 169 && tempo <= 200)
                                                {
                                                    tempoNameFlag = 9;
                                                }
                                                else
                                                {
                                                    if (tempo > 200)
                                                    {
                                                        tempoNameFlag = 10;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Flag n shows tempoNames[n - 1]; the flag starts at 0, which matches no case and
                // leaves the label as it was.
                switch (tempoNameFlag)
                {
                    case 1:
                        {
                            tempoNameTxt.text = tempoNames[0];
                            break;
                        }
                    case 2:
                        {
                            tempoNameTxt.text = tempoNames[1];
                            break;
                        }
                    case 3:
                        {
                            tempoNameTxt.text = tempoNames[2];
                            break;
                        }
                    case 4:
                        {
                            tempoNameTxt.text = tempoNames[3];
                            break;
                        }
                    case 5:
                        {
                            tempoNameTxt.text = tempoNames[4];
                            break;
                        }
                    case 6:
                        {
                            tempoNameTxt.text = tempoNames[5];
                            break;
                        }
                    case 7:
                        {
                            tempoNameTxt.text = tempoNames[6];
                            break;
                        }
                    case 8:
                        {
                            tempoNameTxt.text = tempoNames[7];
                            break;
                        }
                    case 9:
                        {
                            tempoNameTxt.text = tempoNames[8];
                            break;
                        }
                    case 10:
                        {
                            tempoNameTxt.text = tempoNames[9];
                            break;
                        }
                }
        }

        /// <summary>
        /// Applies the volume slider value to all eight sources and saves it; a Unity slider keeps
        /// its value within minValue..maxValue.
        /// </summary>
        public void SliderVolumeChange()
        {
                for (i = 0; i < audioTab.Length; i++)
                {
                    audioManager.GetAudioSource(audioTab[i]).volume = sliderVolume.value;
                }
                settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeVolume, sliderVolume.value);
        }

        /// <summary>
        /// Persists the click sound as 0 for ClassMet, 1 for CowBell and 2 for anything else;
        /// LoadSettings reads the same codes, with any value other than 0 or 1 giving Wood.
        /// </summary>
        public void SaveSoundName()
        {
            if (soundOfMet == SoundNames.ClassMet)
            {
                settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeWhichSound, 0);
            }
            else
            {
                if (soundOfMet == SoundNames.CowBell)
                {
                    settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeWhichSound, 1);
                }
                else
                {
                    settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeWhichSound, 2);
                }
            }
        }

        /// <summary>
        /// This stops the clicks (Tick and a pending IntervalPlay); show and hide animations and the
        /// slider repeat run on.
        /// </summary>
        public void StopMusic()
        {
            // Unchecked even when nothing is playing, so the check box ends in the stopped state
            // either way.
            playCheckBox.IsChecked = false;
            if (isPlaying)
                {
                isPlaying = false;
                StopCoroutine("IntervalPlay");
                StopCoroutine("Tick");
                for (i = 0; i < audioTab.Length; i++)
                {
                    audioManager.Stop(audioTab[i]);
                }
                // Clearing the phase totals makes the next Play start on the strong beat:
                // additionalCounter2 of 0 gives beatsCounter 0.
                track = 0;
                // Zeroing the tap times makes the next tap's gap the whole DSP time, which exceeds
                // 2 s once DSP time passes 2 s, so the tap sequence restarts.
                clickOne = 0.0;
                clickTwo = 0.0;
                delay = 0.0;
                additionalCounter = additionalCounter2 = 0;
            }
        }

        /// <summary>
        /// Starts closing the panel: the icon is placed on the close control, then the panel
        /// shrinks, the backdrop fades and the close control shrinks in parallel, with CloseHide
        /// continuing into MetOFFShow. When BeforemetOFFtap is false the icon is also sent to its
        /// saved position after 0.5 s.
        /// </summary>
        public void MetronomeHide()
        {
            metronomeIsOpen = false;
            if(!settings.GetBoolValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap))
            {
                StartCoroutine(WaitForMetOFFHide());
            }

            // Keeps the icon's own depth and takes only x and y from the close control.
            metronome.metronomOFF.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, metronome.metronomOFF.localPosition.z);
            StartCoroutine(MetHide());
            StartCoroutine(BackgroundHide());
            StartCoroutine(CloseHide());
        }

        /// <summary>
        /// Resolves labels and sliders by path and prepares the audio sources before OnEnable and
        /// Start, so the handlers and LoadSettings find them in place.
        /// </summary>
        void Awake()
        {
            metronome = GetComponentInParent<Metronome>();
            tempoTxt = transform.Find("TapVolume_Side/SliderTempo/tempoValue_txt").GetComponent<Text>();
            metrumUpTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumUp/metrumUp_txt").GetComponent<Text>();
            metrumDownTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumDown/metrumDown_txt").GetComponent<Text>();
            tempoNameTxt = transform.Find("TapVolume_Side/tempoName_Txt").GetComponent<Text>();
            metrum5Txt = transform.Find("MeterPlay_Side/Meter/metrum5_txt").GetComponent<Text>();

            sliderVolume = transform.Find("TapVolume_Side/SliderVolume").GetComponent<Slider>();
            sliderTempo = transform.Find("TapVolume_Side/SliderTempo").GetComponent<Slider>();
            // Registered in code, so programmatic writes to sliderTempo.value also run
            // SliderTempoChange.
            sliderTempo.onValueChanged.AddListener(SliderTempoChange);

            audioManager = AudioManager.Instance;
            audioManager.LoadAudioSourceGroup("Audio/Metronome", AudioSoundsGroupNames.MetronomSoundGroup);
            // Creates the eight sources named in audioTab on the Effects mixer group; Play, Tick
            // and the volume code address them by these names.
            audioManager.CreateAudioSources(audioTab, AudioMixerGroupsNames.Effects);
        }

        /// <summary>
        /// Subscribes every control's handler; OnDisable removes the same set.
        /// </summary>
        public void OnEnable()
        {
            tapButton.ReleaseEvent += TapButtonEvent;
            arrowDownTempoButton.ReleaseEvent += ArrowDownTempoButtonEvent;
            arrowUpTempoButton.ReleaseEvent += ArrowUpTempoButtonEvent;
            minusButton.ReleaseEvent += MinusButtonEvent;
            plusButton.ReleaseEvent += PlusButtonEvent;
            frameMetrumDownButton.ReleaseEvent += FrameMetrumDownButtonEvent;
            frameMetrumUpButton.ReleaseEvent += FrameMetrumUpButtonEvent;
            arrowDownMetrumDownButton.ReleaseEvent += ArrowDownMetrumDownButtonEvent;
            arrowUpMetrumDownButton.ReleaseEvent += ArrowUpMetrumDownButtonEvent;
            arrowDownMetrumUpButton.ReleaseEvent += ArrowDownMetrumUpButtonEvent;
            arrowUpMetrumUpButton.ReleaseEvent += ArrowUpMetrumUpButtonEvent;
            changeMusicMetronomeButton.ReleaseEvent += ChangeMusicMetronomeButtonEvent;
            changeMusicBellButton.ReleaseEvent += ChangeMusicBellButtonEvent;
            changeMusicWoodButton.ReleaseEvent += ChangeMusicWoodButtonEvent;
            playButton.ReleaseEvent += PlayButtonEvent;
            metronomeOFFButton.ReleaseEvent += MetronomeOFFButtonEvent;
            closeButton.ReleaseEvent += CloseButtonEvent;
            playCheckBox.PressEvent += playCheckBox_PressEvent;
        }

        public void OnDisable()
        {
            tapButton.ReleaseEvent -= TapButtonEvent;
            arrowDownTempoButton.ReleaseEvent -= ArrowDownTempoButtonEvent;
            arrowUpTempoButton.ReleaseEvent -= ArrowUpTempoButtonEvent;
            minusButton.ReleaseEvent -= MinusButtonEvent;
            plusButton.ReleaseEvent -= PlusButtonEvent;
            frameMetrumDownButton.ReleaseEvent -= FrameMetrumDownButtonEvent;
            frameMetrumUpButton.ReleaseEvent -= FrameMetrumUpButtonEvent;
            arrowDownMetrumDownButton.ReleaseEvent -= ArrowDownMetrumDownButtonEvent;
            arrowUpMetrumDownButton.ReleaseEvent -= ArrowUpMetrumDownButtonEvent;
            arrowDownMetrumUpButton.ReleaseEvent -= ArrowDownMetrumUpButtonEvent;
            arrowUpMetrumUpButton.ReleaseEvent -= ArrowUpMetrumUpButtonEvent;
            changeMusicMetronomeButton.ReleaseEvent -= ChangeMusicMetronomeButtonEvent;
            changeMusicBellButton.ReleaseEvent -= ChangeMusicBellButtonEvent;
            changeMusicWoodButton.ReleaseEvent -= ChangeMusicWoodButtonEvent;
            playButton.ReleaseEvent -= PlayButtonEvent;
            metronomeOFFButton.ReleaseEvent -= MetronomeOFFButtonEvent;
            closeButton.ReleaseEvent -= CloseButtonEvent;
            playCheckBox.PressEvent -= playCheckBox_PressEvent;

            // Besides cancelling Tick and IntervalPlay, StopMusic stops clicks already scheduled
            // on the sources and resets the beat phase.
            StopMusic();
        }

        /// <summary>
        /// Runs after Awake, so the sliders and sources exist when LoadSettings writes to them.
        /// </summary>
        void Start()
        {
            allowToMetronomeShow = true;

            // IsScalable is turned off for these buttons; the ChangeMusic handlers read the sound
            // buttons' localScale as the selection mark (1.3 selected, 1 not).
            changeMusicMetronomeButton.IsScalable = false;
            changeMusicBellButton.IsScalable = false;
            changeMusicWoodButton.IsScalable = false;
            playButton.IsScalable = false;
            closeButton.IsScalable = false;
            metronomeOFFButton.IsScalable = false;

            LoadSettings();

            // The current sound starts as the regular click chosen by LoadSettings.
            aktualnieGrany = soundOfMet;
            metrumUpTxt.text = metrumUp.ToString();
            metrumDownTxt.text = metrumDown.ToString();
            playCheckBox.IsChecked = true;
        }

        /// <summary>
        /// While playing, counts how many intervals nextTime has advanced since startTime; Play
        /// adds this count to additionalCounter2 on a restart so the accent pattern resumes where
        /// it was. Example: 4 beats per bar and 6 intervals elapsed give 6 % 4 = 2 at the next
        /// Play.
        /// </summary>
        void Update()
        {
            if (isPlaying)
            {
                additionalCounter = (int)Mathf.Round((nextTime - startTime) / interval);
            }
        }

        /// <summary>
        /// Flips the check mark on press; PlayButtonEvent on release starts or stops playback, and
        /// Play and StopMusic set the box again.
        /// </summary>
        void playCheckBox_PressEvent(object sender, System.EventArgs e)
        {
            playCheckBox.IsChecked = !playCheckBox.IsChecked;
        }

        void ArrowDownTempoButtonEvent(object sender, System.EventArgs e)
        {
            // Steps the tempo by 1; the slider clamps to its range, and the change reaches
            // SliderTempoChange through onValueChanged.
            sliderTempo.value--;
        }

        void ArrowUpTempoButtonEvent(object sender, System.EventArgs e)
        {
            sliderTempo.value++;
        }

        void MinusButtonEvent(object sender, System.EventArgs e)
        {
            // Volume steps of 0.05; the slider clamps at its limits.
            sliderVolume.value -= 0.05f;
        }

        void PlusButtonEvent(object sender, System.EventArgs e)
        {
            sliderVolume.value += 0.05f;
        }

        /// <summary>
        /// Toggles the denominator between 4 and 8. Six beats exist only with 8, so leaving 8 at
        /// six beats steps metrumCounter back to 5, which MetrumSwitch turns into five beats
        /// grouped (3+2), and schedules a delayed restart. Both parts of the meter are saved each
        /// time.
        /// </summary>
        void FrameMetrumDownButtonEvent(object sender, System.EventArgs e)
        {
            if(metrumDown == 4)
            {
                metrumDown = 8;
            }
            else
            {
                if(metrumUp == 6)
                {
                    metrumCounter--;
                    MetrumSwitch(metrumCounter);
                    Reload(true);
                }
                metrumDown = 4;
            }
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumDown, metrumDown);
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp, metrumCounter);
            ShowMetrum();
        }

        /// <summary>
        /// Cycles the pattern index: with 4 it runs 1..5, with 8 it runs 1..6, then wraps to 1.
        /// Example: denominator 4 at index 5 wraps to 1, two beats per bar. Reload(true) is called
        /// every time and acts only while playing.
        /// </summary>
        void FrameMetrumUpButtonEvent(object sender, System.EventArgs e)
        {
            if(metrumCounter<5 && metrumDown == 4)
            {
                metrumCounter++;
            }
            else
                if(metrumCounter < 6 && metrumDown == 8)
            {
                metrumCounter++;
            }
            else
            {
                metrumCounter = 1;
            }
            MetrumSwitch(metrumCounter);
            Reload(true);

            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp, metrumCounter);
            ShowMetrum();
        }

        /// <summary>
        /// Forces the denominator to 4; at six beats it falls back to index 5 and sets the (3+2)
        /// label directly instead of through MetrumSwitch.
        /// </summary>
        void ArrowDownMetrumDownButtonEvent(object sender, System.EventArgs e)
        {
            metrumDown = 4;
            if(metrumUp == 6)
            {
                metrumUp = 5;
                metrum5Txt.text = "(3+2)";
                metrumCounter--;
                Reload(true);
            }
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumDown, metrumDown);
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp, metrumCounter);
            ShowMetrum();
        }

        /// <summary>
        /// Forces the denominator to 8; every pattern index is valid under 8, so metrumCounter is
        /// left as it is.
        /// </summary>
        void ArrowUpMetrumDownButtonEvent(object sender, System.EventArgs e)
        {
            metrumDown = 8;
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumDown, metrumDown);
            ShowMetrum();
        }

        /// <summary>
        /// Lowers the pattern index down to 1; the restart is scheduled only when the index
        /// changes, while the switch, save and label refresh run every time.
        /// </summary>
        void ArrowDownMetrumUpButtonEvent(object sender, System.EventArgs e)
        {
            if (metrumCounter <= 6 && metrumCounter > 1)
            {
                metrumCounter--;
                Reload(true);
            }
            MetrumSwitch(metrumCounter);
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp, metrumCounter);
            ShowMetrum();
        }

        /// <summary>
        /// Reload(true) comes before the increment, under the same condition; it only queues
        /// IntervalPlay 0.35 s out, so the later Play still reads the new metrumUp.
        /// </summary>
        void ArrowUpMetrumUpButtonEvent(object sender, System.EventArgs e)
        {
            if ((metrumDown == 8 && metrumCounter < 6) || (metrumDown == 4 && metrumCounter < 5))
            {
                Reload(true);
            }
            // Limits match FrameMetrumUpButtonEvent: 5 with denominator 4 and 6 with 8; at the
            // limit nothing changes.
            if (metrumCounter < 5 && metrumDown == 4)
            {
                metrumCounter++;
            }
            else
                if (metrumCounter < 6 && metrumDown == 8)
            {
                metrumCounter++;
            }
            MetrumSwitch(metrumCounter);
            settings.SetValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp, metrumCounter);
            ShowMetrum();
        }

        /// <summary>
        /// Selects the classic set: the regular, strong and weak accent sounds change together, the
        /// button scales mark the choice, and Reload(false) restarts at once so queued clicks use
        /// the new sounds. Pressing the already selected button skips all that but saves the choice
        /// again.
        /// </summary>
        void ChangeMusicMetronomeButtonEvent(object sender, System.EventArgs e)
        {
            if (changeMusicMetronomeButton.transform.localScale.x < 1.3f)
            {
                soundOfMet = SoundNames.ClassMet;
                akcentMocny = SoundNames.AkcentMClass;
                akcentSlaby = SoundNames.AkcentSClass;
                changeMusicMetronomeButton.transform.localScale = new Vector3(1.3f, 1.3f);
                changeMusicBellButton.transform.localScale = new Vector3(1f, 1f);
                changeMusicWoodButton.transform.localScale = new Vector3(1f, 1f);
                Reload(false);
            }
            SaveSoundName();
        }

        /// <summary>
        /// Cow bell counterpart of ChangeMusicMetronomeButtonEvent; the same scale test avoids a
        /// restart when it is already selected.
        /// </summary>
        void ChangeMusicBellButtonEvent(object sender, System.EventArgs e)
        {
            if (changeMusicBellButton.transform.localScale.x < 1.3f)
            {
                soundOfMet = SoundNames.CowBell;
                akcentMocny = SoundNames.AkcentMBell;
                akcentSlaby = SoundNames.AkcentSBell;
                changeMusicMetronomeButton.transform.localScale = new Vector3(1f, 1f);
                changeMusicBellButton.transform.localScale = new Vector3(1.3f, 1.3f);
                changeMusicWoodButton.transform.localScale = new Vector3(1f, 1f);
                Reload(false);
            }
            SaveSoundName();
        }

        void ChangeMusicWoodButtonEvent(object sender, System.EventArgs e)
        {
            if (changeMusicWoodButton.transform.localScale.x < 1.3f)
            {
                soundOfMet = SoundNames.Wood;
                akcentMocny = SoundNames.AkcentMWood;
                akcentSlaby = SoundNames.AkcentSWood;
                changeMusicMetronomeButton.transform.localScale = new Vector3(1f, 1f);
                changeMusicBellButton.transform.localScale = new Vector3(1f, 1f);
                changeMusicWoodButton.transform.localScale = new Vector3(1.3f, 1.3f);
                Reload(false);
            }
            SaveSoundName();
        }

        /// <summary>
        /// Toggles playback on release; Play(false) starts the full eight-beat schedule and the
        /// Tick loop.
        /// </summary>
        void PlayButtonEvent(object sender, System.EventArgs e)
        {
            if (!isPlaying)
            {
                Play(false);
            }
            else
            {
                StopMusic();
            }
        }

        void MetronomeOFFButtonEvent(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// allowToCloseClick is set only when CloseShow finishes and is cleared here, so repeated
        /// taps during the animations start MetronomeHide once.
        /// </summary>
        void CloseButtonEvent(object sender, System.EventArgs e)
        {
            if (allowToCloseClick)
            {
                allowToCloseClick = false;
                MetronomeHide();
            }
        }

        /// <summary>
        /// Restores tempo, meter, volume and sound from the two settings objects and pushes them
        /// into the controls. Writing sliderTempo.value runs SliderTempoChange when the value
        /// changes, which also updates the tempo name and writes the tempo back. Called at Start
        /// and again each time the panel opens.
        /// </summary>
        void LoadSettings()
        {
            tempo = GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.MetronomeTempo);
            metrumDown = settings.GetIntValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumDown);
            metrumCounter = settings.GetIntValue(MetronomeSettings.SettingsValuesNames.MetronomeMetrumUp);
            // metrumUp is derived from the stored pattern index rather than stored itself.
            MetrumSwitch(metrumCounter);
        
            sliderTempo.value = tempo;
            sliderVolume.value = settings.GetFloatValue(MetronomeSettings.SettingsValuesNames.MetronomeVolume);

            metrumUpTxt.text = metrumUp.ToString();
            metrumDownTxt.text = metrumDown.ToString(); 
            tempoTxt.text = tempo.ToString();

            // The stored volume is applied to the sources directly here as well as to the slider.
            for (i = 0; i < audioTab.Length; i++)
            {
                audioManager.GetAudioSource(audioTab[i]).volume = settings.GetFloatValue(MetronomeSettings.SettingsValuesNames.MetronomeVolume);
            }

            // Codes match SaveSoundName: 0 classic, 1 cow bell, anything else wood.
            if (settings.GetIntValue(MetronomeSettings.SettingsValuesNames.MetronomeWhichSound) == 0)
            {
                soundOfMet = SoundNames.ClassMet;
                akcentMocny = SoundNames.AkcentMClass;
                akcentSlaby = SoundNames.AkcentSClass;
                changeMusicMetronomeButton.transform.localScale = new Vector3(1.3f, 1.3f);
            }
            else
            {
                if (settings.GetIntValue(MetronomeSettings.SettingsValuesNames.MetronomeWhichSound) == 1)
                {
                    soundOfMet = SoundNames.CowBell;
                    akcentMocny = SoundNames.AkcentMBell;
                    akcentSlaby = SoundNames.AkcentSBell;
                    changeMusicBellButton.transform.localScale = new Vector3(1.3f, 1.3f);
                }
                else
                {
                    soundOfMet = SoundNames.Wood;
                    akcentMocny = SoundNames.AkcentMWood;
                    akcentSlaby = SoundNames.AkcentSWood;
                    changeMusicWoodButton.transform.localScale = new Vector3(1.3f, 1.3f);
                }
            }
        }

        /// <summary>
        /// Restarts the click schedule after a change, but only while playing. opoznienie true
        /// delays the new Play by 0.35 s through IntervalPlay; false calls Play at once. The bar
        /// position is kept because Play adds the elapsed beats recorded by Update.
        /// </summary>
        void Reload(bool opoznienie)
        {
            if (isPlaying)
            {
                // Tick and IntervalPlay are started by name, so they are stopped by name.
                StopCoroutine("IntervalPlay");
                StopCoroutine("Tick");
                // Stopping every source discards clicks queued up to seven beats ahead, so the new
                // schedule does not overlap them.
                for (i = 0; i < audioTab.Length; i++)
                {
                    audioManager.Stop(audioTab[i]);
                }

                // Clearing the tap times makes the next tap start a new sequence, as in StopMusic.
                clickOne = 0.0;
                clickTwo = 0.0;
                delay = 0.0;

                if (opoznienie)
                {
                    StartCoroutine("IntervalPlay");
                }
                else
                {
                    Play(false);
                }
            }
        }

        /// <summary>
        /// Maps pattern index to beats per bar: 1 to 2, 2 to 3, 3 to 4, 4 to 5 (2+3), 5 to 5 (3+2),
        /// 6 to 6, setting the grouping label for the five-beat patterns and clearing it for 1, 3
        /// and 6. Indexes outside 1..6 leave metrumUp and the label unchanged.
        /// </summary>
        void MetrumSwitch(int metrum)
        {
            switch(metrum)
            {
                case 1:
                {
                    metrumUp = 2;
                    metrum5Txt.text = string.Empty;
                    break;
                }
                case 2:
                {
                    metrumUp = 3;
                    break;
                }
                case 3:
                {
                    metrumUp = 4;
                    metrum5Txt.text = string.Empty;
                    break;
                }
                case 4:
                {
                    metrumUp = 5;
                    metrum5Txt.text = "(2+3)";
                    break;
                }
                case 5:
                {
                    metrumUp = 5;
                    metrum5Txt.text = "(3+2)";
                    break;
                }
                case 6:
                {
                    metrumUp = 6;
                    metrum5Txt.text = string.Empty;
                    break;
                }
            }
        }

        /// <summary>
        /// Tap tempo: measures the DSP-time gap since the previous tap, averages every gap since
        /// the last reset and sets the tempo slider to 60 / mean, capped at 240. A gap over 2 s
        /// discards the history and makes this tap the new reference. Example: gaps 0.5 and 0.52
        /// give mean 0.51 and tempo (int)117.6 = 117.
        /// </summary>
        void TapButtonEvent(object sender, System.EventArgs e)
        {
                // whichClick alternates the two time fields so each tap's gap is measured against
                // the tap before it.
                if (whichClick)
                {
                    clickTwo = AudioSettings.dspTime;
                    delay = clickTwo - clickOne;
                    whichClick = false;
                }
                else
                {
                    clickOne = AudioSettings.dspTime;
                    delay = clickOne - clickTwo;
                    whichClick = true;
                }
                tapTab.Add(delay);
                tapCounter++;

                // A pause longer than 2 s, or the first tap after clickOne and clickTwo were
                // zeroed, starts a new sequence.
                if (delay > 2)
                {
                    firstTap = true;
                    tapCounter = 0;
                    tapTab.Clear();
                }
                else
                {
                    delayFinal = 0.0;
                    for (i = 0; i < tapTab.Count; i++)
                    {
                        delayFinal += (double)tapTab[i];
                    }

                    delayFinal = delayFinal / tapTab.Count;

                    tempo = (int)(60.0 / delayFinal);
                    // Caps tap tempo at 240; taps 0.2 s apart would give 300.
                    if (tempo > 240)
                    {
                        tempo = 240;
                    }
                    // If this changes the slider, SliderTempoChange sets firstTap, so the block
                    // below re-bases clickOne on this tap; the gaps already in tapTab are kept.
                    sliderTempo.value = tempo;
                }

            // Makes the current tap the reference: clickOne is now, and whichClick sends the next
            // tap to clickTwo so its gap is measured from here.
            if (firstTap)
            {
                clickOne = AudioSettings.dspTime;
                firstTap = false;
                whichClick = true;
                delay = delayFinal = 0.0;
            }
        }

        /// <summary>
        /// Opens the panel: reloads settings, glides the icon onto the close control, shrinks the
        /// panel to MIN_SCALE, enables the backdrop and fades it in; after 0.5 s WaitForMetOFFMove
        /// hides the icon and grows the panel. An open main menu is toggled closed.
        /// </summary>
        void MetronomeShow()
        {
            LoadSettings();
            StartCoroutine(WaitForMetOFFMove());
            objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y);
            StartCoroutine(objectSmoothDampCoroutine);
            metronome.backgroundCollider.SetActive(true);
            metronome.metronomeGUI.transform.localScale = metronome.MIN_SCALE;
            metronome.backgroundCollider.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
            metronome.backgroundSpriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            StartCoroutine(BackgroundShow());

            // The MainMenuDrums property fills mainMenuDrums, which the next line uses directly.
            if (MainMenuDrums.mainMenu.gameObject.activeSelf)
            {
                mainMenuDrums.ToggleMainMenu();
            }
        }

        /// <summary>
        /// Starts or restarts the click schedule from the current DSP time, resuming the bar
        /// position from additionalCounter2. With pojedynczyDzwiek false it queues eight beats one
        /// interval apart on the eight sources and starts Tick; with true it queues one click on
        /// audioTab[i], at the current value of the shared field i, and does not start Tick.
        /// </summary>
        public void Play(bool pojedynczyDzwiek)
        {
            // The check box follows the state before this call: checked when starting, unchecked
            // when already playing.
            if (!isPlaying)
            {
                playCheckBox.IsChecked = true;
            }
            else
            {
                playCheckBox.IsChecked = false;
            }
            isPlaying = true;
            // Prevents a second Tick loop when Play is called while already playing.
            StopCoroutine("Tick");

            startTime = (float)AudioSettings.dspTime;
            nextTime = (float)AudioSettings.dspTime;
            // Seconds per beat, e.g. tempo 120 gives 0.5.
            interval = 60.0f / tempo;
            // additionalCounter is the latest Update count of beats since the previous Play;
            // summing across restarts and taking the remainder by metrumUp keeps the accent
            // position. With a total of 10 and 3 beats per bar, the first new beat is at position
            // 1.
            additionalCounter2 += additionalCounter;
            beatsCounter = additionalCounter2 % metrumUp;
            track = 0;
            firstTap = true;

            if (pojedynczyDzwiek)
            {
                // Position 0, or a full bar, plays the strong accent and resets to 0. A weak
                // accent falls on position 2 in 4-beat and (2+3) bars and on position 3 in 6-beat
                // and (3+2) bars; every other position plays the regular sound.
                if (beatsCounter == metrumUp || beatsCounter == 0)
                {
                    aktualnieGrany = akcentMocny;
                    beatsCounter = 0;
                }
                else
                {
                    if (beatsCounter == 2 && (metrumUp == 4 || metrumCounter == 4))
                    {
                        aktualnieGrany = akcentSlaby;
                    }
                    else
                        if (beatsCounter == 3 && (metrumUp == 6 || metrumCounter == 5))
                    {
                        aktualnieGrany = akcentSlaby;
                    }
                    else
                    {
                        aktualnieGrany = soundOfMet;
                    }
                }
                audioManager.PlayScheduled(audioTab[i], nextTime, aktualnieGrany);
                beatsCounter++;
                nextTime += interval;
            }
            else
            {
                // Queues beats at nextTime, nextTime + interval, up to + 7 intervals on sources
                // 0..7, e.g. at tempo 120 from DSP time 10: 10, 10.5, ..., 13.5. Accents follow
                // the same rules as the single-click branch.
                for (i = 0; i < audioTab.Length; i++)
                {
                    if (beatsCounter == metrumUp || beatsCounter == 0)
                    {
                        aktualnieGrany = akcentMocny;
                        beatsCounter = 0;
                    }
                    else
                    {
                        if (beatsCounter == 2 && (metrumUp == 4 || metrumCounter == 4))
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                            if (beatsCounter == 3 && (metrumUp == 6 || metrumCounter == 5))
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                        {
                            aktualnieGrany = soundOfMet;
                        }
                    }
                    audioManager.PlayScheduled(audioTab[i], nextTime + interval * i, aktualnieGrany);
                    beatsCounter++;
                }
                // nextTime now names the second beat; Tick waits for it to pass before reusing
                // source 0.
                nextTime += interval;
                StartCoroutine("Tick");
            }
        }

        /// <summary>
        /// Delayed restart used by Reload(true): a 0.35 s pause, then a full Play; StopMusic and
        /// Reload cancel it by name while it waits.
        /// </summary>
        IEnumerator IntervalPlay()
        {
            yield return new WaitForSeconds(0.35f);
            Play(false);
        }

        /// <summary>
        /// Ends the 0.5 s window in which SliderTempoChange does not restart playback.
        /// </summary>
        IEnumerator WaitForTempoChange()
        {
            yield return new WaitForSeconds(0.5f);
            allowToChangeTempo = true;
        }

        /// <summary>
        /// Runs once, 0.5 s after a tempo-change restart, and restarts again with a delay if the
        /// tempo moved in the meantime, judged by the interval it implies. Example: restarted at
        /// 100 (0.6 s), slider now at 110: interval becomes about 0.545 and Reload(true) follows.
        /// </summary>
        IEnumerator TempoCheck()
        {
            yield return new WaitForSeconds(0.5f);
            if ((60.0f / tempo) != interval)
            {
                interval = 60.0f / tempo;
                Reload(true);
            }
        }

        /// <summary>
        /// Shrinks the panel from full size toward MIN_SCALE. Each frame it slerps from the current
        /// scale by elapsed / 2, a growing fraction that Slerp clamps to 1, so it eases out and
        /// reaches the target within 2 s, stopping early below 0.05. The end snaps the scale and
        /// deactivates the backdrop collider.
        /// </summary>
        IEnumerator MetHide()
        {
            float elapsedTime = 0.0f;
            float time = 2.0f;

            metronome.metronomeGUI.transform.localScale = Vector3.one;
            while (elapsedTime < time && (metronome.metronomeGUI.transform.localScale.x > 0.05f))
            {
                metronome.metronomeGUI.transform.localScale = Vector3.Slerp(metronome.metronomeGUI.transform.localScale, metronome.MIN_SCALE, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.metronomeGUI.transform.localScale = metronome.MIN_SCALE;
            metronome.backgroundCollider.SetActive(false);
        }

        /// <summary>
        /// Fades the backdrop from clear toward colorBlack with the same growing-fraction
        /// interpolation for up to 2 s, then sets colorBlack exactly.
        /// </summary>
        IEnumerator BackgroundShow()
        {
            float elapsedTime = 0.0f;
            float time = 2.0f;

            metronome.backgroundSpriteRenderer.color = Color.clear;
            while (elapsedTime < time && metronome.backgroundSpriteRenderer.color.a < 0.95f)
            {
                metronome.backgroundSpriteRenderer.color = Color.Lerp(metronome.backgroundSpriteRenderer.color, colorBlack, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.backgroundSpriteRenderer.color = colorBlack;
        }

        /// <summary>
        /// Reverse of BackgroundShow, stopping early once alpha drops to 0.05 and ending fully
        /// clear.
        /// </summary>
        IEnumerator BackgroundHide()
        {
            float elapsedTime = 0.0f;
            float time = 2.0f;

            metronome.backgroundSpriteRenderer.color = colorBlack;
            while (elapsedTime < time && metronome.backgroundSpriteRenderer.color.a > 0.05f)
            {
                metronome.backgroundSpriteRenderer.color = Color.Lerp(metronome.backgroundSpriteRenderer.color, Color.clear, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.backgroundSpriteRenderer.color = Color.clear;
        }

        /// <summary>
        /// Keeps the ring of sources seven beats ahead. Once DSP time passes nextTime, the source
        /// at track, whose click was one interval earlier, gets the beat seven intervals after
        /// nextTime; then nextTime, track and the bar position advance. Example at tempo 120 from
        /// 10: past 10.5, source 0 gets 14.0 and nextTime becomes 11.0. At most one beat is
        /// scheduled per frame, so a frame longer than an interval uses up part of the lead.
        /// </summary>
        IEnumerator Tick()
        {
            while(true)
            {
                if (AudioSettings.dspTime > nextTime)
                {
                    // Wraps the ring index before use, so audioTab is indexed with 0..7.
                    if (track == 8)
                    {
                        track = 0;
                    }

                    // Same accent rules as Play.
                    if (beatsCounter == metrumUp || beatsCounter == 0)
                    {
                        aktualnieGrany = akcentMocny;
                        beatsCounter = 0;
                    }
                    else
                    {
                        if (beatsCounter == 2 && (metrumUp == 4 || metrumCounter == 4))
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                            if (beatsCounter == 3 && (metrumUp == 6 || metrumCounter == 5))
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                        {
                            aktualnieGrany = soundOfMet;
                        }
                    }

                    audioManager.PlayScheduled(audioTab[track], nextTime + (7 * interval), aktualnieGrany);

                    nextTime += interval;
                    track++;
                    beatsCounter++;
                }
                // Checks again next frame.
                yield return 0;
            }
        }

        /// <summary>
        /// Gives the icon's glide 0.5 s, then hides the icon and grows the panel in parallel.
        /// </summary>
        IEnumerator WaitForMetOFFMove()
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(MetOFFHide());
            StartCoroutine(MetShowCoroutine());
        }

        /// <summary>
        /// Grows the panel from zero width and height to full size over up to 2 s, and only then
        /// reports it as open.
        /// </summary>
        IEnumerator MetShowCoroutine()
        {
            float elapsedTime = 0.0f;
            float time = 2.0f;

            metronome.metronomeGUI.transform.localScale = new Vector3(0, 0, 1);

            while (elapsedTime < time && metronome.metronomeGUI.transform.localScale.x < 0.95f)
            {
                metronome.metronomeGUI.transform.localScale = Vector3.Slerp(metronome.metronomeGUI.transform.localScale, Vector3.one, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.metronomeGUI.transform.localScale = Vector3.one;
            metronomeIsOpen = true;
        }

        /// <summary>
        /// After 0.5 s glides the icon to the saved OldmetOFFposition, then after another 0.5 s
        /// allows icon gestures again. MetronomeHide and MetOFFShow can each start it during one
        /// close.
        /// </summary>
        IEnumerator WaitForMetOFFHide()
        {
            yield return new WaitForSeconds(0.5f);
            objectSmoothDampCoroutine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, settings.GetVector3Value(MetronomeSettings.SettingsValuesNames.OldmetOFFposition).x, settings.GetVector3Value(MetronomeSettings.SettingsValuesNames.OldmetOFFposition).y);
            StartCoroutine(objectSmoothDampCoroutine);
            yield return new WaitForSeconds(0.5f);
            allowToMetronomeShow = true;
        }

        /// <summary>
        /// Last step of closing: grows the icon back to its base scale over up to 1 s. While
        /// BeforemetOFFtap is set (MetOFFLongPressed clears it), the close control's position is
        /// saved as the icon's home, so WaitForMetOFFHide moves it there.
        /// </summary>
        IEnumerator MetOFFShow()
        {
            float elapsedTime = 0.0f;
            float time = 1.0f;

            if (settings.GetBoolValue(MetronomeSettings.SettingsValuesNames.BeforemetOFFtap))
            {
                settings.SetValue(MetronomeSettings.SettingsValuesNames.OldmetOFFposition, metronome.closeSide.localPosition);
            }

            StartCoroutine(WaitForMetOFFHide());

            metronome.metronomOFF.localScale = Vector3.zero;

            while (elapsedTime < time && metronome.metronomOFF.localScale.x < metronome.metronomOFFBaseScale.x - 0.05f)
            {
                metronome.metronomOFF.localScale = Vector3.Slerp(metronome.metronomOFF.localScale, metronome.metronomOFFBaseScale, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.metronomOFF.localScale = metronome.metronomOFFBaseScale;
        }

        /// <summary>
        /// Shrinks the icon to nothing over up to 1 s once the panel opens, then clears metOFFmove,
        /// zeroes the close control's scale, parks the icon at its saved position and grows the
        /// close control in.
        /// </summary>
        IEnumerator MetOFFHide()
        {
            float elapsedTime = 0.0f;
            float time = 1.0f;

            metronome.metronomOFF.localScale = metronome.metronomOFFBaseScale;

            while (elapsedTime < time && metronome.metronomOFF.localScale.x > 0.05f)
            {
                metronome.metronomOFF.localScale = Vector3.Slerp(metronome.metronomOFF.localScale, Vector3.zero, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.metOFFmove = false;
            metronome.metronomOFF.localScale = Vector3.zero;
            metronome.closeSide.localScale = Vector3.zero;
            metronome.metronomOFF.localPosition = settings.GetVector3Value(MetronomeSettings.SettingsValuesNames.OldmetOFFposition);

            StartCoroutine(CloseShow());
        }

        /// <summary>
        /// Brings the close control forward to z -1 and grows it to its base scale; only when that
        /// finishes does a close tap become possible.
        /// </summary>
        IEnumerator CloseShow()
        {
            float elapsedTime = 0.0f;
            float time = 1.0f;

            metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x,
            metronome.closeSide.localPosition.y, -1);

            metronome.closeSide.localScale = Vector3.zero;

            while (elapsedTime < time && metronome.closeSide.localScale.x < metronome.closeSideBaseScale.x - 0.05f)
            {
                metronome.closeSide.localScale = Vector3.Slerp(metronome.closeSide.localScale, metronome.closeSideBaseScale, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.closeSide.localScale = metronome.closeSideBaseScale;
            allowToCloseClick = true;
        }

        /// <summary>
        /// Sets metOFFmove, which makes MetOFFLongPressed and plain releases ignore the icon, then
        /// shrinks the close control until its x scale is 0.5 or less or 1 s passes, pushes it to z
        /// -120 at locScale * 1.2 and starts MetOFFShow.
        /// </summary>
        IEnumerator CloseHide()
        {
            float elapsedTime = 0.0f;
            float time = 1.0f;

            metronome.metOFFmove = true;

            metronome.closeSide.localScale = metronome.closeSideBaseScale;

            while (elapsedTime < time && metronome.closeSide.localScale.x > 0.5f)
            {
                metronome.closeSide.localScale = Vector3.Slerp(metronome.closeSide.localScale, Vector3.zero, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x,
            metronome.closeSide.localPosition.y, -120);

            metronome.closeSide.localScale = new Vector3(metronome.locScale * 1.2f, metronome.locScale * 1.2f);
            metronome.metronomOFF.localScale = Vector3.zero;

            StartCoroutine(MetOFFShow());
        }

        /// <summary>
        /// Drag loop: each frame puts the icon under the pointer by converting the screen position
        /// to world space and subtracting the camera position, at z -20. It runs until
        /// MetOFFReleased stops it.
        /// </summary>
        IEnumerator MetronomeMove(MetOFF_LongPressScript script)
        {
            while (true)
            {
                metOFFposition.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Camera.main.transform.localPosition.x;
                metOFFposition.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y - Camera.main.transform.localPosition.y;
                metOFFposition.z = -20.0f;

                metronome.metronomOFF.localPosition = metOFFposition;

                yield return 0;
            }
        }

        /// <summary>
        /// Long-press repeat: every frame steps the chosen slider by 1 tempo unit or 0.02 volume in
        /// the script's direction until SliderReleased stops it, with the slider clamping at its
        /// ends. At 60 frames per second the tempo moves by 60 each second.
        /// </summary>
        IEnumerator SliderChange(DoubleTap_LongPressScript script)
        {
            while(true)
            {
                // Without a script the loop idles each frame.
                if(script)
                {
                    switch (script.type)
                    {
                        case SliderValuesTypes.tempo:
                        {
                            if (script.direction == Directions.up)
                            {
                                sliderTempo.value++;
                            }
                            else
                            {
                                sliderTempo.value--;
                            }
                            break;
                        }
                        case SliderValuesTypes.volume:
                        {
                            if (script.direction == Directions.up)
                            {
                                sliderVolume.value += 0.02f;
                            }
                            else
                            {
                                sliderVolume.value -= 0.02f;
                            }
                            break;
                        }
                    }
                }
                yield return 0;
            }
        }
    }
}
