// Stands in for the game's scene file: builds, in code, the objects the scripts look up (names and paths
// from their Find calls), with the components and the inspector values (button actions, settings names,
// slider ranges, sprites, animation clips, the splash light's path) the scene would hold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Audio;
using Torvotor.MenuAssets;
using Torvotor.Percussion;
using Torvotor.Percussion.GUI;
using Torvotor.Percussion.Popups;
using Torvotor.Percussion.Utils;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using static Torvotor.TorvotorGUI.GUIModel;

static class Scene
{
	/// <summary>The root objects, in load order.</summary>
	public static List<GameObject> Build()
	{
		var roots = new List<GameObject>();

		GameObject cam = Obj(null, "Main Camera", 0, 0, -10);
		// Only orthographicSize is set; Unity ignores that value for a new camera, which is
		// perspective by default, while the player's ToScreen uses it as the half height of the
		// view.
		cam.AddComponent<Camera>().orthographicSize = 5;
		roots.Add(cam);

		// The splash and the popups load first: they make the first read of the settings (the splash
		// through the ads manager, the headphones hint itself), so the reset to defaults on a first
		// start happens before any panel listens to the settings' events.
		roots.Add(BuildSplash());
		roots.Add(BuildPopups());

		GameObject managers = Obj(null, "Managers");
		managers.AddComponent<GameController>();
		managers.AddComponent<DrumsManager>();
		Obj(managers.transform, "MidiPlayer").AddComponent<AudioSource>().gameObject.AddComponent<MidiPlayer>();
		Obj(managers.transform, "BackgroundAudio").AddComponent<AudioSource>().gameObject.AddComponent<BackgroundAudioController>();
		roots.Add(managers);

		GameObject game = Obj(null, "Game");
		BuildDrums(game.transform);
		BuildLeftPanel(game.transform);
		GameObject particles = Obj(game.transform, "Particles");
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<EffectManager>().effectKind = EffectManager.EffectKind.Particle;
		roots.Add(game);

		roots.Add(BuildMainMenu());
		return roots;
	}

	#region Drums and left panel

	static void BuildDrums(Transform game)
	{
		GameObject drums = Obj(game, "Drums");
		drums.AddComponent<DrumsGUIManager>();
		drums.AddComponent<DrumsPlayer>();
		var pads = new (string name, string label, float x, float y)[]
		{
			("Drum_Crash", "Crash", -4, 3), ("Drum_Splash", "Splash", -1.5f, 3.5f), ("Drum_Cowbell", "Cowbell", 2, 3.5f),
			("Drum_Ride", "Ride", 5, 3), ("Drum_HiHat", "Hi-hat", -6, 1), ("Drum_Tom1", "Tom-tom 1", -1.5f, 1.5f),
			("Drum_Tom2", "Tom-tom 2", 1.5f, 1.5f), ("Drum_Tambourine", "Tambourine", 6.5f, 1),
			("Drum_SnareDrum", "Snare drum", -3.5f, -1), ("Drum_Kick", "Kick", 0, -2), ("Drum_FloorTom1", "Tom-tom 3", 3.5f, -1),
			("Drum_FloorTom2", "Floor tom", 6, -2.5f), ("Pedal_HiHat", "Hi-hat pedal", -6, -3), ("Drum_Handclap", "Clap", -3, -3.5f),
		};
		foreach (var pad in pads)
		{
			GameObject go = Obj(drums.transform, pad.name, pad.x, pad.y);
			GameObject sprite = SpriteObj(go.transform, "Sprite");
			Label(go.transform, "Name", pad.label);
			SliderObj(Obj(go.transform, "VolumeContainer").transform, "VolumeSlider", 0, 1);
			switch (pad.name)
			{
				case "Drum_SnareDrum":
					SpriteObj(sprite.transform, "RimShot");
					go.AddComponent<UISnareDrumButton>();
					break;
				case "Drum_HiHat":
				case "Pedal_HiHat":
					SpriteObj(sprite.transform, "Open");
					SpriteObj(sprite.transform, "Closed");
					if (pad.name == "Drum_HiHat")
						go.AddComponent<UIDrumHiHatPlateButton>();
					else
						go.AddComponent<UIDrumHiHatPedalButton>();
					break;
				default:
					go.AddComponent<UIDrumButton>();
					break;
			}
		}
		GameObject advancedVolume = Obj(drums.transform, "AdvancedVolumeObject", 0, 0, 0, false);
		Button<UIButtonClick>(advancedVolume.transform, "AdvVolClose", GuiActions.AdvVolClose, 7.5f, 4);
	}

	static void BuildLeftPanel(Transform game)
	{
		GameObject panel = Obj(game, "UILeftPanel", -7.6f, 0);
		panel.AddComponent<LeftPanelGUIManager>();

		GameObject recording = Obj(panel.transform, "RecordingPanel", 0, 3);
		var position = recording.AddComponent<PercussionScreenRelativePosition>();
		position.horizontalEdge = ScreenRelativePosition.HorizontalEdge.TOP;
		position.verticalMargin = -7.6f;
		Button<UIStateButton>(recording.transform, "UIRecordingButton", GuiActions.Recording, -0.9f, 0);
		Button<UIStateButton>(recording.transform, "UIPlayButton", GuiActions.RecordPlay, 0, 0);
		Button<UIButtonClick>(recording.transform, "UITrackListButton", GuiActions.TopList, 0.9f, 0);
		GameObject canvas = Obj(recording.transform, "Canvas", 0, -0.8f);
		Label(canvas.transform, "Time", "00:00");
		Label(canvas.transform, "SongName", "");

		Button<UISettingsButton>(panel.transform, "ToggleHiHat", GuiActions.ToggleHiHat, 0, 1).settingsValueName = Settings.SettingsValuesNames.ToggleHiHat;
		Button<UIButtonClick>(panel.transform, "ModeChange", GuiActions.ModeChange, 0, -1);

		GameObject modeInfo = Obj(panel.transform, "ModeInfo", 0, -3);
		Label(modeInfo.transform, "FreePlay", "Free play");
		Label(modeInfo.transform, "DemoSong", "Demo song");
		GameObject autoDrummer = Label(modeInfo.transform, "AutoDrummer", "Auto-drummer").gameObject;
		Button<UIStateButton>(autoDrummer.transform, "(Un)MuteAll", GuiActions.AutoDrumMuteAll, 0, -0.8f);
	}

	#endregion

	#region Main menu

	static GameObject BuildMainMenu()
	{
		GameObject menu = Obj(null, "MainMenu", -8.2f, 4.4f);
		menu.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "menu" };
		menu.AddComponent<MainMenuGUIManager>().buttonSprite = new Sprite { name = "menu open" };
		menu.AddComponent<UIButtonClick>().buttonClickAction = GuiActions.MainMenu;
		SpriteObj(menu.transform, "Icon");

		GameObject ui = Obj(menu.transform, "UIMainMenu", 8.2f, -4.4f, 0, false);
		GameObject background = SpriteObj(ui.transform, "Background", 0, 4.3f);
		SpriteObj(background.transform, "LineI", 0, -0.8f).transform.localScale = new Vector3(17.8f, 0.05f, 1);

		Transform settings = MenuButton(ui.transform, "UISettingsButton", GuiActions.Settings, -4.5f);
		Transform mode = MenuButton(ui.transform, "UIModeButton", GuiActions.Mode, -3);
		Transform volume = MenuButton(ui.transform, "UIMainVolumeButton", GuiActions.MainVolume, -1.5f);
		Transform audio = MenuButton(ui.transform, "UIAudioBackgroundButton", GuiActions.BackgroundsAudio, 0);
		Transform recorded = MenuButton(ui.transform, "UIRecordedListButton", GuiActions.RecordedList, 1.5f);
		Transform info = MenuButton(ui.transform, "UIInfoButton", GuiActions.Info, 3);
		SpriteObj(Button<UIButtonClick>(ui.transform, "UIRemoveAdsButton", GuiActions.RemoveAds, 4.5f, 4.3f).transform, "Icon");
		SpriteObj(Button<UIButtonClick>(ui.transform, "UIExitButton", GuiActions.ExitPopup, 7.5f, 4.3f).transform, "Icon");

		// The volume button's icon: the speaker's three lines.
		Transform speaker = volume.GetChild(0);
		for (int i = 1; i <= 3; i++)
			SpriteObj(speaker, "Line" + new string('I', i), 0.15f * i, 0);
		speaker.gameObject.AddComponent<VolumeButtonAnimation>();

		BuildSettingsPanel(settings);
		BuildModePanel(mode);
		BuildVolumeContainer(volume);
		BuildChooseAudio(audio);
		BuildRecordedList(recorded);
		BuildInfoPanel(info);
		return menu;
	}

	/// <summary>A menu bar button: its icon as child 0, placed along the top edge by verticalMargin.</summary>
	static Transform MenuButton(Transform menu, string name, GuiActions action, float margin)
	{
		UIButtonClick button = Button<UIButtonClick>(menu, name, action, margin, 4.3f);
		SpriteObj(button.transform, "Icon");
		var position = button.gameObject.AddComponent<ScreenRelativePosition>();
		position.horizontalEdge = ScreenRelativePosition.HorizontalEdge.TOP;
		position.verticalMargin = margin;
		return button.transform;
	}

	static void BuildSettingsPanel(Transform button)
	{
		GameObject panel = Obj(button, "SettingsPanel", 0, 0, 0, false);
		panel.AddComponent<SettingsPanelGUIManager>();
		GameObject canvas = Obj(panel.transform, "Canvas");
		GameObject tempo = Obj(canvas.transform, "Tempo", 0, -3);
		Label(tempo.transform, "TempoText", "");
		SliderObj<GUISlider>(tempo.transform, "GUISlider", 20, 240);
		var toggles = new (Settings.SettingsValuesNames setting, GuiActions action)[]
		{
			(Settings.SettingsValuesNames.Vibrations, GuiActions.Vibrate), (Settings.SettingsValuesNames.RimShot, GuiActions.RimShot),
			(Settings.SettingsValuesNames.Metronome, GuiActions.Metronome), (Settings.SettingsValuesNames.Automat, GuiActions.Automat),
			(Settings.SettingsValuesNames.DrumsName, GuiActions.DrumNames), (Settings.SettingsValuesNames.Effects, GuiActions.Effects),
			(Settings.SettingsValuesNames.SongNames, GuiActions.None), (Settings.SettingsValuesNames.SleepTimeout, GuiActions.None),
			(Settings.SettingsValuesNames.Headphones, GuiActions.None),
		};
		for (int i = 0; i < toggles.Length; i++)
			Button<UISettingsButton>(canvas.transform, "UI" + toggles[i].setting + "Button", toggles[i].action, -4 + 2 * (i % 5), 2 - 2 * (i / 5))
				.settingsValueName = toggles[i].setting;
	}

	static void BuildModePanel(Transform button)
	{
		GameObject panel = Obj(button, "ModePanel", 0, 0, 0, false);
		panel.AddComponent<ModePanelGUIManager>();
		GameObject canvas = Obj(panel.transform, "Canvas");
		Button<UIStateButton>(Label(canvas.transform, "FreePlay", "Free play", -3).transform, "UIFreePlayButton", GuiActions.FreePlayMode);
		Button<UIStateButton>(Label(canvas.transform, "DemoSong", "Demo song", 0).transform, "UIDemoSongButton", GuiActions.DemoSongMode);
		Button<UIStateButton>(Label(canvas.transform, "AutoDrummer", "Auto-drummer", 3).transform, "UIAutoDrummerButton", GuiActions.AutoDrummerMode);
	}

	static void BuildVolumeContainer(Transform button)
	{
		GameObject panel = Obj(button, "VolumeContainer", 0, 0, 0, false);
		panel.AddComponent<VolumeContainerGUIManager>();
		GameObject canvas = Obj(panel.transform, "Canvas");
		SliderObj(canvas.transform, "MasterVolumeSlider", 0, 1);
		SliderObj(canvas.transform, "AudioBackgroundSlider", 0, 1);
		Button<UIButtonClick>(canvas.transform, "AdvancedVolume", GuiActions.AdvancedVolume, 0, -2);
	}

	static void BuildChooseAudio(Transform button)
	{
		GameObject panel = Obj(button, "ChooseAudioBackground", 0, 0, 0, false);
		GameObject canvas = Obj(panel.transform, "Canvas");
		for (SoundNames sound = SoundNames._5CentsBack; sound <= SoundNames.ModernRock2; sound++)
		{
			int i = sound - SoundNames._5CentsBack;
			Label(Button<UIButtonClick>(canvas.transform, sound.ToString(), GuiActions.BackgroundsSound, -3 + 6 * (i % 2), 3 - 1.5f * (i / 2)).transform, "Title", "");
		}
		panel.AddComponent<ChooseAudioGUIManager>();
	}

	static void BuildRecordedList(Transform button)
	{
		GameObject panel = Obj(button, "RecordedList", 0, 0, 0, false);
		GameObject canvas = CanvasObj(panel.transform);
		GameObject list = Rect(Rect(canvas.transform, "Panel", 800, 400).transform, "List", 800, 400);
		list.AddComponent<ScrollRect>();
		Rect(Obj(list.transform, "Viewport").transform, "Content", 800, 0);
		Label(canvas.transform, "NoRecordedSongs", "No recorded songs");
		GameObject confirm = Obj(canvas.transform, "ConfirmObject");
		Label(confirm.transform, "Title", "Delete this song?");
		Button<UIButtonClick>(confirm.transform, "ConfirmDeleteSong", GuiActions.ConfirmDeleteSong, -1, -1);
		Button<UIButtonClick>(confirm.transform, "CancelDeleteSong", GuiActions.CancelDeleteSong, 1, -1);
		panel.AddComponent<RecordedListGUIManager>();
	}

	static void BuildInfoPanel(Transform button)
	{
		GameObject panel = Obj(button, "InfoPanel", 0, 0, 0, false);
		GameObject canvas = CanvasObj(panel.transform);
		Rect(canvas.transform, "FollowUsPanel", 800, 200);
		Rect(canvas.transform, "MoreAppsPanel", 800, 200);
		Button<UIButtonClick>(canvas.transform, "RateUs", GuiActions.RateUs, 0, -3);
		panel.AddComponent<InfoPanelGUIManager>();
		panel.AddComponent<MoreAppBehaviour>();
	}

	#endregion

	#region Popups and splash

	static GameObject BuildPopups()
	{
		GameObject popups = Obj(null, "Popups", 0, 0, -50);

		Transform exit = Popup<ExitPopup>(popups.transform, "ExitPopup", false);
		Label(exit, "Title", "Do you want to exit?");
		Button<UIButtonClick>(exit, "Exit", GuiActions.Exit, -1.5f, -1.5f);
		Button<UIButtonClick>(exit, "ExitCancel", GuiActions.ExitCancel, 1.5f, -1.5f);

		Transform record = Popup<RecordEndPopup>(popups.transform, "RecordEndPopup", false);
		GameObject songName = Obj(record, "SongName", 0, 1);
		Obj(songName.transform, "InputField").AddComponent<InputField>();
		Label(songName.transform, "Title", "Enter song name:");
		Button<UIButtonClick>(record, "Ok", GuiActions.RecordOK, -1.5f, -1.5f);
		Button<UIButtonClick>(record, "Cancel", GuiActions.RecordCancel, 1.5f, -1.5f);
		GameObject confirm = Obj(record, "ConfirmObject", 0, 0, -1, false);
		Label(confirm.transform, "Title", "Discard this recording?");
		Button<UIButtonClick>(confirm.transform, "ConfirmOk", GuiActions.ConfirmOk, -1.5f, -1);
		Button<UIButtonClick>(confirm.transform, "ConfirmCancel", GuiActions.ConfirmCancel, 1.5f, -1);

		// The headphones hint is showing when the game starts.
		Transform headphones = Popup<HeadphonesPopup>(popups.transform, "HeadphonesPopup", true);
		Label(headphones, "Title", "Use headphones for the best sound");
		Button<UIButtonClick>(headphones, "CloseHeadphones", GuiActions.CloseHeadphones, 0, -1.5f);
		return popups;
	}

	/// <summary>A popup with its Background and its FullScreenPopup (show and hide clips); returns the FullScreenPopup.</summary>
	static Transform Popup<T>(Transform parent, string name, bool shown) where T : PopupBase
	{
		GameObject popup = Obj(parent, name);
		SpriteObj(popup.transform, "Background", 0, 0, shown).GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.7f);
		GameObject full = Obj(popup.transform, "FullScreenPopup", 0, 0, -1, shown);
		Animation animation = full.AddComponent<Animation>();
		// AnimationClip.length is read-only in Unity, where a clip's length comes from its
		// keyframes; this stub lets it be set, so each popup clip lasts 0.5 s with no curves at
		// all.
		animation.AddClip(new AnimationClip { length = 0.5f }, "showDefaultPopup");
		animation.AddClip(new AnimationClip { length = 0.5f }, "hideDefaultPopup");
		popup.AddComponent<T>();
		return full.transform;
	}

	static GameObject BuildSplash()
	{
		GameObject splash = Obj(null, "Splash", 0, 0, -100);
		GameObject container = Obj(splash.transform, "Container");
		GameObject lights = Obj(container.transform, "Lights");
		// The light comes in on a short curve and stops at (0, 0, -110), where the intro starts.
		var path = new[] { new Vector3(-0.8f, 0.4f, -110), new Vector3(-0.4f, 0.4f, -110), new Vector3(0, 0, -110) };
		GameObject light1 = SpriteObj(lights.transform, "Light1");
		light1.transform.position = path[0];
		light1.AddComponent<PercussionBezierController>().controlPoints = path;
		Obj(light1.transform, "Light").AddComponent<Light>().spotAngle = 30;
		GameObject drums = Obj(container.transform, "Drums");
		SpriteObj(drums.transform, "Kit");
		SpriteObj(drums.transform, "Logo", 0, 3);
		drums.AddComponent<PercussionScreenRelativeScale>();

		// The intro clip likewise gets a set length of 2 s instead of one taken from keyframes.
		splash.AddComponent<Animation>().AddClip(new AnimationClip { length = 2 }, "intro");
		splash.AddComponent<SplashController>();
		return splash;
	}

	#endregion

	#region Helpers

	public static GameObject Obj(Transform parent, string name, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static GameObject SpriteObj(Transform parent, string name, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = Obj(parent, name, x, y, 0, active);
		// Unity's Sprite has no public constructor, so sprites come from Sprite.Create or imported
		// textures; this stub's Sprite is made with new and carries only a name here, with no
		// texture behind it.
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return go;
	}

	public static Text Label(Transform parent, string name, string text, float x = 0, float y = 0)
	{
		Text label = Obj(parent, name, x, y).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Slider SliderObj(Transform parent, string name, float min, float max) => SliderObj<Slider>(parent, name, min, max);

	public static T SliderObj<T>(Transform parent, string name, float min, float max) where T : Slider
	{
		T slider = Obj(parent, name).AddComponent<T>();
		slider.maxValue = max;
		slider.minValue = min;
		return slider;
	}

	static GameObject Rect(Transform parent, string name, float width, float height)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return go;
	}

	static GameObject CanvasObj(Transform parent)
	{
		GameObject go = Obj(parent, "Canvas");
		go.AddComponent<Canvas>();
		return go;
	}

	/// <summary>
	/// A touch button with its look and its action; a state button gets its On and Off looks first,
	/// since its Awake shows one of them.
	/// </summary>
	public static T Button<T>(Transform parent, string name, GuiActions action, float x = 0, float y = 0) where T : UIBaseButton
	{
		GameObject go = Obj(parent, name, x, y);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		if (typeof(UIStateButton).IsAssignableFrom(typeof(T)))
		{
			SpriteObj(go.transform, "On");
			SpriteObj(go.transform, "Off");
		}
		T button = go.AddComponent<T>();
		button.buttonClickAction = action;
		return button;
	}

	#endregion
}
