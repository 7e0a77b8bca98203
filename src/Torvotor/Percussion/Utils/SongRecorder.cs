/*
 * Records drum hits as a list of Drum entries, each stamped with the seconds since the previous
 * hit or since recording started. StartRecording subscribes to the click event of every
 * UIDrumButton under the scene's DrumsGUIManager. It picks the handler by button subtype, so
 * hi-hat and snare hits carry their extra flag. StopRecording and Dispose remove those same
 * handlers, and a game-mode change stops recording. IsPause decides whether a new start keeps the
 * hits already recorded.
 */
using System.Collections.Generic;
using Torvotor.Percussion.GUI;
using UnityEngine;
using Torvotor.Percussion.Utils;

/// <summary>
/// Klasa zapisujaca dzwieki wprowadzane przez zarejestrowanych dostawcow zdarzen
/// </summary>

namespace Torvotor.Percussion.Utils {
    public class SongRecorder : MonoBehaviour {


        private bool _isRecording = false;
        public bool IsRecording
        {
            get { return _isRecording; }
            set { _isRecording = value; }
        }

        private bool _isPause = false;
        public bool IsPause
        {
            get { return _isPause; }
            set { _isPause = value; }
        }

        /// <summary>
        /// Entries are appended in hit order, and GetRecorderData returns this same list object.
        /// </summary>
        private List<Drum> recordedData = new List<Drum>();
        private float lastActionTime;

        private DrumsGUIManager drumsController
        {
            get
            {
                // Runs a scene search on every access, once per Start or Dispose call.
                return FindObjectOfType<DrumsGUIManager>();
            }
        }

        /// <summary>
        /// Metoda zwalnia nasluch wszystkich bebnow i prerwywa zapisywanie
        /// </summary>
        public void Dispose()
        {
            Settings.OnGameModeChange -= Settings_OnGameModeChange;
            UIDrumButton[] allDrums = drumsController.GetComponentsInChildren<UIDrumButton>();

            foreach (UIDrumButton drum in allDrums)
            {
                // Each button must be matched to the same handler it got in StartRecording,
                // because removing a different delegate leaves the subscription in place. The
                // hi-hat type is checked first and the snare second.
                if (drum as UIDrumHiHatButton != null)
                {
                    (drum as UIDrumHiHatButton).OnDrumClick -= KeyPressedHiHat;
                }
                else if (drum as UISnareDrumButton != null)
                {
                    (drum as UISnareDrumButton).OnDrumClick -= KeyPressedSnareDrum;
                }
                else
                {
                    drum.OnDrumClick -= KeyPressed;
                }
            }
        }

        /// <summary>
        /// Metoda rozpoczyna zapisywanie danych, nasluch bebnow
        /// </summary>
        public void StartRecording()
        {
            // Resetting the reference time makes the first hit's stamp measure from the start of
            // recording.
            lastActionTime = Time.time;
            IsRecording = true;

            // When paused, earlier hits are kept and new ones are appended after them.
            if (!IsPause)
            {
                recordedData.Clear();
            }

            Settings.OnGameModeChange += Settings_OnGameModeChange;
            UIDrumButton[] allDrums = drumsController.GetComponentsInChildren<UIDrumButton>();
            foreach (UIDrumButton drum in allDrums)
            {
                if (drum as UIDrumHiHatButton != null)
                {
                    (drum as UIDrumHiHatButton).OnDrumClick += KeyPressedHiHat;
                }
                else if (drum as UISnareDrumButton != null)
                {
                    (drum as UISnareDrumButton).OnDrumClick += KeyPressedSnareDrum;
                }
                else
                {
                    drum.OnDrumClick += KeyPressed;
                }
            }
        }

        /// <summary>
        /// Metoda prerwanie zapisywania danych i asluchu bebnow
        /// </summary>
        public void StopRecording()
        {
            IsRecording = false;
            Dispose();
        }


        public void KeyPressedSnareDrum(int ID, bool rimShot)
        {
            // With recording started at 10.0, a hit at 10.5 stores 0.5 and a following hit at 11.2
            // stores 0.7.
            recordedData.Add(new Drum(ID, rimShot, (Time.time - lastActionTime)));
            lastActionTime = Time.time;
            
        }
        public void KeyPressedHiHat(int ID, bool openHiHat)
        {
            // The elapsed time comes before the flag here, unlike the snare constructor call
            // above.
            recordedData.Add(new Drum(ID, Time.time - lastActionTime, openHiHat));
            lastActionTime = Time.time;
        }
        public void KeyPressed(int ID)
        {
            recordedData.Add(new Drum(ID, Time.time - lastActionTime));
            lastActionTime = Time.time;
        }

        public List<Drum> GetRecorderData()
        {
            return recordedData;
        }
          
        public void DebugAllRecorderData()
        {
            foreach (Drum tmp in recordedData)
            {
                Debug.Log("number: " + tmp.DrumNumber + " openhithat: " + tmp.OpenHiHat + " rimShot: " + tmp.RimShot + " timeStamp: " + tmp.TimeStamp);
            }
        }

        /// <summary>
        /// A game-mode change ends recording and unsubscribes all drums through StopRecording.
        /// </summary>
        private void Settings_OnGameModeChange()
        {
            StopRecording();
        }

    }
}
