/*
 * Plays back a recorded drum song by pressing the kit's pads. Play loads the song's note list when
 * the current song has changed, then runs two coroutines: one presses pads in turn, and the other
 * updates the elapsed-time label each frame. Both coroutines are started and stopped by name and
 * share isPlaying, startSongTime and the counter note index. Stop, a game-mode change and the end
 * of the song each reset this state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Torvotor.Percussion.GUI;
using Torvotor.Percussion.Utils;

public class DrumsPlayer : MonoBehaviour
{
    /// <summary>
    /// The list handed over by DrumsGUIManager; a note's DrumNumber indexes into it.
    /// </summary>
    private List<UIDrumButton> DrumsButtonList;
    private List<Drum> DrumList;

    private int counter;
    private float startSongTime;
    private float differenceTime;
    private string currentSongName;
    private bool isPlaying;

    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    private Text songTimeText;

    private Text SongTimeText
    {
        get
        {
            if(songTimeText == null)
            {
                songTimeText = FindObjectOfType<LeftPanelGUIManager>().recordingTime;
            }

            return songTimeText;
        }
    }

    private UIStateButton playButton;
    private UIStateButton PlayButton
    {
        get
        {
            if(playButton == null)
            {
                playButton = FindObjectOfType<LeftPanelGUIManager>().playButton;
            }
            return playButton;
        }
    }

    void OnEnable()
    {
        Settings.OnGameModeChange += Settings_OnGameModeChange;
    }

    void OnDisable()
    {
        Settings.OnGameModeChange -= Settings_OnGameModeChange;
    }

    public void Init(List<UIDrumButton> drumsList)
    {
        DrumsButtonList = drumsList;
    }

    public void Play()
    {
        PlayButton.IsActive = true;

        // A second Play during playback stops, then restarts from the first note without reloading
        // the file.
        if (IsPlaying)
        {
            Stop();
        }
        else if (currentSongName != GameManager.Instance.CurrentSong.songName)
        {
            currentSongName = GameManager.Instance.CurrentSong.songName;
            DrumList = LoadFile(GameManager.Instance.CurrentSong.songName);
        }

        isPlaying = true;

        differenceTime = 0f;
        startSongTime = Time.time;
        // Started by name so that Stop can end them with StopCoroutine by name.
        StartCoroutine("PlayFromFileCou", DrumList);
        StartCoroutine("SongTime");
    }

    public void Stop()
    {
        PlayButton.IsActive = false;

        counter = 0;
        isPlaying = false;
        StopCoroutine("PlayFromFileCou");
        StopCoroutine("SongTime");
        SongTimeText.text = "00:00";
    }

    void Settings_OnGameModeChange()
    {
        if (IsPlaying)
        {
            Stop();
        }
    }

    private List<Drum> LoadFile(string songName)
    {
        List<Drum> drumsList = new List<Drum>();
        // Songs are read from the MidiPlayer folder under persistentDataPath as songName.data; a
        // missing file gives an empty list, and playback then ends at once.
        if (File.Exists(Application.persistentDataPath + "/" + MidiPlayer.FOLDER_NAME + "/" + songName + ".data"))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new DrumSongBinder();
            using (FileStream fileStream = File.Open(Application.persistentDataPath + "/" + MidiPlayer.FOLDER_NAME + "/" + songName + ".data", FileMode.Open))
                drumsList = (List<Drum>)binaryFormatter.Deserialize(fileStream);
        }
        return drumsList;
    }

    /// <summary>
    /// Only allows the types a recorded song is made of.
    /// </summary>
    private sealed class DrumSongBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the recorded name and returns the type only for List&lt;Drum&gt;, Drum or
        /// Drum[]; any other type makes Deserialize throw SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(List<Drum>) || type == typeof(Drum) || type == typeof(Drum[]))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in song file: " + typeName);
        }
    }

    IEnumerator PlayFromFileCou(List<Drum> notes)
    {
        for (int i = counter; i < notes.Count; i++)
        {
            // Each TimeStamp is waited as a delay after the previous note, so stamps 0.5 and 0.25
            // press pads at 0.5 s and 0.75 s after start.
            yield return new WaitForSeconds(notes[i].TimeStamp);

            // Hi-hat notes first apply their recorded open state to every hi-hat pad, and snare
            // notes set whether the rimshot plays.
            if (DrumsButtonList[notes[i].DrumNumber] as UIDrumHiHatButton != null)
            {
                FindObjectOfType<DrumsGUIManager>().ToggleHiHat(notes[i].OpenHiHat);
                if (DrumsButtonList[notes[i].DrumNumber] as UIDrumHiHatPlateButton != null)
                {
                    (DrumsButtonList[notes[i].DrumNumber] as UIDrumHiHatPlateButton).Settings_OnToggleHiHat();
                }
            }
            else if (DrumsButtonList[notes[i].DrumNumber] as UISnareDrumButton != null)
            {
                (DrumsButtonList[notes[i].DrumNumber] as UISnareDrumButton).PlayRimShot = notes[i].RimShot;
            }

            DrumsButtonList[notes[i].DrumNumber].PressButton();
            // counter holds the index of the last note pressed.
            counter = i;
        }

        // Reached after the last note, or straight away for an empty list; resets the same state
        // that Stop does.
        PlayButton.IsActive = false;

        isPlaying = false;
        counter = 0;
        SongTimeText.text = "00:00";
    }

    IEnumerator SongTime()
    {
        // Waits one frame, then restarts itself while isPlaying, so the label updates every frame;
        // the local counter holds whole elapsed seconds.
        yield return null;
        if (isPlaying)
        {
            int counter = (int)(Time.time - startSongTime + differenceTime);

            // For 75 seconds this gives 01:15.
            SongTimeText.text = "0"+counter/60 + ":" + (counter%60).ToString("D" + 2);
            StartCoroutine("SongTime");
        }
    }
}
