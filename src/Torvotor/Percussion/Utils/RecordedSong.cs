using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Percussion.Utils
{
    /// <summary>
    /// One row of the recorded-songs list, made from the prefab "Prefabs/RecordedSong". Its Play
    /// and Delete buttons are UIButtonClick children with the actions RecordedSongPlay and
    /// RecordedSongDelete; RecordedListGUIManager finds the song through this row's name.
    /// </summary>
    public class RecordedSong : MonoBehaviour
    {
        /// <summary>
        /// Shows the song's name in the "SongName" Text child and its length as mm:ss in the
        /// "SongTime" Text child, e.g. 75 s shows as "01:15".
        /// </summary>
        public void Init(Song song)
        {
            transform.Find("SongName").GetComponent<Text>().text = song.songName;
            transform.Find("SongTime").GetComponent<Text>().text = "0" + song.songTime / 60 + ":" + (song.songTime % 60).ToString("D" + 2);
        }
    }
}
