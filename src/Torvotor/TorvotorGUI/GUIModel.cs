/*
 * Defines GUIModel, whose only member is a nested enum listing GUI action identifiers from None
 * through DontShowHeadphones.
 */
using UnityEngine;

namespace Torvotor.TorvotorGUI
{
    public class GUIModel
    {
        /// <summary>
        /// Members have no explicit values, so each gets an int counting up from 0 in declaration
        /// order. Inserting or reordering members shifts the numbers of all later ones.
        /// </summary>
        public enum GuiActions
        {
            /// <summary>
            /// None is 0, the value an unassigned GuiActions field holds by default.
            /// </summary>
            None,
            Drum,
            MainMenu,
            RemoveAds,
            VideoTutorial,
            DemoRytm,
            MainVolume,
            AdvancedVolume,
            SoundsPacks,
            BackgroundsAudio,
            BackgroundsSound,
            AndroidMusicPlayer,
            Recording,
            Vibrate,
            RimShot,
            Metronome,
            Automat,
            DrumNames,
            SoundSet,
            GraphicPack,
            QuickMenu,
            ToggleHiHat,
            Settings,
            Mode,
            RecordedList,
            Info,
            ArrowTempo,
            FreePlayMode,
            DemoSongMode,
            AutoDrummerMode,
            RythmPattern,
            AdvVolClose,
            RecordPlay,
            Lights,
            Effects,
            TopList,
            RecordOK,
            RecordCancel,
            RecordedSongPlay,
            RecordedSongDelete,
            ConfirmOk,
            ConfirmCancel,
            Exit,
            ExitCancel,
            RateUs,
            ConfirmDeleteSong,
            CancelDeleteSong,
            AutoDrumMuteAll,
            ModeChange,
            ExitPopup,
            CloseHeadphones,
            /// <summary>
            /// Last member, with value 51; members appended after it leave earlier values
            /// unchanged.
            /// </summary>
            DontShowHeadphones
        }
    }
}
