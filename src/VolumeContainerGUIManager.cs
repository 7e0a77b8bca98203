/*
 * Shows the master and background volume sliders, saving each change to Settings and telling the
 * background audio controller when its volume moves. A button action swaps the main menu for the
 * advanced per-drum volume view. Like the settings panel, the container sits above a loaded banner
 * or at a tenth of the screen height otherwise, and it tracks those events while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;

using Torvotor.Utils;
using Torvotor.Utils.Extensions;

public class VolumeContainerGUIManager : MonoBehaviour {

	Slider masterVolumeSlider;
	Slider audioBackgroundVolumeSlider;

	DrumsGUIManager drums;
	MainMenuGUIManager mainMenu;
	BackgroundAudioController backAudioController;

	Transform canvas;
	Transform Canvas { get { 
			if ( canvas == null ) {
				canvas = transform.Find("Canvas");
			}
			return canvas;
		}}

	void Start () {
		drums = FindObjectOfType<DrumsGUIManager>();
		mainMenu = FindObjectOfType<MainMenuGUIManager>();
		backAudioController = FindObjectOfType<BackgroundAudioController>();

		masterVolumeSlider = Canvas.Find("MasterVolumeSlider").GetComponent<Slider>();
		audioBackgroundVolumeSlider = Canvas.Find("AudioBackgroundSlider").GetComponent<Slider>();

		// Stored values are applied before the listeners are attached, so this initial assignment
		// does not write back to Settings.
		masterVolumeSlider.value = GameManager.Instance.Settings.GetFloatValue(Settings.SettingsValuesNames.MasterVolume);
		masterVolumeSlider.onValueChanged.AddListener(MasterVolumeChanged);
		audioBackgroundVolumeSlider.value = GameManager.Instance.Settings.GetFloatValue(Settings.SettingsValuesNames.BackgroundVolume);
		audioBackgroundVolumeSlider.onValueChanged.AddListener(AudioBackgroundVolumeChanged);

		if (AdMobManager.Instance.BannerAdLoaded) {
			AdMobManager_OnBannerLoaded();
		} else {
			Settings_OnDisabledAds();
		}
	}

	void OnEnable () {		
		UIBaseButton.ButtonClicked += UIButtonTouchHandler;

		AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
		Settings.OnDisabledAds += Settings_OnDisabledAds;
	}

	void OnDisable() {
		UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
		
		AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
		Settings.OnDisabledAds -= Settings_OnDisabledAds;
	}

	void Settings_OnDisabledAds () {
		transform.position = new Vector3(0, Settings.OrthographicHeight * 0.1f, transform.position.z);
	}

	void AdMobManager_OnBannerLoaded() {
		float bannerHeight = AdMobManager.Instance.GetBannerHeightMainCameraUnits();

		Vector3 pos = transform.position;
		pos.y = bannerHeight / 3f;
		transform.position = pos;
	}

	public void MasterVolumeChanged(float value) {
		GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.MasterVolume, value);
	}

	public void AudioBackgroundVolumeChanged(float value) {
		GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.BackgroundVolume, value);
		// The float setter has already raised OnBackgroundVolumeChanged; this call notifies the
		// controller found at Start directly as well.
		backAudioController.VolumeChanged();
	}

	/// <summary>
	/// Ignores every button action except AdvancedVolume.
	/// </summary>
	void UIButtonTouchHandler(object sender, System.EventArgs eventArgs) {
		UIBaseButton bt = sender as UIBaseButton;
		
		if (bt.buttonClickAction == GuiActions.AdvancedVolume) {
			ShowAdvancedVolume();
		}
	}

	void ShowAdvancedVolume() {
		mainMenu.gameObject.SetActive(false);
		drums.ToggleAdvancedVolume();
	}
}
