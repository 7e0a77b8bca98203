using System;

namespace Torvotor.Percussion.Utils
{
    /// <summary>
    /// Class that describes hit with specific drum on specific place in time while recording
    /// </summary>
    [Serializable]
    public class Drum
    {

        /// <summary>
        /// Constructor without paramets needed to serialize object
        /// </summary>
        public Drum()
        { }
        /// <summary>
        /// Number of drum to play
        /// </summary>
        public int DrumNumber;
        /// <summary>
        /// Timestamp on which drum should be played
        /// </summary>
        public float TimeStamp;
        /// <summary>
        /// If hi-hat should be started opened
        /// </summary>
        public bool OpenHiHat;
        /// <summary>
        /// If snare drum has to play rim-shot
        /// </summary>
        public bool RimShot;

        /// <summary>
        /// Constructor that doesn't bother about hi-hat and rim-shot - establish they as normal hit
        /// </summary>
        /// <param name="drum">Number of drum to play</param>
        /// <param name="timeStamp">Timestamp on which drum should be played</param>
        public Drum(int drum, float timeStamp)
        {
            // OpenHiHat and RimShot stay false, so this records a plain hit.
            DrumNumber = drum;
            TimeStamp = timeStamp;
        }
        /// <summary>
        /// Constructor for hi-hat
        /// </summary>
        /// <param name="drum">Number of drum to play</param>
        /// <param name="timeStamp">Timestamp on which drum should be played</param>
        /// <param name="openHiHat">If hi-hat should be started opened</param>
        public Drum(int drum, float timeStamp, bool openHiHat)
        {
            // RimShot stays false.
            DrumNumber = drum;
            TimeStamp = timeStamp;
            OpenHiHat = openHiHat;

        }
        /// <summary>
        /// Constructor for snare drum
        /// </summary>
        /// <param name="drum">Number of drum to play</param>
        /// <param name="rimShot">If snare drum has to play rim-shot</param>
        /// <param name="timeStamp">Timestamp on which drum should be played</param>
        public Drum(int drum, bool rimShot, float timeStamp)
        {
            // Here the bool comes before the timestamp. That order is the only thing that tells
            // this overload from the hi-hat one, so swapping the arguments records an open hi-hat
            // instead of a rim-shot.
            DrumNumber = drum;
            TimeStamp = timeStamp;
            RimShot = rimShot;
        }
    }
}
