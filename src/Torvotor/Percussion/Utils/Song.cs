using System;
using System.Collections.Generic;

namespace Torvotor.Percussion.Utils
{
    /// <summary>
    /// A recorded song: its name, its hits and its length. SongsManager keeps the list of them and
    /// the hits are also written to the song's own file by MidiPlayer.SaveFile.
    /// </summary>
    [Serializable]
    public class Song
    {
        /// <summary>
        /// Constructor without paramets needed to serialize object
        /// </summary>
        public Song()
        { }
        /// <summary>
        /// Name the user gave the recording; also the name of its file and of its row in the list
        /// </summary>
        public string songName;
        /// <summary>
        /// Recorded hits in playing order
        /// </summary>
        public List<Drum> DrumList;
        /// <summary>
        /// Length of the recording in whole seconds
        /// </summary>
        public int songTime;

        /// <param name="name">Name of the song</param>
        /// <param name="drumList">Recorded hits</param>
        /// <param name="time">Length of the recording in whole seconds</param>
        public Song(string name, List<Drum> drumList, int time)
        {
            songName = name;
            DrumList = drumList;
            songTime = time;
        }
    }
}
