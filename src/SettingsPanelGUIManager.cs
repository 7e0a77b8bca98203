/*
 * Runs the settings panel, where button clicks go to toggles on the drum kit, the metronome or the
 * stored Automat flag. A tempo slider shows its value live and saves it to Settings only when
 * released. The panel moves up when a banner ad is loaded, and back down when ads are disabled.
 * Handlers are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

using Torvotor.Metronome;
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using Torvotor.Percussion.GUI;

using Torvotor.Utils;
using Torvotor.Utils.Extensions;

public class SettingsPanelGUIManager : MonoBehaviour {

	DrumsGUIManager drums;
	Metronome metronome;

	bool coroutineSliderOnOff = false;

	Transform settingsCanvas;
	Transform SettingsCanvas { get {
			if ( settingsCanvas == null ) {
				settingsCanvas = transform.Find("Canvas");
			}
			return settingsCanvas;
		}}

	Text tempoText;
	Text TempoText { get {
			if ( tempoText == null ) {
				tempoText = SettingsCanvas.Find("Tempo/TempoText").GetComponent<Text>();
			}
			return tempoText;
		}}

	GUISlider tempoSlider;
	/// <summary>
	/// The cached component means the TempoChange listener is attached once, on first access, not
	/// on every enable.
	/// </summary>
	GUISlider TempoSlider { get {
			if ( tempoSlider == null ) {
				tempoSlider = SettingsCanvas.Find("Tempo/GUISlider").GetComponent<GUISlider>();
				tempoSlider.onValueChanged.AddListener(TempoChange);
			}
			return tempoSlider;
		}}

	void Start () {	
		drums = FindObjectOfType<DrumsGUIManager>();
		metronome = Camera.main.transform.Find("Metronome").GetComponent<Metronome>();

		// Picks the start position from the current banner state, because the banner event may
		// already have fired before this object subscribed.
		if (AdMobManager.Instance.BannerAdLoaded) {
			AdMobManager_OnBannerLoaded();
		} else {
			Settings_OnDisabledAds();
		}
	}

	void OnEnable() {
		UIBaseButton.ButtonClicked += UIButtonTouchHandler;

		AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
		Settings.OnDisabledAds += Settings_OnDisabledAds;

		TempoSlider.OnSliderRelease += TempoSlider_OnSliderRelease;
		// Reloads the saved tempo on every enable, so the slider and label show the stored value
		// rather than an unsaved drag.
		TempoSlider.value = GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.MetronomeTempo);
		TempoText.text = TempoSlider.value.ToString();
		Debug.Log("hej HO: " + TempoSlider.transform.position);
	}

	void OnDisable() {
		UIBaseButton.ButtonClicked -= UIButtonTouchHandler;

		AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
		Settings.OnDisabledAds -= Settings_OnDisabledAds;

		TempoSlider.OnSliderRelease -= TempoSlider_OnSliderRelease;
	}

	public void UIButtonTouchHandler(object sender, System.EventArgs eventArgs) {
		UIBaseButton bt = sender as UIBaseButton;
		switch ( bt.buttonClickAction ) {		
			case GuiActions.Vibrate:
				ToggleVibrate();
				break;
			case GuiActions.RimShot:
				ToggleRimShot();
				break;
			case GuiActions.Metronome:
				ToggleMetronome();
				break;
			case GuiActions.Automat:
				ToggleAutomatMode();
				break;
			case GuiActions.DrumNames:
				ToggleDrumNames();
				break;
			default: break;
			}
	}

	void Settings_OnDisabledAds () {
		// Places the panel at a tenth of the visible height; an orthographic size of 5 gives a
		// height of 10 and y = 1.
		transform.position = new Vector3(0, Settings.OrthographicHeight * 0.1f, transform.position.z);
	}

	void AdMobManager_OnBannerLoaded() {
		float bannerHeight = AdMobManager.Instance.GetBannerHeightMainCameraUnits();
		
		Vector3 pos = transform.position;
		// A third of the banner height in world units, for example 0.9 for a 2.7-unit banner.
		pos.y = bannerHeight / 3f;
		transform.position = pos;
	}

	void TempoChange(float value) {
		TempoText.text = value.ToString();
	}

	void TempoSlider_OnSliderRelease() {
		// The slider value is truncated to an int, so 72.8 is saved as 72 and then passed on to
		// the metronome GUI.
		GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.MetronomeTempo, (int)TempoSlider.value);
		if ( !object.ReferenceEquals(metronome, null) ) {
			metronome.metronomeGUI.SliderTempoChange(TempoSlider.value);
		}
	}

	void ToggleVibrate() {
		drums.ToggleVibrate();
	}
	
	void ToggleRimShot() {
		drums.ToggleRimShot();
	}

	void ToggleMetronome() {
		if (metronome.gameObject.activeSelf) {
			metronome.gameObject.SetActive(false);
		} else {
			metronome.gameObject.SetActive(true);
		}
	}

	void ToggleAutomatMode() {
		// Reads then writes the negation, which raises OnSettingsChange through the bool setter.
		GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.Automat, !GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Automat));
	}

	void ToggleDrumNames() {
		drums.ToggleDrumsNames();
	}
}
