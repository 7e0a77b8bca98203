/*
 * Shows the songs held by SongsManager as rows in a content area and handles playing or deleting
 * them. OnEnable builds the rows over several frames and OnDisable destroys them, so the list is
 * rebuilt each time it opens. Deletion goes through a confirm dialog: the song name waits in
 * currentSong until the confirm button fires. Deleting removes the row, the SongsManager entry and
 * the .data file, then repositions the remaining rows. Playing a song switches to free play,
 * closes the menus and starts it through the left panel.
 */
using UnityEngine;
using System.Collections;
using Torvotor.Percussion.Utils;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;

public class RecordedListGUIManager : PanelResizer
{
    private const string PREFAB_PATH = "Prefabs/RecordedSong";
    private const int ROW_HEIGHT = 30;
    private const float BASE_VIEWPORT_MARGIN = 20;

    string currentSong;

    #region UI
    MainMenuGUIManager mainMenuGui;
    LeftPanelGUIManager leftPanel;

    Transform noRecordedSongsTransform;
    Transform NoRecordedSongsTransform
    {
        get
        {
            if (noRecordedSongsTransform == null)
            {
                noRecordedSongsTransform = transform.Find("Canvas/NoRecordedSongs");
            }

            // Each access also puts the placeholder at local position (0, 0, -3000).
            noRecordedSongsTransform.transform.localPosition = new Vector3(0, 0, -3000);

            return noRecordedSongsTransform;
        }
    }

    Transform ConfirmObject;
    #endregion

    RecordedSong newSong;
    Vector2 ListDeltaSize;
    /// <summary>
    /// Slot multiplier for the next row's y position. It starts at -1 and drops by 2 per row, so
    /// rows land at y = -30, -90, -150 and so on.
    /// </summary>
    float counter = -1f;

    #region Resizing
    /// <summary>
    /// Builds a fresh list on each access, holding only the panel's RectTransform, for PanelResizer
    /// to resize.
    /// </summary>
    protected override System.Collections.Generic.List<RectTransform> RTransforms
    {
        get
        {
            System.Collections.Generic.List<RectTransform> list = new System.Collections.Generic.List<RectTransform>();
            list.Add(transform.FindChild("Canvas/Panel").GetComponent<RectTransform>());

            return list;
        }
    }
    #endregion

    void Awake()
    {
        base.Awake();
        // The list width is captured once; every row is placed at x = half of it.
        ListDeltaSize = List.GetComponent<RectTransform>().sizeDelta;
        mainMenuGui = GameObject.FindObjectOfType<MainMenuGUIManager>();
        leftPanel = GameObject.FindObjectOfType<LeftPanelGUIManager>();
        ConfirmObject = transform.Find("Canvas/ConfirmObject");
        ConfirmObject.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        CheckSongs();

        Settings.OnDisabledAds += Settings_OnDisabledAds;
        UIBaseButton.ButtonClicked += UIButtonTouchHandler;
        AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;

        if (AdMobManager.Instance.BannerAdLoaded)
        {
            AdMobManager_OnBannerLoaded();
        }
        else
        {
            Settings_OnDisabledAds();
        }
    }

    void OnDisable()
    {
        // Rows are destroyed on disable so that OnEnable rebuilds them from the current songs.
        ResetContent();

        Settings.OnDisabledAds -= Settings_OnDisabledAds;
        UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
        AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
        // Closing an open dialog here also resets currentSong.
        if (ConfirmObject.gameObject.activeSelf)
        {
            ToggleConfirmObject();
        }
    }

    #region handlers
    void Settings_OnDisabledAds()
    {
        // Positions are absolute, so repeated calls give the same result. The banner case below
        // lifts the panel by a tenth of Settings.OrthographicHeight.
        transform.position = new Vector3(0, 0, transform.position.z);
    }

    void AdMobManager_OnBannerLoaded()
    {
        transform.position = new Vector3(0, Settings.OrthographicHeight * 0.1f, transform.transform.position.z);
    }

    void UIButtonTouchHandler(object sender, System.EventArgs eventArgs)
    {
        UIBaseButton button = sender as UIBaseButton;
        switch (button.buttonClickAction)
        {
            case GUIModel.GuiActions.RecordedSongDelete:
                // The clicked button's parent name is used as the song name, matching the row name
                // that AddSong assigns.
                ToggleConfirmObject(button.transform.parent.name);
                break;
            case GUIModel.GuiActions.RecordedSongPlay:
                PlaySong(button.transform.parent.name);
                break;
            case GUIModel.GuiActions.ConfirmDeleteSong:
                // currentSong was stored when the dialog opened.
                DeleteSong(currentSong);
                break;
            case GUIModel.GuiActions.CancelDeleteSong:
                ToggleConfirmObject();
                break;
        }
    }
    #endregion

    #region methods
    void CheckSongs()
    {
        if (GameManager.Instance.SongsManager.songs.Count == 0)
        {
            NoRecordedSongsTransform.gameObject.SetActive(true);
        }
        else
        {
            NoRecordedSongsTransform.gameObject.SetActive(false);
            StartCoroutine(AddSongsToContent());
        }
    }

    void ChangeContentSize()
    {
        // The content size comes from the song count and ROW_HEIGHT via CountContentSize.
        Content.GetComponent<RectTransform>().sizeDelta = CountContentSize(GameManager.Instance.SongsManager.songs.Count, ROW_HEIGHT);
    }

    void AddSong(Song song)
    {
        newSong = Instantiate(Resources.Load<RecordedSong>(PREFAB_PATH));
        newSong.name = song.songName;
        newSong.Init(song);
        newSong.transform.SetParent(Content);
        newSong.transform.localScale = Vector2.one;
        newSong.transform.localPosition = new Vector2(ListDeltaSize.x / 2, ROW_HEIGHT * counter);
        counter -= 2;
    }

    void DeleteSong(string name)
    {
        // Only the first row with a matching name is destroyed.
        for (int i = 0; i < Content.childCount; i++)
        {
            if (Content.GetChild(i).name == name)
            {
                Destroy(Content.GetChild(i).gameObject);
                break;
            }
        }
        leftPanel.ResetSongName();
        GameManager.Instance.SongsManager.RemoveSong(name);
        // Must match the path SaveFile writes: persistent data, FOLDER_NAME, the song name and
        // ".data".
        string deletePath = Application.persistentDataPath + "/" + MidiPlayer.FOLDER_NAME + "/" + name + ".data";
        if (System.IO.File.Exists(deletePath))
        {
            System.IO.File.Delete(deletePath);
        }
        // Content is resized from the song count that RemoveSong has already reduced.
        ChangeContentSize();
        // Clears GameManager's current song if it was the one deleted.
        if (GameManager.Instance.CurrentSong != null &&
            GameManager.Instance.CurrentSong.songName == name)
        {
            GameManager.Instance.CurrentSong = null;
        }
        if (GameManager.Instance.SongsManager.songs.Count == 0)
        {
            NoRecordedSongsTransform.gameObject.SetActive(true);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so repositioning waits a frame for the
            // deleted row to leave Content.
            StartCoroutine(ChangeSongsTransform());
        }


        // Called with no name, this closes the dialog and resets currentSong.
        ToggleConfirmObject();
    }

    void ToggleConfirmObject(string name = "")
    {
        currentSong = name;
        ConfirmObject.gameObject.SetActive(!ConfirmObject.gameObject.activeSelf);
    }

    void PlaySong(string name)
    {
        // The mode is forced to FreePlay before the menus close and the left panel starts the
        // song.
        GameManager.Instance.CurrentSong = GameManager.Instance.SongsManager.GetSong(name);
        if (GameManager.Instance.GameMode != Settings.GameMode.FreePlay)
        {
            GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.GameMode, Settings.GameMode.FreePlay);
        }
        mainMenuGui.ToggleRecordedList();
        mainMenuGui.ToggleMainMenu();
        leftPanel.PlaySong();
    }

    void ResetContent()
    {
        // Destroy is deferred, so the children and their indices stay put during this loop.
        for (int i = 0; i < Content.childCount; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }
        counter = -1f;
    }
    #endregion

    #region IEnumerators

    enum ContentTransform
    {
        Awake,
        Change
    }

    IEnumerator AddSongsToContent()
    {
        // Waits one frame, sizes the content, then adds one row per frame.
        yield return null;
        ChangeContentSize();
        foreach (Song song in GameManager.Instance.SongsManager.songs)
        {
            yield return null;
            AddSong(song);
        }
    }

    IEnumerator ChangeSongsTransform()
    {
        yield return null;
        // Slots restart at -1 so the remaining rows close the gap left by the deleted one.
        counter = -1f;
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).GetComponent<RecordedSong>().transform.localPosition = new Vector2(ListDeltaSize.x / 2, ROW_HEIGHT * counter);
            counter -= 2;
        }
    }
    #endregion
}
