/*
 * Wires up the drum-kit screen. Awake finds each pad by child name, collects them in a fixed order
 * and hands that list to the DrumsPlayer on the same object. Start labels the pads and restores
 * the hi-hat toggle from settings. The settings-panel methods flip per-pad flags on the active
 * child pads, while static click and ads events and the Escape key drive the advanced-volume view
 * and the layout reset. The advancedVolumeShowed flag, the pad sliders and the
 * AdvancedVolumeObject are toggled together, so they stay in step only if they start in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using Torvotor.Utils;
using Torvotor.Percussion.Utils;
using Torvotor.Percussion.GUI;

public class DrumsGUIManager : MonoBehaviour
{
    UIDrumButton drumKick;
    UIDrumButton drumHandclap;
    UIDrumButton drumTom1;
    UIDrumButton drumTom2;
    UIDrumButton drumFloorTom1;
    UIDrumButton drumFloorTom2;
    UIDrumButton drumCrash;
    UIDrumButton drumRide;
    UIDrumButton DrumCowbell;
    UIDrumButton DrumSplash;
    UIDrumButton DrumTambourine;
    UIDrumHiHatPedalButton pedalHiHat;
    UIDrumHiHatPlateButton drumHiHat;
    UISnareDrumButton drumSnareDrum;
    /// <summary>
    /// Captured in Start so that Settings_OnDisabledAds can put the kit back at its scene scale and
    /// position.
    /// </summary>
    Vector3 startDrumsScale;
    Vector3 startDrumsPos;

    /// <summary>
    /// True while the advanced-volume sliders are shown; BackToVolumeMenu, and so the Escape key,
    /// act only when it is set.
    /// </summary>
    private bool advancedVolumeShowed = false;
    private Transform advancedVolumeObj;

    private UISettingsButton openHiHat;

    private MainMenuGUIManager mainMenuGui;

    private int soundSet;
    private DrumsPlayer drumsPlayer;

    private List<UIDrumButton> drumsList;
    /// <summary>
    /// Created lazily on first access, so Awake can add to it directly; each pad's position in this
    /// list is the DrumNumber that DrumsPlayer uses to press it.
    /// </summary>
    public List<UIDrumButton> DrumsList
    {
        get
        {
            if (drumsList == null)
            {
                drumsList = new List<UIDrumButton>();
            }
            return drumsList;
        }
    }

    public bool AdvancedVolumeShowed
    {
        get
        {
            return advancedVolumeShowed;
        }
        set
        {
            advancedVolumeShowed = value;
        }
    }

    void Awake()
    {
        // Each lookup is by exact child name; a renamed or missing child makes Find return null,
        // and GetComponent then throws here.
        drumKick = transform.Find("Drum_Kick").GetComponent<UIDrumButton>();
        drumHandclap = transform.Find("Drum_Handclap").GetComponent<UIDrumButton>();
        drumSnareDrum = transform.Find("Drum_SnareDrum").GetComponent<UISnareDrumButton>();
        drumHiHat = transform.Find("Drum_HiHat").GetComponent<UIDrumHiHatPlateButton>();
        pedalHiHat = transform.Find("Pedal_HiHat").GetComponent<UIDrumHiHatPedalButton>();
        drumTom1 = transform.Find("Drum_Tom1").GetComponent<UIDrumButton>();
        drumTom2 = transform.Find("Drum_Tom2").GetComponent<UIDrumButton>();
        drumFloorTom1 = transform.Find("Drum_FloorTom1").GetComponent<UIDrumButton>();
        drumFloorTom2 = transform.Find("Drum_FloorTom2").GetComponent<UIDrumButton>();
        drumRide = transform.Find("Drum_Ride").GetComponent<UIDrumButton>();
        drumCrash = transform.Find("Drum_Crash").GetComponent<UIDrumButton>();
        DrumCowbell = transform.Find("Drum_Cowbell").GetComponent<UIDrumButton>();
        DrumSplash = transform.Find("Drum_Splash").GetComponent<UIDrumButton>();
        DrumTambourine = transform.Find("Drum_Tambourine").GetComponent<UIDrumButton>();

        // The hi-hat toggle sits in a sibling panel under the parent, not under this object.
        openHiHat = transform.parent.Find("UILeftPanel/ToggleHiHat").GetComponent<UISettingsButton>();

        mainMenuGui = FindObjectOfType<MainMenuGUIManager>();
        advancedVolumeObj = transform.Find("AdvancedVolumeObject");

        // The order of these adds fixes each pad's index: Kick is 0, Handclap 1, Snare 2, HiHat 3,
        // pedal 4, and so on up to Tambourine at 13. Recorded notes are played by that index, so
        // reordering would make saved songs press different pads.
        DrumsList.Add(drumKick);
        DrumsList.Add(drumHandclap);
        DrumsList.Add(drumSnareDrum);
        DrumsList.Add(drumHiHat);
        DrumsList.Add(pedalHiHat);
        DrumsList.Add(drumTom1);
        DrumsList.Add(drumTom2);
        DrumsList.Add(drumFloorTom1);
        DrumsList.Add(drumFloorTom2);
        DrumsList.Add(drumRide);
        DrumsList.Add(drumCrash);
        DrumsList.Add(DrumCowbell);
        DrumsList.Add(DrumSplash);
        DrumsList.Add(DrumTambourine);

        // The DrumsPlayer must sit on the same GameObject, and it keeps this same list instance as
        // its own.
        drumsPlayer = GetComponent<DrumsPlayer>();
        drumsPlayer.Init(DrumsList);
    }

    void Start()
    {
        startDrumsScale = transform.localScale;
        startDrumsPos = transform.position;

        // Restores the toggle from the saved ToggleHiHat setting.
        openHiHat.IsActive = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.ToggleHiHat);

        InitButtons();

        // Adjust the layout depending on whether the banner ad is loaded
        if (AdMobManager.Instance.BannerAdLoaded)
        {
            AdMobManager_OnBannerLoaded();
        }
        else
        {
            Settings_OnDisabledAds();
        }
    }

    void Update()
    {
        // Escape only leaves the advanced-volume view; otherwise BackToVolumeMenu ignores it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToVolumeMenu();
        }
    }

    void OnEnable()
    {
        // These are static events, so OnDisable removes the handlers to stop a disabled manager
        // from still receiving them.
        AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
        Settings.OnDisabledAds += Settings_OnDisabledAds;
        UIBaseButton.ButtonClicked += UIButtonTouchHandler;
    }

    void OnDisable()
    {
        AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
        Settings.OnDisabledAds -= Settings_OnDisabledAds;
        UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
    }

    public void OpenHiHatOnPlayingFromFile(bool value)
    {
        openHiHat.IsActive = value;
    }

    public void AutoDrummerToggleAll(bool state)
    {
        // Every pad gets the inverse of state as its auto-drummer flag and is then pressed once,
        // in DrumsList order.
        foreach (UIDrumButton availableDrum in DrumsList)
        {
            availableDrum.AutoDrummerModeActiveButton = !state;
            availableDrum.PressButton();
        }
    }

    #region Settings panel
    public void ToggleRimShot()
    {
        drumSnareDrum.RimShot = !drumSnareDrum.RimShot;
    }

    public void ToggleHiHat(bool value)
    {
        // GetComponentsInChildren skips inactive children by default, so a hidden hi-hat pad keeps
        // its old open state. The flag and OpenHiHat get the same value.
        foreach (UIDrumHiHatButton drum in GetComponentsInChildren<UIDrumHiHatButton>())
        {
            drum.IsOpen = value;
            drum.OpenHiHat(value);
        }
    }

    public void ToggleVibrate()
    {
        // Each pad flips its own flag, so pads that start out of step stay out of step.
        foreach (UIDrumButton drum in GetComponentsInChildren<UIDrumButton>())
        {
            drum.VibrateOn = !drum.VibrateOn;
        }
    }

    public void ToggleDrumsNames()
    {
        foreach (UIDrumButton drum in GetComponentsInChildren<UIDrumButton>())
        {
            // The hi-hat pedal is matched by its GameObject name and keeps its name label
            // unchanged.
            if(drum.name != "Pedal_HiHat")
            drum.NameOn = !drum.NameOn;
        }
    }

    public void ToggleAdvancedVolume()
    {
        foreach (UIDrumButton drum in GetComponentsInChildren<UIDrumButton>())
        {
            // Sliders, flag and AdvancedVolumeObject each flip once per call, which keeps them
            // consistent with each other.
            drum.VolumeSliderOn = !drum.VolumeSliderOn;
        }

        advancedVolumeShowed = !advancedVolumeShowed;

        advancedVolumeObj.gameObject.SetActive(!advancedVolumeObj.gameObject.activeSelf);
    }

    void UIButtonTouchHandler(object sender, System.EventArgs eventArgs)
    {
        // ButtonClicked is static, so this handler sees clicks from every UIBaseButton but acts
        // only on AdvVolClose.
        UIBaseButton button = sender as UIBaseButton;
        switch (button.buttonClickAction)
        {
            case GuiActions.AdvVolClose:
                BackToVolumeMenu();
                break;
        }
    }

    private void BackToVolumeMenu()
    {
        // Toggling only while the sliders are shown keeps a stray close from opening them instead;
        // the main menu is then shown again.
        if (advancedVolumeShowed)
        {
            ToggleAdvancedVolume();
            mainMenuGui.gameObject.SetActive(true);
        }
    }
    #endregion

    void Settings_OnDisabledAds()
    {
        // Restores the scale and position captured in Start.
        transform.localScale = startDrumsScale;
        transform.position = startDrumsPos;
    }

    void AdMobManager_OnBannerLoaded()
    {
    }

    #region = INIT =
    private void InitButtons()
    {
        // Snare, hi-hat and pedal take a second label for their alternate sound (rimshot or
        // closed).
        drumKick.Init("Kick");
        drumHandclap.Init("Clap");
        drumSnareDrum.Init("Snare drum", "Rimshot");
        drumHiHat.Init("Hi-hat open", "Hi-hat closed");
        pedalHiHat.Init("Hi-hat pedal open", "Hi-hat pedal closed");
        drumTom1.Init("Tom-tom 1");
        drumTom2.Init("Tom-tom 2");
        drumFloorTom1.Init("Tom-tom 3");
        drumFloorTom2.Init("Floor tom");
        drumRide.Init("Ride");
        drumCrash.Init("Crash");
        DrumCowbell.Init("Cowbell");
        DrumSplash.Init("Splash");
        DrumTambourine.Init("Tambourine");
    }
    #endregion
}
