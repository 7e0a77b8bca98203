using UnityEngine;
using Torvotor.Audio;

/// <summary>
/// Plays the chosen background arrangement on this object's AudioSource, looping, at the
/// BackgroundVolume setting.
/// </summary>
public class BackgroundAudioController : MonoBehaviour
{
	/// <summary>
	/// Each arrangement's clip lies here under its SoundNames name, e.g. "Audio/Backgrounds/KeepItReal".
	/// </summary>
	private const string ARRANGEMENTS_PATH = "Audio/Backgrounds/";

	AudioSource source;

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Replaces whatever arrangement was playing.
	/// </summary>
	public void Play(SoundNames arrangement)
	{
		source.clip = Resources.Load<AudioClip>(ARRANGEMENTS_PATH + arrangement);
		source.loop = true;
		VolumeChanged();
		source.Play();
	}

	public void VolumeChanged()
	{
		source.volume = GameManager.Instance.Settings.GetFloatValue(Settings.SettingsValuesNames.BackgroundVolume);
	}
}
