/*
 * Runs the main menu, whose panels are children of UIMainMenu, and shows only one of those panels
 * at a time. Every panel toggle goes through HideMenuOptions. That method resets the entry scales,
 * enlarges the chosen entry and hides the other panels. When the chosen panel is not the menu
 * itself, it also may show a full-screen ad and stops the metronome and playback. The Escape key
 * walks a fixed priority list of things to close and ends by showing the exit popup. The component
 * also loads the MIDI file for the current game mode, starts the auto-drummer riff once the splash
 * screen is gone, and respaces the menu buttons when ads are disabled.
 */
using UnityEngine;
using System.Collections;
using Torvotor.TorvotorGUI;
using Torvotor.Percussion;
using Torvotor.Percussion.GUI;
using Torvotor.Percussion.Popups;
using Torvotor.Utils;
using Torvotor.MenuAssets;
using System;
using Torvotor.Percussion.Utils;
using System.Collections.Generic;

public class MainMenuGUIManager : MonoBehaviour 
{
	[HideInInspector]
	public Transform mainMenu;
	[HideInInspector]
	public Transform recordedList;
	/// <summary>
	/// Set in Awake, which runs before any Start.
	/// </summary>
	[HideInInspector]
	public float bottomMargin;
	public Sprite buttonSprite;
	Sprite defaultSprite;

	DrumsGUIManager drums;
	Transform volumeContainer;
	Transform settingsPanel;
	Transform modePanel;
	Transform infoPanel;
	Transform disableAdsButton;
	ChooseAudioGUIManager chooseAudioBackground;
	ScreenRelativePosition settingsButtonPos;
	ScreenRelativePosition modeButtonPos;
	ScreenRelativePosition volumeButtonPos;
	ScreenRelativePosition audioBackButtonPos;
	ScreenRelativePosition recordedButtonPos;
	ScreenRelativePosition infoButtonPos;
	/// <summary>
	/// allowToShowAd is cleared when an ad closes and set again by CheckAd after
	/// Constants.SECONDS_BETWEEN_ADS. startAdCoroutine stays false during that wait, so
	/// HideMenuOptions starts only one CheckAd at a time.
	/// </summary>
	bool allowToShowAd = true;
	bool startAdCoroutine = true;
	SpriteRenderer sprite;
	GameController gameController;
	ExitPopup exitPopup;
	RecordEndPopup recordPopup;
	DrumsPlayer drumsPlayer;
	Torvotor.Percussion.SplashController splashController;
	MidiPlayer midiPlayer;
	/// <summary>
	/// Looks the player up in the scene on first use and after the cached object is destroyed, then
	/// reuses the cached reference.
	/// </summary>
	MidiPlayer MidiPlayer
	{
		get
		{
			if(midiPlayer == null)
				midiPlayer = FindObjectOfType<MidiPlayer>();
			return midiPlayer;
		}
	}

	SpriteRenderer _sprite;

	public SpriteRenderer _Sprite
	{
		get
		{
			if(_sprite == null)
				_sprite = GetComponent<SpriteRenderer>();
			return _sprite;
		}
		set 
		{
			_sprite = value;
		}
	}

	void Awake()
	{
		// Depends on the UIMainMenu/Background/LineI child and on Camera.main existing at Awake.
		bottomMargin = BottomCanvasMargin();
		defaultSprite = GetComponent<SpriteRenderer>().sprite;
	}

	void Start () 
	{
		drums = FindObjectOfType<DrumsGUIManager>();
		drumsPlayer = FindObjectOfType<DrumsPlayer>();
		gameController = FindObjectOfType<GameController>();
		exitPopup = FindObjectOfType<ExitPopup>();
		recordPopup = FindObjectOfType<RecordEndPopup>();
		splashController = FindObjectOfType<Torvotor.Percussion.SplashController>();
		mainMenu = transform.Find("UIMainMenu");
		settingsPanel = mainMenu.Find("UISettingsButton/SettingsPanel");
		modePanel = mainMenu.Find("UIModeButton/ModePanel");
		recordedList = mainMenu.Find("UIRecordedListButton/RecordedList");
		infoPanel = mainMenu.Find("UIInfoButton/InfoPanel");
		chooseAudioBackground = mainMenu.Find("UIAudioBackgroundButton/ChooseAudioBackground").GetComponent<ChooseAudioGUIManager>();
		volumeContainer = mainMenu.Find("UIMainVolumeButton/VolumeContainer");
		disableAdsButton = mainMenu.Find("UIRemoveAdsButton");
		settingsButtonPos = mainMenu.Find("UISettingsButton").GetComponent<ScreenRelativePosition>();
		modeButtonPos = mainMenu.Find("UIModeButton").GetComponent<ScreenRelativePosition>();
		volumeButtonPos = mainMenu.Find("UIMainVolumeButton").GetComponent<ScreenRelativePosition>();
		audioBackButtonPos = mainMenu.Find("UIAudioBackgroundButton").GetComponent<ScreenRelativePosition>();
		recordedButtonPos = mainMenu.Find("UIRecordedListButton").GetComponent<ScreenRelativePosition>();
		infoButtonPos = mainMenu.Find("UIInfoButton").GetComponent<ScreenRelativePosition>();

		// With ads disabled, the buttons are respaced and no ad is ever shown. Otherwise the
		// cool-down runs before the first ad is allowed.
		if(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds))
		{
			OnDisableAds();
			allowToShowAd = false;
		}
		else
			StartCoroutine("CheckAd");

		sprite = _Sprite;
		InitMidiPlayer();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			BackAction();
	}

	void OnEnable()
	{
		UIBaseButton.ButtonClicked += UIButtonTouchHandler;
		Settings.OnDisabledAds += OnDisableAds;
		Settings.OnGameModeChange += Settings_OnGameModeChange;
		GameManager.Instance.AdsManager.closeAction += AfterAd;
	}

	void OnDisable()
	{
		UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
		Settings.OnDisabledAds -= OnDisableAds;
		Settings.OnGameModeChange -= Settings_OnGameModeChange;
		AdsManager.CurrentAds.closeAction -= AfterAd;
	}

	public void ToggleMainMenu ()
	{
		// Closing goes through HideMenuOptions with mainMenu itself, which hides every panel
		// without the ad or playback handling. Sorting order 100 on the "Menu" layer while open,
		// and 50 on the UI layer when closed, keeps this sprite drawn above the opened menu.
		if (mainMenu.gameObject.activeSelf)
		{
			HideMenuOptions(mainMenu);
			sprite.sortingOrder = 50;
			sprite.sortingLayerName = Constants.SortingLayerNames.UI;
			mainMenu.gameObject.SetActive(false);
			_Sprite.sprite = defaultSprite;
			// In auto-drummer mode the riff resumes when the menu closes and stops when the menu
			// opens.
			if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer) {
					if(!MidiPlayer.IsPlaying)
						MidiPlayer.Play();
					}
		}
		else
		{
			mainMenu.gameObject.SetActive(true);
			sprite.sortingOrder = 100;
			sprite.sortingLayerName = "Menu";
			_Sprite.sprite = buttonSprite;
			if(GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer)
			if(MidiPlayer.IsPlaying)
					MidiPlayer.Stop();
		}
	}

	void UIButtonTouchHandler(System.Object sender, System.EventArgs eventArgs)
	{
		UIBaseButton clickedButton = sender as UIBaseButton;
		switch (clickedButton.buttonClickAction)
		{
		case GUIModel.GuiActions.MainMenu:
			ToggleMainMenu();
			break;
		case GUIModel.GuiActions.BackgroundsAudio:
			ToggleBackgroundAudios();
			break;
		case GUIModel.GuiActions.MainVolume:
			ToggleVolumeContainer();
			break;
		case GUIModel.GuiActions.RemoveAds:
			DisableAds();
			break;
		case GUIModel.GuiActions.ToggleHiHat:
			ToggleHiHat();
			break;
		case GUIModel.GuiActions.Settings:
			ToggleSettings();
			break;
		case GUIModel.GuiActions.Mode:
			ToggleMode();
			break;
		case GUIModel.GuiActions.RecordedList:
			ToggleRecordedList();
			break;
		case GUIModel.GuiActions.Info:
			ToggleInfoPanel();
			break;
		case GUIModel.GuiActions.ExitPopup:
			HideMenuOptions(exitPopup.transform);
			exitPopup.Show();
			break;
		default:
			break;
		}
	}

	void BackAction()
	{
		// Escape closes only one thing per press, in this order, from popups down to the menu. The
		// exit popup is shown only when nothing else is open.
		if (exitPopup.IsActive)
			exitPopup.Hide();
		else if (gameController.MetronomeIsOpen)
			gameController.ToggleMetronome();
		else if (settingsPanel.gameObject.activeSelf)
			ToggleSettings();
		else if (modePanel.gameObject.activeSelf)
			ToggleMode();
		else if (volumeContainer.gameObject.activeSelf)
			ToggleVolumeContainer();
		else if (chooseAudioBackground.gameObject.activeSelf)
			ToggleBackgroundAudios();
		else if (recordedList.gameObject.activeSelf)
			ToggleRecordedList();
		else if (infoPanel.gameObject.activeSelf)
			ToggleInfoPanel();
		else if (mainMenu.gameObject.activeSelf)
			ToggleMainMenu();
		else if (recordPopup.IsActive)
			recordPopup.TryToHide();
		else
			ExitGame();

	}

	void ToggleInfoPanel()
	{
		// HideMenuOptions runs before the flip and reads the panel's state at that moment, so the
		// entry is enlarged only when the panel is being opened.
		HideMenuOptions(infoPanel);
		infoPanel.gameObject.SetActive(!infoPanel.gameObject.activeSelf);
	}
		
	public void ToggleRecordedList()
	{
		HideMenuOptions(recordedList);
		recordedList.gameObject.SetActive(!recordedList.gameObject.activeSelf);
	}

	void ToggleMode()
	{
		HideMenuOptions(modePanel);
		modePanel.gameObject.SetActive(!modePanel.gameObject.activeSelf);
	}

	void ToggleSettings()
	{
		HideMenuOptions(settingsPanel);
		settingsPanel.gameObject.SetActive(!settingsPanel.gameObject.activeSelf);
	}

	void ToggleBackgroundAudios()
	{
		HideMenuOptions(chooseAudioBackground.transform);
		chooseAudioBackground.gameObject.SetActive(!chooseAudioBackground.gameObject.activeSelf);
	}

	void ToggleVolumeContainer()
	{
		HideMenuOptions(volumeContainer);
		volumeContainer.gameObject.SetActive(!volumeContainer.gameObject.activeSelf);
	}

	void ToggleHiHat()
	{
		// Passes the opposite of the stored hi-hat setting, so each press flips it.
		drums.ToggleHiHat(!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.ToggleHiHat));
	}

	void DisableAds()
	{
		// Buys the remove-ads product; only a paid answer turns ads off.
		UnityEngine.Purchasing.StoreController.InitiatePurchase("remove_ads", paid =>
		{
			if (paid)
				GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.DisableAds, true);
		});
	}

	void OnDisableAds()
	{
		disableAdsButton.gameObject.SetActive(false);
		// With the remove-ads entry hidden, the six remaining buttons are spaced 1.8 apart from
		// -4.5 to 4.5. Each panel is then repositioned by ChangePos.
		settingsButtonPos.verticalMargin = -4.5f;
		StartCoroutine("ChangePos", settingsPanel);

		modeButtonPos.verticalMargin = -2.7f;
		StartCoroutine("ChangePos", modePanel);

		volumeButtonPos.verticalMargin = -0.9f;
		StartCoroutine("ChangePos", volumeContainer);

		audioBackButtonPos.verticalMargin = 0.9f;
		StartCoroutine("ChangePos", chooseAudioBackground.transform);

		recordedButtonPos.verticalMargin = 2.7f;
		StartCoroutine("ChangePos", recordedList);

		infoButtonPos.verticalMargin = 4.5f;
		StartCoroutine("ChangePos", infoPanel);
	}



	void Settings_OnGameModeChange ()
	{
		// Stops a pending delayed start, so a riff queued under the old mode does not play after
		// the switch. Free play loads no MIDI file.
		StopCoroutine ("MidiInterval");
		InitMidiPlayer ();
	}

	void InitMidiPlayer()
	{
		if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer) {
			MidiPlayer.Init ("Audio/Riff1.mid", false, string.Empty); 
			StartCoroutine ("MidiInterval");
		} else if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong) {
			MidiPlayer.Init ("Audio/Demo.mid", true, "Demo");
		}
	}

	void HideMenuOptions(Transform withoutThis)
	{
		//shrink all
		for (int i = 0; i < mainMenu.transform.childCount; i++)
		{
			// Assumes every entry under the menu has at least one child, and resets that first
			// child's scale to one.
			mainMenu.transform.GetChild(i).GetChild(0).transform.localScale = Vector3.one;
		}
		//enlarge toggled
		if (!withoutThis.gameObject.activeSelf)
			withoutThis.transform.parent.GetChild(0).localScale *= 1.3f;

		// Opening any panel other than the menu itself may show an ad or start the ad cool-down.
		// It then pauses the metronome and stops the MIDI player, or else the drums player.
		if (withoutThis != mainMenu) {
			if (allowToShowAd)
				AdMobManager.Instance.TryShowFullScreenAd (false);
			else if (startAdCoroutine)
				StartCoroutine ("CheckAd");
			
			gameController.PauseMetronome ();
			if (MidiPlayer.IsPlaying)
				MidiPlayer.Stop ();
			else if (drumsPlayer.IsPlaying)
				drumsPlayer.Stop ();
		}

		// Every panel except the chosen one is hidden, so the chosen panel keeps its state for the
		// caller to flip.
		if (withoutThis != modePanel)
			modePanel.gameObject.SetActive (false);
		if (withoutThis != settingsPanel)
			settingsPanel.gameObject.SetActive (false);
		if (withoutThis != volumeContainer)
			volumeContainer.gameObject.SetActive (false);
		if (withoutThis != chooseAudioBackground.transform)
			chooseAudioBackground.gameObject.SetActive (false);
		if (withoutThis != volumeContainer) 
			volumeContainer.gameObject.SetActive (false);
		if (withoutThis != recordedList) 
			recordedList.gameObject.SetActive (false);
		if (withoutThis != infoPanel) 
			infoPanel.gameObject.SetActive (false);
	}

	void AfterAd()
	{
		allowToShowAd = false;
	}
		
	void ExitGame()
	{
		exitPopup.Show();
	}

	float GetSpriteRendererUnitHeight(SpriteRenderer sp)
	{
		Vector3 parentPos = transform.position;
		Vector3[] bounds = new Vector3[2];
		bounds[0] = parentPos + sp.bounds.min;
		bounds[1] = parentPos + sp.bounds.max;
		// The parent y is added and then subtracted, so the result equals the absolute world y of
		// the sprite's top edge.
		return System.Math.Abs(bounds[1].y - parentPos.y);
	}

	float BottomCanvasMargin()
	{
		SpriteRenderer line = transform.Find("UIMainMenu/Background/LineI").GetComponent<SpriteRenderer>();
		// scale is screen pixels per world unit. For example, a height of 1080 with
		// orthographicSize 5 gives 108. A line top at y 3 then yields (5 - 3) * 108 = 216 pixels.
		float scale = Screen.height / Camera.main.orthographicSize / 2;
		return (Camera.main.orthographicSize - GetSpriteRendererUnitHeight(line)) * scale;
	}

	IEnumerator ChangePos(Transform obj)
	{
		// Waits until the end of the frame, then places the panel at x 0 and a tenth of
		// Settings.OrthographicHeight, keeping its z.
		yield return new WaitForEndOfFrame();
		obj.position = new Vector3(0, Settings.OrthographicHeight * 0.1f, obj.position.z);
	}

	IEnumerator CheckAd()
	{
		startAdCoroutine = false;
		yield return new WaitForSeconds(Constants.SECONDS_BETWEEN_ADS);
		allowToShowAd = true;
		startAdCoroutine = true;
	}

	IEnumerator MidiInterval()
	{
		// While the splash container is visible, this checks again every frame. Once the splash is
		// gone, it waits two seconds and starts the riff.
		if (splashController != null && splashController.Container.gameObject.activeSelf) {
			yield return null;
			StartCoroutine ("MidiInterval");
		}
		else{
			yield return new WaitForSeconds (2f);
			MidiPlayer.Play ();
		}
	}
}
