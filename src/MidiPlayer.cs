/*
 * Turns a MIDI file into a list of drum hits and replays them against an AudioSource's playback
 * clock, pressing the matching on-screen drums. Init parses the file, optionally attaches a music
 * clip, and fills drumList. Play starts the play coroutine, which reads source.time each frame and
 * advances the shared index i through drumList. Stop resets i and halts everything. When the list
 * runs out, the coroutine restarts itself, so playback loops until Stop. SaveFile writes a song's
 * drum list to persistent storage, and settings events keep volume and game mode in step.
 */
using UnityEngine;
using System.Collections;
using Torvotor.Percussion.Utils;
using Torvotor.Percussion.GUI;
using CSharpSynth.Midi;
using CSharpSynth.Sequencer;
using CSharpSynth.Synthesis;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


/// <summary>
/// Contains all the logic used for midifile.
/// </summary>
public class MidiPlayer : MonoBehaviour {

	/// <summary>
	/// Folder under Application.persistentDataPath. SaveFile writes song files here and
	/// RecordedListGUIManager deletes them from here.
	/// </summary>
	public const string FOLDER_NAME = "DrumSongs";

    private MidiFile midiFile;
    private MidiSequencer midiSequencer;
    private StreamSynthesizer midiStreamSynthesizer;
    private DrumsGUIManager drumsGui;
    private float time;
	/// <summary>
	/// Scratch values written by GetDrum for each note before it builds the Drum.
	/// </summary>
	private int id;
	private bool openHiHat;
    /// <summary>
    /// Holds one entry per Note_On, in track-then-event order, plus a trailing end marker whose
    /// DrumNumber is -1.
    /// </summary>
    private List<Drum> drumList;
	private Drum lastDrum;
    /// <summary>
    /// Keeps the play coroutine's loop running. It is cleared when the last entry is reached, or by
    /// Stop.
    /// </summary>
    private bool BPlay = false;

    /// <summary>
    /// Muted placeholder clip, so the AudioSource still has a clip whose time drives hit timing
    /// when no music is attached.
    /// </summary>
    private AudioClip emptyAudioClip;

    #region UI
    Torvotor.Percussion.GUI.UIStateButton playButton;
    /// <summary>
    /// Found on first use from the LeftPanelGUIManager in the scene, then cached.
    /// </summary>
    Torvotor.Percussion.GUI.UIStateButton PlayButton
    {
        get
        {
            if (playButton == null)
            {
                playButton = GameObject.FindObjectOfType<LeftPanelGUIManager>().playButton;
            }
            return playButton;
        }
    }
    #endregion

    /// <summary>
    /// Reports the AudioSource's state, not BPlay.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }

    /// <summary>
    /// Looked up with GetComponent on every access, so an AudioSource must sit on this GameObject.
    /// </summary>
    private AudioSource source
    {
        get
        {
            return GetComponent<AudioSource>();
        }
    }



    #region Init

    //---------------- INIT  -------------------
    void Awake()
    {
        // Starts muted on the placeholder clip until Init attaches music.
        emptyAudioClip = Resources.Load<AudioClip>("Audio/Empty");
        source.clip = emptyAudioClip;
        source.mute = true;
        drumsGui = GameObject.FindObjectOfType<DrumsGUIManager>();
    }

    void OnEnable()
    {
        Settings.OnBackgroundVolumeChanged += Settings_OnBackgroundVolumeChanged;
        Settings.OnGameModeChange += Settings_OnGameModeChange;
    }

    void OnDisable()
    {
        Settings.OnBackgroundVolumeChanged -= Settings_OnBackgroundVolumeChanged;
        Settings.OnGameModeChange -= Settings_OnGameModeChange;
    }


    /// <summary>
    /// Index of the next drumList entry to fire. It is shared by play and Stop; Stop resets it so
    /// the next Play starts at the first entry.
    /// </summary>
    int i = 0;

    #endregion

    #region Public Methods
    /// <summary>
    /// Initialize MidiFile, MidiSequencer. Fetch all note into Drum class.
    /// </summary>
    /// <param name="fileName">File name (without extension!)</param>
    /// <param name="source">If connected de muscic  AudioSource component</param>
    /// <param name="sourceFileName">Music AudioSource component file name</param>
    public void Init(string fileName, bool source = false, string sourceFileName = "")
    {
        // Playback is stopped while the lists are rebuilt, and resumed afterwards if it had been
        // running.
        bool playNow = false;
        if (IsPlaying)
        {
            Stop();
            playNow = true;
        }

        // The bool parameter shadows the source property, hence this.source below.
        if (source)
        {
            this.source.clip = Resources.Load<AudioClip>("Audio/" + sourceFileName);
            this.source.mute = false;
            ChangeVolume();
        }
        else
        {
            this.source.clip = emptyAudioClip;
            this.source.mute = true;
        }

        midiFile = new MidiFile(fileName);
        midiStreamSynthesizer = new StreamSynthesizer(AudioSettings.outputSampleRate, 2, -1, 40);
        midiSequencer = new MidiSequencer(midiStreamSynthesizer);
        midiSequencer.LoadMidi(midiFile, false);

        drumList = new List<Drum>();
        time = 0;
        // The end marker defaults to time 0; any Note_Off replaces it.
        lastDrum = new Drum(-1, 0);

        for (int i = 0; i < midiFile.Tracks.Length; i++)
        {
            for (int eC = 0; eC < midiFile.Tracks[i].MidiEvents.Length; eC++)
            {
                // Each Note_On's deltaTime is passed to getTimeFromSample at the output sample
                // rate, and the result becomes the hit's time stamp.
                if (midiFile.Tracks[i].MidiEvents[eC].midiChannelEvent == MidiHelper.MidiChannelEvent.Note_On)
                {
                    time = SynthHelper.getTimeFromSample(AudioSettings.outputSampleRate, (int)midiFile.Tracks[i].MidiEvents[eC].deltaTime);
                    drumList.Add(GetDrum(midiFile.Tracks[i].MidiEvents[eC].parameter1, time));
                }

				else if (midiFile.Tracks[i].MidiEvents[eC].midiChannelEvent == MidiHelper.MidiChannelEvent.Note_Off)
                {
					// Every Note_Off overwrites the marker, so the one seen last in
					// track-then-event order sets where the song ends.
					lastDrum = new Drum(-1, SynthHelper.getTimeFromSample(AudioSettings.outputSampleRate, (int)midiFile.Tracks[i].MidiEvents[eC].deltaTime));
                }
            }
        }

		// If the file has no Note_Off, the end marker stays at 0, so the song ends with its last note.
		drumList.Add (lastDrum);

        if (playNow)
        {
            Play();
        }
    }

	/// <summary>
	/// Shifts the MIDI key up by 12 and maps it to an index into the GUI's drum list. For example,
	/// key 39 becomes 51, giving drum 3 with openHiHat false. The hi-hat flag stays true unless a
	/// case clears it.
	/// </summary>
	private Drum GetDrum (int keyNote, float time)
	{
		openHiHat = true;
		keyNote = keyNote + 12;

		switch (keyNote)
		{
			case 48:
				id = 0;
				break;
			case 49:
				id = 2;
				break;
			case 50:
				id = 3;
				break;
			case 51:
				id = 3;
				openHiHat = false;
				break;
			case 52:
				id = 3;
				break;
			case 53:
				id = 4;
				openHiHat = false;
				break;
			case 54:
				id = 4;
				break;
			case 55:
				id = 7;
				break;
			case 56:
				id = 8;
				break;
			case 57:
				id = 5;
				break;
			case 58:
				id = 6;
				break;
			case 59:
				id = 10;
				break;
			case 60:
				id = 9;
				break;
			case 61:
				id = 12;
				break;
			case 62:
				id = 11;
				break;
			case 63:
				break;
			case 64:
				id = 1;
				break;
			case 65:
				id = 13;
				break;
		}

		return new Drum (id, time, openHiHat);
	}

	/// <summary>
	/// Starts coroutine wich iterates thorough drumList.
	/// </summary>
	public void Play()
    {
		// BPlay must be true before the coroutine starts, or its loop exits at once.
		BPlay = true;
        StartCoroutine(play());
		PlayButton.IsActive = true;
    }

    /// <summary>
    /// Stop de coroutine and AudioSource.
    /// </summary>
    public void Stop()
    {
        // Rewinds the index, stops the audio, and stops every coroutine on this component,
        // including play and any restart it queued.
        i = 0;
        source.Stop();
        BPlay = false;
        StopAllCoroutines();
        PlayButton.IsActive = false;
    }

    /// <summary>
    /// Save Data file with SongTitle and DrumList 
    /// </summary>
    /// <param name="newSong">Song class instance</param>
    /// <returns>Returns false with log if file saving fails</returns>
    public bool SaveFile(Song newSong)
    {
        // Only DrumList is serialized, to persistentDataPath/DrumSongs/<songName>.data. The song
        // is added to SongsManager only after the write succeeds. Any exception is logged and the
        // method returns false.
        try
        {
            if (!File.Exists(Application.persistentDataPath + "/" + FOLDER_NAME))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + FOLDER_NAME);
            }

            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + "/" + FOLDER_NAME + "/" + newSong.songName + ".data");
            bf.Serialize(file, newSong.DrumList);
            file.Close();

            GameManager.Instance.SongsManager.AddSong(newSong);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("File couldnt be saved! " + e);
        }
        return false;
    }

    /// <summary>
    /// Change mus AudioSource volume 
    /// </summary>
    public void ChangeVolume()
    {
        // Volume comes from the BackgroundVolume setting.
        source.volume = GameManager.Instance.Settings.GetFloatValue(Settings.SettingsValuesNames.BackgroundVolume);
    }



    /// <summary>
    /// Return DrumList
    /// </summary>
    /// <returns>DrumList</returns>
    public List<Drum> GetDrumList()
    {
        // Returns the field itself, so callers share the same list; it is null until the first
        // Init.
        return drumList;
    }
    #endregion







    #region handlers
    /// <summary>
    /// Switching game mode halts any running playback.
    /// </summary>
    private void Settings_OnGameModeChange()
    {
        if (IsPlaying)
        {
            Stop();
        }
    }

    private void Settings_OnBackgroundVolumeChanged()
    {
        ChangeVolume();
    }
    #endregion


    #region private methods
    IEnumerator play()
    {
        // Starting the clip makes source.time the clock that hit time stamps are compared against.
        source.Play();
        while (BPlay)
        {
            // Hits fire in list order against the clip's position; all that are due fire in the
            // same frame.
            while (i < drumList.Count && source.time >= drumList[i].TimeStamp)
            {
                // End markers advance the index without pressing anything.
                if (drumList[i].DrumNumber != -1)
                {
                    // Hi-hat buttons receive the hit's open or closed state before the press.
                    // Plate buttons also refresh themselves through Settings_OnToggleHiHat.
                    if (drumsGui.DrumsList[drumList[i].DrumNumber] as UIDrumHiHatButton != null)
                    {
                        drumsGui.ToggleHiHat(drumList[i].OpenHiHat);
                        if (drumsGui.DrumsList[drumList[i].DrumNumber] as UIDrumHiHatPlateButton != null)
                        {
                            (drumsGui.DrumsList[drumList[i].DrumNumber] as UIDrumHiHatPlateButton).Settings_OnToggleHiHat();
                        }
                    }

					// A drum is pressed only while its auto-drummer flag is set.
					if (drumsGui.DrumsList[drumList[i].DrumNumber].AutoDrummerModeActiveButton)
                        drumsGui.DrumsList[drumList[i].DrumNumber].MidiPressButton();
                }
                i++;
                if (i == drumList.Count)
                {
                    BPlay = false;
                }

            }

            // Due hits are checked once per frame.
            yield return new WaitForEndOfFrame();
        }
        // Reaching the end rewinds the index, stops the clip and starts a fresh coroutine, so the
        // song repeats until Stop.
        i = 0;
        source.Stop();
        BPlay = true;
        StartCoroutine(play());
    }
    #endregion
}
