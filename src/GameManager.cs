/*
 * Keeps one app-wide object that loads the game and metronome settings from PlayerPrefs in Awake
 * and writes each back when its change event fires. It also gives access to the song manager, the
 * ad manager, the current song, the game mode and a banner check. The instance is created on first
 * access from a Resources prefab and kept across scene loads. Once any instance is destroyed, a
 * static flag stops it from being created again.
 */
using Torvotor.Metronome;
using Torvotor.Percussion;
using Torvotor.Percussion.Utils;
using Torvotor.Utils;
using Torvotor.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Persistent and globally accessible game object.
/// Automatically instantiated by calling Instance getter.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Public constants

    private const string PREFAB_PATH = "Prefabs/GameManager";

    #endregion Public constants

    #region Fields

    private static GameManager instance;
    private Settings settings;
    private MetronomeSettings metronomeSettings;
    private SongsManager songsManager;
    private AdsBase adsManager;
    private Torvotor.Percussion.Utils.Song currentSong = null;

    #endregion Fields

    #region Properties

    private static bool applicationIsQuitting = false;

    public static GameManager Instance
    {
        get
        {
            // After OnDestroy has run, the getter returns null instead of spawning a new object
            // during shutdown, so callers must handle null.
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance  already destroyed on application quit." +
                    " Won't create again - returning null.");
                return null;
            }

            if (instance == null)
            {
                instance = Instantiate(Resources.Load<GameManager>(PREFAB_PATH));

                if (instance == null)
                {
                    Debug.LogError("GameManager prefab not found in resources path: " + PREFAB_PATH);
                }
            }

            // This runs on every access, not only after creation.
            DontDestroyOnLoad(instance);

            return instance;
        }
    }
    public Settings Settings => settings;

    public AdsBase AdsManager
    {
        get
        {
            // The result is cached on first access, but while CurrentAds is null it is read again
            // on each call.
            if (adsManager == null)
                adsManager = Torvotor.Utils.AdsManager.CurrentAds;
            return adsManager;
        }
    }

    public MetronomeSettings MetronomeSettings => metronomeSettings;
    /// <summary>
    /// This hands back SongsManager's own singleton, not a field of this class.
    /// </summary>
    public SongsManager SongsManager => SongsManager.Instance;
    public bool AllowToShowBanner
    {
        get
        {
            // Banners are refused when the graphics device string contains "ES 2.0", as an OpenGL
            // ES 2.0 device reports.
            if (SystemInfo.graphicsDeviceVersion.Contains("ES 2.0"))
                return false;
            else
                return true;
        }
    }


    public Torvotor.Percussion.Utils.Song CurrentSong
    {
        get
        {
            return currentSong;
        }
        set
        {
            currentSong = value;
        }
    }

    public Settings.GameMode GameMode
    {
        get
        {
            // The mode is read through Settings.Instance, not through the settings object loaded
            // in Awake.
            return Settings.Instance.GetGameModeValue(Settings.SettingsValuesNames.GameMode);
        }
    }

    #endregion Properties

    #region Unity methods

    void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    void Awake()
    {
        // Both settings objects are loaded before the songs manager is initialised.
        InitGameSettings();
        InitMetronomeSettings();
        SongsManager.Instance.init();
    }

    /// <summary>
    /// Initializes the game settings.
    /// </summary>
    private void InitGameSettings()
    {
        settings = "Settings".LoadFromPlayerPrefs<Settings>();

        // Defaults are used when nothing is stored under the key yet.
        if (settings == null)
            settings = new Settings();

        // Every change event saves the whole object under the same key it was loaded from.
        Settings.OnSettingsChange += SaveSettings;
    }

    private void InitMetronomeSettings()
    {
        metronomeSettings = "MetronomeSettings".LoadFromPlayerPrefs<MetronomeSettings>();

        if (metronomeSettings == null)
            metronomeSettings = new MetronomeSettings();

        MetronomeSettings.OnSettingsChange += SaveMetronomeSettings;
    }

    #endregion Unity methods

    #region Public methods

    public void SaveSettings()
    {
        settings.SaveToPlayerPrefs("Settings");
    }

    public void SaveMetronomeSettings()
    {
        metronomeSettings.SaveToPlayerPrefs("MetronomeSettings");
    }

    #endregion Public methods

}
