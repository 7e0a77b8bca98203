/*
 * Drives the left-hand panel. It reacts to the shared button-click event and to settings events,
 * and it chooses which mode info block and which recording, play and track-list controls are
 * visible for the current game mode. Start looks up scene objects and child transforms and stores
 * the buttons' starting local positions, which ChangeTopView reuses to move buttons between slots.
 * Recording uses a SongRecorder and a self-restarting coroutine that updates the clock until the
 * recording limit, then passes the data and elapsed seconds to the record-end popup. Playback goes
 * to the MIDI player in demo and auto-drummer modes and to the drums player in free play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Torvotor.TorvotorGUI;
using Torvotor.Percussion.GUI;
using Torvotor.Percussion.Popups;
using Torvotor.Percussion.Utils;

public class LeftPanelGUIManager : MonoBehaviour 
{
	[HideInInspector]
	public Text recordingTime;
	[HideInInspector]
	public UIStateButton playButton;
	Text songName;
	MainMenuGUIManager mainMenuGui;
	UIStateButton recordingButton;
	UIStateButton autoDrummerToggleAllButton;
	RecordEndPopup recordPopup;
	SongRecorder songRecorder;
	/// <summary>
	/// Whole seconds elapsed in the current recording; RecordingTime sets it and EndRecording
	/// passes it to the popup.
	/// </summary>
	int counter;
	float startTimeRecording;
	/// <summary>
	/// Captured once in Start. ChangeTopView moves buttons into these slots; for example, the
	/// folder button takes the play button's slot in auto-drummer mode.
	/// </summary>
	Vector2 basePlayButtonPosition;
	Vector2 baseFolderButtonPosition;
	Vector2 baseRecordingButtonPosition;
	Transform freePlayMode;
	Transform demoSongMode;
	Transform autoDrummerMode;
	Transform folderButton;
	Transform recordingCanvas;

	MidiPlayer midiPlayer;
	DrumsPlayer drumsPlayer;
	DrumsGUIManager drumsManager;

	void Start()
	{
		midiPlayer = FindObjectOfType<MidiPlayer>();
		drumsPlayer = FindObjectOfType<DrumsPlayer>();
		drumsManager = FindObjectOfType<DrumsGUIManager>();

		songRecorder = new SongRecorder();
		// Transform.Find returns null for a path that does not exist, so renaming a child in the
		// hierarchy makes these lookups throw.
		recordingButton = transform.Find("RecordingPanel/UIRecordingButton").GetComponent<UIStateButton>();
		autoDrummerToggleAllButton = transform.Find("ModeInfo/AutoDrummer/(Un)MuteAll").GetComponent<UIStateButton>();
		autoDrummerToggleAllButton.ActiveClick = true;
		recordingButton.ActiveClick = true;
		recordPopup = FindObjectOfType<RecordEndPopup>();
		mainMenuGui = FindObjectOfType<MainMenuGUIManager>();
		recordingCanvas = transform.Find("RecordingPanel/Canvas");
		recordingTime = recordingCanvas.Find("Time").GetComponent<Text>();
		songName = recordingCanvas.Find ("SongName").GetComponent<Text> ();
		// The song name text is visible only while the song-names setting is on.
		songName.gameObject.SetActive (GameManager.Instance.Settings.GetBoolValue (Settings.SettingsValuesNames.SongNames));
		playButton = transform.Find("RecordingPanel/UIPlayButton").GetComponent<UIStateButton>();
		folderButton = transform.Find ("RecordingPanel/UITrackListButton");
		freePlayMode = transform.Find ("ModeInfo/FreePlay");
		demoSongMode = transform.Find ("ModeInfo/DemoSong");
		autoDrummerMode = transform.Find ("ModeInfo/AutoDrummer");
		// These positions are read before ChangeGameMode runs because ChangeGameMode moves the
		// buttons away from them.
		baseFolderButtonPosition = folderButton.transform.localPosition;
		basePlayButtonPosition = playButton.transform.localPosition;
		baseRecordingButtonPosition = recordingButton.transform.localPosition;
		ChangeGameMode (GameManager.Instance.GameMode);
	}

	void OnEnable()
	{
		// These are static events, so each subscription here is paired with an unsubscription in
		// OnDisable.
		UIBaseButton.ButtonClicked += UIButtonTouchHandler;
		Settings.OnGameModeChange += Settings_OnGameModeChange;
		Settings.OnToggleSongName += Settings_OnToggleSongName;
	}

	void OnDisable()
	{
		UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
		Settings.OnGameModeChange -= Settings_OnGameModeChange;
		Settings.OnToggleSongName -= Settings_OnToggleSongName;
	}

	public void ResetSongName()
	{
		if (songName.gameObject.activeSelf)
			songName.text = string.Empty;
	}

	void UIButtonTouchHandler(System.Object sender, System.EventArgs eventArgs)
	{
		UIBaseButton clickedButton = sender as UIBaseButton;
		// Both panel managers listen to this same event. Each one handles only its own actions and
		// drops the rest through default.
		switch (clickedButton.buttonClickAction)
		{
		case GUIModel.GuiActions.TopList:
			ToggleRecordedList();
			break;
		case GUIModel.GuiActions.RecordPlay:
			PlaySong();
			break;
		case GUIModel.GuiActions.Recording:
			Recording();
			break;
		case GUIModel.GuiActions.AutoDrumMuteAll:
			AutoDrummerToggleAll();
			break;
		case GUIModel.GuiActions.ModeChange:
			GameModeChange();
			break;
		default:
			break;
		}
	}

	void AutoDrummerToggleAll()
	{
		// The toggle button's new state is passed straight through: an active button means true.
		if (autoDrummerToggleAllButton.IsActive)
			drumsManager.AutoDrummerToggleAll(true);
		else
			drumsManager.AutoDrummerToggleAll(false);
	}
		
	void GameModeChange()
	{
		// Cycles FreePlay to DemoSong to AutoDrummer and back to FreePlay. This method only stores
		// the next mode and does not change the layout itself.
		Settings.GameMode newGameMode = GameManager.Instance.GameMode;
		switch(newGameMode)
		{
		case Settings.GameMode.FreePlay:
			newGameMode = Settings.GameMode.DemoSong;
			break;
		case Settings.GameMode.DemoSong:
			newGameMode = Settings.GameMode.AutoDrummer;
			break;
		case Settings.GameMode.AutoDrummer:
			newGameMode = Settings.GameMode.FreePlay;
			break;
		}
		GameManager.Instance.Settings.SetValue (Settings.SettingsValuesNames.GameMode, newGameMode);
	}

	void Settings_OnGameModeChange ()
	{
		ChangeGameMode (GameManager.Instance.GameMode);
		// A mode change resets the clock text and the recording button's state.
		recordingTime.text = "00:00";
		recordingButton.IsActive = false;
	}

	void Settings_OnToggleSongName()
	{
		bool enabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.SongNames);
		songName.gameObject.SetActive (enabled);
		// The name is filled only in free play, with a current song, and with the setting on. Any
		// other case clears it; switching to demo mode, for example, empties it.
		if (GameManager.Instance.GameMode == Settings.GameMode.FreePlay && GameManager.Instance.CurrentSong != null && enabled) 
			songName.text = GameManager.Instance.CurrentSong.songName;
		else
			songName.text = string.Empty;
	}

	void ChangeGameMode(Settings.GameMode gameMode)
	{
		// Exactly one of the three info blocks ends up visible. A mode outside these cases leaves
		// visibility as it was.
		switch (gameMode) {
		case Settings.GameMode.AutoDrummer:
			freePlayMode.gameObject.SetActive (false);
			demoSongMode.gameObject.SetActive (false);
			autoDrummerMode.gameObject.SetActive (true);
			break;
		case Settings.GameMode.DemoSong:
			freePlayMode.gameObject.SetActive (false);
			demoSongMode.gameObject.SetActive (true);
			autoDrummerMode.gameObject.SetActive (false);
			break;
		case Settings.GameMode.FreePlay:
			freePlayMode.gameObject.SetActive (true);
			demoSongMode.gameObject.SetActive (false);
			autoDrummerMode.gameObject.SetActive (false);
			break;
		}
		ChangeTopView (gameMode);
		Settings_OnToggleSongName ();
	}

	void ChangeTopView(Settings.GameMode gameMode)
	{
		switch (gameMode) {
		case Settings.GameMode.AutoDrummer:
			folderButton.gameObject.SetActive (true);
			recordingButton.gameObject.SetActive (true);
			recordingCanvas.gameObject.SetActive (true);
			playButton.gameObject.SetActive (false);
			// The play button is hidden in this mode, so the folder button moves into its slot.
			folderButton.transform.localPosition = basePlayButtonPosition;
			break;
		case Settings.GameMode.FreePlay:
			folderButton.gameObject.SetActive (true);
			recordingButton.gameObject.SetActive (true);
			recordingCanvas.gameObject.SetActive (true);
			playButton.gameObject.SetActive (true);
			playButton.transform.localPosition = basePlayButtonPosition;
			folderButton.transform.localPosition = baseFolderButtonPosition;
            break;
		case Settings.GameMode.DemoSong:
			folderButton.gameObject.SetActive (false);
			recordingButton.gameObject.SetActive (false);
			recordingCanvas.gameObject.SetActive (false);
			playButton.gameObject.SetActive (true);
			// The recording controls are hidden in demo mode, so the play button moves into the
			// recording button's slot.
			playButton.transform.localPosition = baseRecordingButtonPosition;
            break;
		}
	}
		
	void ToggleRecordedList()
	{
		// The recorded list is a child of the main menu, so the menu has to be opened first. Both
		// checks stop a panel that is already open from being toggled closed.
		if (!mainMenuGui.mainMenu.gameObject.activeSelf)
			mainMenuGui.ToggleMainMenu ();
		if (!mainMenuGui.recordedList.gameObject.activeSelf)
			mainMenuGui.ToggleRecordedList ();
	}

	void Recording()
	{
		// Pressing the button while recording with no data drops the take and resets the clock. If
		// there is data, the take ends through the popup. Otherwise a fresh recorder starts, and
		// the timer coroutine is launched by its method name.
		if (songRecorder.IsRecording) 
		{
			if (songRecorder.GetRecorderData ().Count == 0) {
				songRecorder.StopRecording ();
				songRecorder.IsPause = false;
				recordingTime.text = "00:00";
			} else
				EndRecording ();
		} 
		else
		{
			songRecorder = new SongRecorder ();
			songRecorder.StartRecording ();
			startTimeRecording = Time.time;
			StartCoroutine("RecordingTime");
		}
	}

	public void PlaySong()
	{
		// playButton.IsActive stands for "currently playing". In free play, having no song, or
		// having a song that is not in SongsManager.songs, opens the recorded list instead of
		// playing.
		if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong) {
			if (!playButton.IsActive)
				PlayDemoSong ();
			else
				StopDemoSong ();
		} else if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer) {
			if (!playButton.IsActive)
				PlayRiff ();
			else
				StopRiff ();
		} else if (GameManager.Instance.CurrentSong == null) {
			ToggleRecordedList ();
		} else if (CheckCurrentSong ()) {
			if (drumsPlayer.IsPlaying) {
				drumsPlayer.Stop ();
			} else {
				drumsPlayer.Play ();
				songName.text = GameManager.Instance.CurrentSong.songName;
			}
		}
		else
			ToggleRecordedList ();
	}

	void EndRecording()
	{
		songRecorder.StopRecording();
		recordingButton.IsActive = false;
		songRecorder.IsPause = false;
		// counter becomes the recorded length in seconds that the popup receives.
		recordPopup.Init(songRecorder.GetRecorderData(), counter);
		recordPopup.Show();
	}

	bool CheckCurrentSong()
	{
		Song current = GameManager.Instance.CurrentSong;
		// Compares with ==, and returns false when the song list is empty.
		foreach(var song in GameManager.Instance.SongsManager.songs)
		{
			if (song == current)
				return true;
		}
		return false;
	}

	void PlayRiff()
	{
		midiPlayer.Play();
	}

	void StopRiff()
	{
		midiPlayer.Stop();
	}

	void PlayDemoSong()
	{
		midiPlayer.Play();
	}

	void StopDemoSong()
	{
		midiPlayer.Stop();
	}

	IEnumerator RecordingTime()
	{
		// Each run waits one frame and then starts a new run, so the clock updates about once per
		// frame.
		yield return 0;

		if(songRecorder.IsRecording)
		{
			counter = (int)(Time.time - startTimeRecording);
			// For example, counter 75 gives "0" + 1 + ":" + "15", which is "01:15".
			recordingTime.text = "0" + counter / 60 +":"+ (counter%60).ToString("D"+2);
			// Once Constants.SECONDS_TO_RECORD is reached, the take ends automatically. If
			// recording was stopped elsewhere, the IsRecording check ends the chain.
			if(counter < Constants.SECONDS_TO_RECORD)
				StartCoroutine("RecordingTime");
			else
				EndRecording();
		}
	}
}
