/*
 * Collects fixed values shared across the percussion code: a splash light Z position, recording
 * and ad timings in seconds, a banner margin fraction, a store page constant, a level name,
 * sorting layer names, and a lookup from SoundNames values to readable arrangement titles.
 */
using Torvotor.Audio;

namespace Torvotor.Percussion.Utils
{
    public class Constants
    {
        /// <summary>
        /// SplashController treats Light1 as in place when its position equals (0, 0, this value).
        /// </summary>
        public const int SPLASH_LIGHTS_Z_POSITION = -110;
        public const int SECONDS_TO_RECORD = 240;
        public const int SECONDS_BETWEEN_ADS = 180;
        /// <summary>
        /// Applied to a 1920-pixel screen height, this value gives 96 pixels.
        /// </summary>
        public const float BANNER_MARGIN_RELATIVE_TO_SCREEN_HEIGHT = 0.05f;
        public const string DRUMS_URL = "https://play.google.com/store/apps/details?id=pl.torvotor.realdrums";
        public const string DRUMS_LEVEL = "DrumsProject";

        /// <summary>
        /// Unity looks sorting layers up by name, so these strings have to match the project's
        /// layer names exactly, including case.
        /// </summary>
        public class SortingLayerNames
        {
            public const string BACKGROUND = "background";
            public const string DRUMS = "Drums";
            public const string UI = "UI";
            public const string METRONOME = "Metronome";
            public const string POPUPS = "Popups";
            public const string SPLASHSCREEN = "SplashScreen";
        }

        /// <summary>
        /// Enum members starting with a digit carry a leading underscore because C# identifiers
        /// can't begin with one; the returned titles restore the digit, so _90SecondsOfFunk gives
        /// "90 Seconds Of Funk". Any value without a case returns an empty string rather than
        /// throwing.
        /// </summary>
        public static string GetArrangementName(SoundNames soundName)
        {
            string arrangementName = string.Empty;
            switch (soundName)
            {
                case SoundNames._5CentsBack:
                    arrangementName = "5 Cents Back!";
                    break;
                case SoundNames._90SecondsOfFunk:
                    arrangementName = "90 Seconds Of Funk";
                    break;
                case SoundNames.AcousticRock:
                    arrangementName = "Acoustic Rock";
                    break;
                case SoundNames.BustinLooseWLead:
                    arrangementName = "Bustin Loose W Lead";
                    break;
                case SoundNames.KeepItReal:
                    arrangementName = "Keep It Real";
                    break;
                case SoundNames.LineOfFire:
                    arrangementName = "Line Of Fire";
                    break;
                case SoundNames.MarathonMan:
                    arrangementName = "Marathon Man";
                    break;
                case SoundNames.ModernRock2:
                    arrangementName = "Modern Rock 2";
                    break;
            }
            return arrangementName;
        }

    }
}
