/*
 * Keeps every game option as a string in the values array, indexed by the SettingsValuesNames
 * ordinal, and keeps one float volume per drum in drumsValues. Typed getters parse the stored
 * strings back; if a parse fails or the array is too short, they reset every option to its
 * defaults. Each SetValue overload writes the string and raises OnSettingsChange, and some
 * overloads also raise a narrower event for particular keys. Screen sleep is applied directly when
 * SleepTimeout is set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using Torvotor.Percussion.Utils;
using Torvotor.Percussion.GUI;

using Torvotor.Utils;
using Torvotor.Utils.Extensions;

[Serializable]
public class Settings
{
	public enum GameMode
	{
		FreePlay,
		DemoSong,
		AutoDrummer
	}
	/// <summary>
	/// Each member's ordinal is its slot in values, so the member count must stay equal to
	/// settingsPositionsCount; a sixteenth name would index past the array that ResetSettings
	/// allocates.
	/// </summary>
	public enum SettingsValuesNames
	{
		Vibrations,
		RimShot,
		Metronome,
		Automat,
		MasterVolume,
		BackgroundVolume,
		DisableAds,
		ToggleHiHat,
		MetronomeTempo,
		GameMode,
		Effects,
		SleepTimeout,	
		SongNames,
		DrumsName,
		Headphones,
	}

	/// <summary>
	/// Raised synchronously from the setters below, so subscribers run before SetValue returns and
	/// can read the new value at once.
	/// </summary>
	public delegate void SettingsChange ();
	public static event SettingsChange OnSettingsChange;
	public static event SettingsChange OnDisabledAds;
	public static event SettingsChange OnGameModeChange;
	public static event SettingsChange OnToggleHiHat;
	public static event SettingsChange OnRimShotChange;
	public static event SettingsChange OnBackgroundVolumeChanged;
	public static event SettingsChange OnToggleEffect;
	public static event SettingsChange OnToggleSongName;

	private const int settingsPositionsCount = 15;

	public string[] values;

	//change this if you added new drums. this should be the number of all drums there are in the game
	private const int drumsElementCount = 17;
	public float[] drumsValues;

	public bool lowMemory;

	public static Settings Instance { get { return GameManager.Instance.Settings; } }

	public static float  OrthographicHeight { get { return 2f * Camera.main.orthographicSize; } }
	public static float  OrthographicWidth { get { return OrthographicHeight * Camera.main.aspect; } }

	/// <summary>
	/// Only UISettingsButton senders are handled; any other sender makes the cast yield null, and
	/// the call is ignored.
	/// </summary>
	public void UIButtonSettingsTickHandler(object sender) {
		UISettingsButton bt = sender as UISettingsButton;
		if ( bt ) {
			SetValue(bt.settingsValueName, bt.IsActive);
		}
	}

	/// <summary>
	/// Defines the exact stored text for booleans; GetBoolValue treats any stored string other than
	/// "true" as false.
	/// </summary>
	public static string SettingsBool(bool value) {
		if ( value == true )
			return "true";
		else
			return "false";
	}

	/// <summary>
	/// Restores every drum volume to 1 and every option to its default. Each SetValue call also
	/// raises its events, so a reset during a failed read notifies every subscriber.
	/// </summary>
	public void ResetSettings() {
		drumsValues = new float[drumsElementCount];
		for (int i = 0; i < drumsValues.Length; i++) {
			drumsValues[i] = 1f;
		}

		values = new string[settingsPositionsCount];

		SetValue(SettingsValuesNames.Automat,  false );
		SetValue(SettingsValuesNames.Vibrations,  false );
		SetValue(SettingsValuesNames.RimShot,  false );
		SetValue(SettingsValuesNames.Metronome,  false );
		SetValue(SettingsValuesNames.MasterVolume,  1.0f );
		SetValue(SettingsValuesNames.BackgroundVolume,  1.0f );
		SetValue(SettingsValuesNames.DisableAds, false );
		SetValue(SettingsValuesNames.ToggleHiHat, true );
		// Stored as text, so 60 becomes "60" and GetIntValue parses it back to 60.
		SetValue(SettingsValuesNames.MetronomeTempo, 60 );
		// Enum values are stored by name, so this slot holds "FreePlay" and GetGameModeValue
		// restores it with Enum.Parse.
		SetValue(SettingsValuesNames.GameMode,  GameMode.FreePlay );
		SetValue(SettingsValuesNames.Effects, true );
		SetValue(SettingsValuesNames.SleepTimeout, false );
		SetValue(SettingsValuesNames.SongNames, false );
		SetValue(SettingsValuesNames.DrumsName, false );
		SetValue(SettingsValuesNames.Headphones, true );

	}	

	public float GetFloatValue(SettingsValuesNames settingsValueName) {
		if (values == null || values.Length < Settings.settingsPositionsCount) {
			ResetSettings();
		}
		// A slot holding text that does not parse as a float resets all options and returns 0, not
		// the default for this key.
		try {
			return float.Parse(values[(int)settingsValueName]);
		} catch (Exception) {
			ResetSettings();
			return 0;
		}
	}

	/// <summary>
	/// The guard checks only the values array; an out-of-range drum number falls into the catch,
	/// resets everything and returns 0.
	/// </summary>
	public float GetDrumsVolumeValue(int number) {
		if (values == null || values.Length < Settings.settingsPositionsCount) {
			ResetSettings();
		}
		try {
			return drumsValues[number];
		}
		catch (Exception) {
			ResetSettings();
			return 0;
		}
	}

	public int GetIntValue(SettingsValuesNames settingsValueName) {
		if (values == null || values.Length < Settings.settingsPositionsCount) {
			ResetSettings();
		}
		try {
			return int.Parse(values[(int)settingsValueName]);
		} catch (Exception) {
			ResetSettings();
			return 0;
		}
	}

	public bool GetBoolValue(SettingsValuesNames settingsValueName) {
		if (values == null || values.Length < Settings.settingsPositionsCount) {
			ResetSettings();
		}
		return values[(int)settingsValueName] == SettingsBool(true);
	}

	public string GetStringValue(SettingsValuesNames settingsValueName) {
		if (values == null) {
			ResetSettings();
		}
		try {
			return values[(int)settingsValueName];
		} catch (Exception) {
			ResetSettings();
			return null;
		}
	}	

	public GameMode GetGameModeValue(SettingsValuesNames settingsValueName) {
		if (values == null || values.Length < Settings.settingsPositionsCount) {
			ResetSettings();
		}

		try {
			return (GameMode)System.Enum.Parse(typeof(GameMode), values[(int)settingsValueName]);
		} catch (Exception) {
			ResetSettings();
			return GameMode.FreePlay;
		}
	}

	public void SetDrumsVolumeValue (float value, int number) {
		drumsValues[number] = value;
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}
	}

	/// <summary>
	/// Every float key raises OnBackgroundVolumeChanged, including MasterVolume. The value 1.0f is
	/// stored as "1".
	/// </summary>
	public void SetValue(SettingsValuesNames settingsValueName, float value) {
		values[(int)settingsValueName] = value + string.Empty;
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}

		//Things do do on the spot
		if (OnBackgroundVolumeChanged != null) {
			OnBackgroundVolumeChanged();
		}
	}	

	public void SetValue(SettingsValuesNames settingsValueName, string value) {
		values[(int)settingsValueName] = value;
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}
	}	

	public void SetValue(SettingsValuesNames settingsValueName, int value) {
		values[(int)settingsValueName] = value + string.Empty;
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}
	}

	/// <summary>
	/// The checks after the general event are exclusive, so each key raises at most one specific
	/// event. DisableAds raises its event only when set to true.
	/// </summary>
	public void SetValue(SettingsValuesNames settingsValueName, bool value) {
		values[(int)settingsValueName] = SettingsBool(value);
		
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}
		
		if (settingsValueName == SettingsValuesNames.DisableAds && value) {
			if (OnDisabledAds != null) {
				Debug.Log("OnDisabledAds");
				OnDisabledAds();			
			} 
		} else 	if (settingsValueName == SettingsValuesNames.ToggleHiHat) { 
			if (OnToggleHiHat != null) {
				Debug.Log("OnToggleHiHat");
				OnToggleHiHat();			
			} 
		} else 	if (settingsValueName == SettingsValuesNames.RimShot) { 
			if (OnRimShotChange != null) {
				Debug.Log("OnRimShotChange");
				OnRimShotChange();			
			} 
		} else 	if (settingsValueName == SettingsValuesNames.Effects) { 
			if (OnToggleEffect != null) {
				Debug.Log("OnToggleParticle");
				OnToggleEffect();			
			} 
		} else 	if (settingsValueName == SettingsValuesNames.SongNames) { 
			if (OnToggleSongName != null) {
				OnToggleSongName();			
			} 
		} else if (settingsValueName == SettingsValuesNames.SleepTimeout) {
			if (value) {
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			} else {
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
		}
	}

	public void SetValue(SettingsValuesNames settingsValueName, GameMode value) {
		values[(int)settingsValueName] = value + string.Empty;
		if (OnSettingsChange != null) {
			OnSettingsChange();
		}

		if (OnGameModeChange != null) {
			Debug.Log("OnGameModeChange");
			OnGameModeChange();
		}
	}
}
