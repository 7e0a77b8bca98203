/*
 * Keeps the three mode buttons showing the game mode held by GameManager, and moves the panel
 * clear of a banner ad. A click on a mode button only writes the new mode to Settings. The panel
 * reacts when Settings raises OnGameModeChange, which runs SetGameMode to stop playback and mark
 * one button active and the other two inactive. OnEnable also applies the current mode, so the
 * panel is right each time it is shown. The position is saved in Awake, lowered by the banner
 * height when a banner loads, and restored when ads are disabled.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using System;

public class ModePanelGUIManager : MonoBehaviour {

    /// <summary>
    /// Unshifted position, saved before any banner offset so that Settings_OnDisabledAds can return
    /// to it.
    /// </summary>
    Vector3 basePosition;

    #region UI
    Torvotor.Percussion.GUI.UIStateButton freePlayButton;
    Torvotor.Percussion.GUI.UIStateButton demoSongButton;
    Torvotor.Percussion.GUI.UIStateButton autoDrummerButton;

    MidiPlayer midiPlayer;
    DrumsPlayer drumsPlayer;

    Transform modeCanvas;
    /// <summary>
    /// Each lazy property below finds its object by path on first use and caches it. The paths must
    /// match the panel's child hierarchy under Canvas.
    /// </summary>
    Transform ModeCanvas
    {
        get
        {
            if (modeCanvas == null)
            {
                modeCanvas = transform.Find("Canvas");
            }
            return modeCanvas;
        }
    }

    Torvotor.Percussion.GUI.UIStateButton FreePlayButton
    {
        get
        {
            if (freePlayButton == null)
            {
                freePlayButton = ModeCanvas.Find("FreePlay/UIFreePlayButton").GetComponent<Torvotor.Percussion.GUI.UIStateButton>();
            }
            return freePlayButton;
        }
    }

    Torvotor.Percussion.GUI.UIStateButton DemoSongButton
    {
        get
        {
            if (demoSongButton == null)
            {
                demoSongButton = ModeCanvas.Find("DemoSong/UIDemoSongButton").GetComponent<Torvotor.Percussion.GUI.UIStateButton>();
            }
            return demoSongButton;
        }
    }

    Torvotor.Percussion.GUI.UIStateButton AutoDrummerButton
    {
        get
        {
            if (autoDrummerButton == null)
            {
                autoDrummerButton = ModeCanvas.Find("AutoDrummer/UIAutoDrummerButton").GetComponent<Torvotor.Percussion.GUI.UIStateButton>();
            }
            return autoDrummerButton;
        }
    }

    /// <summary>
    /// Both players are found in the scene on first use and cached.
    /// </summary>
    MidiPlayer MidiPlayer
    {
        get
        {
            if (midiPlayer == null)
            {
                midiPlayer = GameObject.FindObjectOfType<MidiPlayer>();
            }

            return midiPlayer;
        }
    }

    DrumsPlayer DrumsPlayer
    {
        get
        {
            if (drumsPlayer == null)
            {
                drumsPlayer = GameObject.FindObjectOfType<DrumsPlayer>();
            }
            return drumsPlayer;
        }
    }
    #endregion

    void Awake()
    {
        basePosition = transform.position;
    }

    void Start()
    {
        // Applies whichever banner state already holds, covering a banner that loaded before
        // OnEnable subscribed to OnBannerLoaded.
        if (AdMobManager.Instance.BannerAdLoaded)
        {
            AdMobManager_OnBannerLoaded();
        }
        else
        {
            Settings_OnDisabledAds();
        }
    }

    void OnEnable()
    {
        UIBaseButton.ButtonClicked += UIButtonTouchHandler;
        Settings.OnGameModeChange += Settings_OnGameModeChange;
        AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
        Settings.OnDisabledAds += Settings_OnDisabledAds;

        // Runs on every enable, before Start, so the lazy button lookups first resolve here.
        SetGameMode(GameManager.Instance.GameMode);
    }

    void OnDisable()
    {
        UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
        Settings.OnGameModeChange -= Settings_OnGameModeChange;
        AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
        Settings.OnDisabledAds -= Settings_OnDisabledAds;
    }

    #region handlers
    /// <summary>
    /// Receives clicks from any UIBaseButton; actions other than the three mode actions fall
    /// through the switch with no effect.
    /// </summary>
    void UIButtonTouchHandler(object sender, System.EventArgs eventArgs)
    {
        UIBaseButton button = sender as UIBaseButton;

        switch (button.buttonClickAction)
        {
            case GUIModel.GuiActions.FreePlayMode:
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.GameMode, Settings.GameMode.FreePlay);
                break;
            case GUIModel.GuiActions.DemoSongMode:
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.GameMode, Settings.GameMode.DemoSong);
                break;
            case GUIModel.GuiActions.AutoDrummerMode:
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.GameMode, Settings.GameMode.AutoDrummer);
                break;
        }

    }

    private void Settings_OnGameModeChange()
    {
        // The mode is read back from GameManager rather than passed with the event.
        SetGameMode(GameManager.Instance.GameMode);
    }

    //Restore the panel's base position
    private void Settings_OnDisabledAds()
    {
        transform.position = basePosition;
    }

    //Shift the panel by the banner height
    private void AdMobManager_OnBannerLoaded()
    {
        // The offset is taken from the current position, so each call lowers the panel by another
        // banner height until Settings_OnDisabledAds restores basePosition.
        float bannerHeight = AdMobManager.Instance.GetBannerHeightMainCameraUnits();
        Vector3 temp = transform.position;
        temp.y -= bannerHeight;
        transform.position = temp;
    }
    #endregion

    #region methods
    private void SetGameMode(Settings.GameMode gameMode)
    {
        // Stops at most one player, checking MidiPlayer first.
        if (MidiPlayer.IsPlaying)
        {
            MidiPlayer.Stop();
        }
        else if (DrumsPlayer.IsPlaying)
        {
            DrumsPlayer.Stop();
        }

        // Modes outside these three leave the buttons unchanged.
        switch (gameMode)
        {
            case Settings.GameMode.FreePlay:
                ToggleFreePlayMode();
                break;
            case Settings.GameMode.DemoSong:
                ToggleDemoSongMode();
                break;
            case Settings.GameMode.AutoDrummer:
                ToggleAutoDrummerMode();
                break;
        }
    }

    private void ToggleFreePlayMode()
    {
        // An already-active mode is left as is; otherwise this button is switched on and the other
        // two off. The same pattern holds for the two methods below.
        if (!FreePlayButton.IsActive)
        {
            FreePlayButton.IsActive = true;
            DemoSongButton.IsActive = false;
            AutoDrummerButton.IsActive = false;
        }
    }

    private void ToggleDemoSongMode()
    {
        if (!DemoSongButton.IsActive)
        {
            FreePlayButton.IsActive = false;
            DemoSongButton.IsActive = true;
            AutoDrummerButton.IsActive = false;
        }
    }

    private void ToggleAutoDrummerMode()
    {
        if (!AutoDrummerButton.IsActive)
        {
            FreePlayButton.IsActive = false;
            DemoSongButton.IsActive = false;
            AutoDrummerButton.IsActive = true;
        }
    }
    #endregion
}
