/*
 * Drives the Player program through PlayerRun: each test sends a script of wait, tap, slide, type
 * and show commands, then checks the show lines and the [audio T] CLIP VOLUME lines it printed,
 * and the files left in its data folder. Each PlayerRun makes a new temporary data folder unless
 * it is given one, so these tests share no saved state. The last test passes one folder to two
 * runs to check that a saved song outlives a restart. A show line prints the object's full path
 * from the root, so a prefix given to Shown must be a full path, not the path that was typed.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start, the kit and the recording jobs, each run through the Player as its own process.
	/// </summary>
	public class KitAndRecordingJobTests
	{
		/// <summary>
		/// Every test but the first begins with this: wait out the splash, close the headphones
		/// hint, then wait one more second.
		/// </summary>
		const string Start = "wait 5\ntap CloseHeadphones\nwait 1";
		/// <summary>
		/// Assertions match this as a prefix, so show lines for nested objects such as
		/// SongName/Title are counted too.
		/// </summary>
		const string Popup = "Popups/RecordEndPopup/FullScreenPopup";

		/// <summary>The lines `show` printed for paths starting with path, in order.</summary>
		static string[] Shown(string output, string path)
		{
			// Trimming '\r' lets the comparison work with either line ending; an ordinal prefix
			// match keeps the lines in the order they were printed.
			return output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(path, StringComparison.Ordinal)).ToArray();
		}

		[Fact]
		public void StartRunsTheSplashThenTheHeadphonesHintClosesOnItsButtonAndTheKitIsThere()
		{
			var run = new PlayerRun();
			// The splash is still up at 3 s and gone at 5 s. The headphones pop-up is still open
			// at 5 s and closes only when CloseHeadphones is tapped.
			string output = run.Run("wait 3", "show Splash/Container", "show HeadphonesPopup/FullScreenPopup",
				"wait 2", "show Splash/Container", "show HeadphonesPopup/FullScreenPopup",
				"tap CloseHeadphones", "wait 1", "show HeadphonesPopup/FullScreenPopup", "show HeadphonesPopup/Background",
				"show Drums/Drum_Kick", "show Drums/Drum_SnareDrum", "show Drums/Drum_HiHat", "show Drums/Pedal_HiHat",
				"show Drums/Drum_Crash", "show UILeftPanel/RecordingPanel");

			// The Background line is inactive after the close, and the pads and recording panel
			// appear under Game/.
			Assert.Equal(new[] { "Splash/Container active", "Splash/Container inactive" }, Shown(output, "Splash/"));
			Assert.Equal(new[]
			{
				"Popups/HeadphonesPopup/FullScreenPopup active",
				"Popups/HeadphonesPopup/FullScreenPopup active",
				"Popups/HeadphonesPopup/FullScreenPopup inactive",
				"Popups/HeadphonesPopup/Background inactive",
			}, Shown(output, "Popups/HeadphonesPopup"));
			Assert.Equal(new[]
			{
				"Game/Drums/Drum_Kick active", "Game/Drums/Drum_SnareDrum active", "Game/Drums/Drum_HiHat active",
				"Game/Drums/Pedal_HiHat active", "Game/Drums/Drum_Crash active", "Game/UILeftPanel/RecordingPanel active",
			}, Shown(output, "Game/"));
		}

		[Fact]
		public void PadsPlayTheirSoundAtPadTimesMasterVolumeHiHatFollowsItsToggleAndRimShotNeedsTheSetting()
		{
			var run = new PlayerRun();
			// The same snare tap at 1.5 0.5 gives a plain snare before UIRimShotButton is tapped
			// and a rim shot after it. A master volume of 0.5 and a kick pad volume of 0.6 give
			// the expected kick volume of 0.3.
			run.Run(Start,
				"tap Drum_Kick", "tap Drum_SnareDrum 1.5 0.5", "tap Drum_HiHat", "tap Pedal_HiHat",
				"tap ToggleHiHat", "tap Drum_HiHat", "tap Pedal_HiHat",
				"tap MainMenu", "tap UIMainVolumeButton", "slide MasterVolumeSlider 0.5",
				"tap AdvancedVolume", "slide Drum_Kick/VolumeContainer/VolumeSlider 0.6", "tap AdvVolClose",
				"tap UISettingsButton", "tap UIRimShotButton", "tap MainMenu",
				"tap Drum_Kick", "tap Drum_SnareDrum", "tap Drum_SnareDrum 1.5 0.5");

			// The first six sounds are at full volume. Closed hi-hat forms appear only after
			// ToggleHiHat is tapped.
			Assert.Equal(new[]
			{
				("Kick", 1f), ("Snare drum", 1f), ("Hi-hat open", 1f), ("Hi-hat pedal open", 1f),
				("Hi-hat closed", 1f), ("Hi-hat pedal closed", 1f),
				("Kick", 0.3f), ("Snare drum", 0.5f), ("Rimshot", 0.5f),
			}, run.Sounds().Select(s => (s.clip, s.volume)));
		}

		[Fact]
		public void RecordingIsSavedUnderAValidNewNameAndCancelAsksBeforeItDiscards()
		{
			var run = new PlayerRun();
			// Saving is tried with an empty name, an 18-character name, a name containing '/', and
			// then Beat, which saves. A second recording runs past 240 s, and saving it as Beat is
			// refused as a duplicate. Cancel opens the discard prompt, ConfirmCancel only hides
			// the prompt, and ConfirmOk discards the recording and closes the pop-up.
			string output = run.Run(Start,
				"tap UIRecordingButton", "wait 0.5", "tap Drum_Kick", "tap Drum_SnareDrum", "wait 1", "tap UIRecordingButton", "wait 1",
				"tap Ok", "show SongName/Title",
				"type InputField EighteenCharacters", "tap Ok", "show SongName/Title",
				"type InputField a/b", "tap Ok", "wait 1", "show SongName/Title",
				"type InputField Beat", "tap Ok", "wait 1", "show " + Popup,
				"tap UIRecordingButton", "tap Drum_Kick", "wait 241", "show UIRecordingButton",
				"type InputField Beat", "tap Ok", "show SongName/Title",
				"tap Cancel", "show " + Popup, "show ConfirmObject/Title",
				"tap ConfirmCancel", "show RecordEndPopup/FullScreenPopup/ConfirmObject",
				"tap Cancel", "tap ConfirmOk", "wait 1", "show " + Popup,
				"tap MainMenu", "tap UIRecordedListButton", "wait 0.5", "show Content/Beat/SongName");

			Assert.Equal(new[]
			{
				Popup + "/SongName/Title active Text=\"Enter song name\"",
				Popup + "/SongName/Title active Text=\"Too long name\"",
				Popup + "/SongName/Title active Text=\"Save failed. The file name is not valid\"",
				Popup + " inactive",
				Popup + "/SongName/Title active Text=\"That name already exist\"",
				Popup + " active",
				Popup + "/ConfirmObject/Title active Text=\"Discard this recording?\"",
				Popup + "/ConfirmObject inactive",
				Popup + " inactive",
			}, Shown(output, Popup));
			// Only the first Beat reaches disk, so "File saved" is printed once.
			Assert.Single(Shown(output, "File saved"));
			// The second recording ended by the 240 s cap: the pop-up is open and the record button is off.
			Assert.Contains("UIRecordingButton active IsActive=false", output);
			// The rejected names leave no files behind: DrumSongs under the data path holds just
			// Beat.data.
			Assert.Equal(new[] { "Beat.data" }, Directory.GetFiles(Path.Combine(run.DataPath, "DrumSongs")).Select(Path.GetFileName));
			Assert.Contains("Content/Beat/SongName active Text=\"Beat\"", output);
		}

		[Fact]
		public void RecordedSongIsListedReplaysItsHitsWithTheirSpacingAndIsDeletedAfterConfirming()
		{
			var record = new PlayerRun();
			record.Run(Start, "tap UIRecordingButton", "wait 0.5", "tap Drum_Kick", "wait 1", "tap Drum_HiHat", "wait 0.5",
				"tap Drum_SnareDrum", "wait 0.3", "tap UIRecordingButton", "type InputField My song", "tap Ok", "wait 1");
			// The hit times from the recording run, used below to compare the spacing on playback.
			var recorded = record.Sounds();

			// A second run on the same data: the song is kept, as after a restart.
			var run = new PlayerRun(record.DataPath);
			string output = run.Run(Start, "tap MainMenu", "tap UIRecordedListButton", "wait 0.5",
				"show Content/My song/SongName", "show Content/My song/SongTime", "show NoRecordedSongs",
				"tap My song/Play", "wait 1.2", "show RecordingPanel/Canvas/Time", "show UIPlayButton",
				"wait 1", "show RecordingPanel/Canvas/Time", "show UIPlayButton",
				"tap MainMenu", "tap UIRecordedListButton", "wait 0.5", "tap My song/Delete",
				"show RecordedList/Canvas/ConfirmObject", "show Content/My song",
				"tap ConfirmDeleteSong", "wait 0.5", "show Content/My song", "show NoRecordedSongs");

			Assert.Contains("Content/My song/SongName active Text=\"My song\"", output);
			// The waits between the two record taps add up to 2.3 s, and the list shows 00:02.
			Assert.Contains("Content/My song/SongTime active Text=\"00:02\"", output);
			var played = run.Sounds();
			Assert.Equal(new[] { "Kick", "Hi-hat open", "Snare drum" }, played.Select(s => s.clip));
			// Only the gaps between hits are compared, within 0.05 s; the absolute times differ
			// because playback starts later in the run.
			for (int i = 1; i < 3; i++)
				Assert.Equal(recorded[i].time - recorded[i - 1].time, played[i].time - played[i - 1].time, 0.05f);
			// At 1.2 s into playback the time reads 00:01. By 2.2 s the song has ended, the time
			// reads 00:00, and the play button is off.
			Assert.Equal(new[]
			{
				"Game/UILeftPanel/RecordingPanel/Canvas/Time active Text=\"00:01\"",
				"Game/UILeftPanel/RecordingPanel/UIPlayButton active IsActive=true",
				"Game/UILeftPanel/RecordingPanel/Canvas/Time active Text=\"00:00\"",
				"Game/UILeftPanel/RecordingPanel/UIPlayButton active IsActive=false",
			}, Shown(output, "Game/UILeftPanel/RecordingPanel"));

			string list = "MainMenu/UIMainMenu/UIRecordedListButton/RecordedList/Canvas/";
			// The song's own child lines are filtered out. The prompt is open while the song is
			// still listed, and "No recorded songs" appears only after the deletion.
			Assert.Equal(new[]
			{
				list + "NoRecordedSongs inactive Text=\"No recorded songs\"",
				list + "ConfirmObject active",
				list + "Panel/List/Viewport/Content/My song active",
				list + "NoRecordedSongs active Text=\"No recorded songs\"",
			}, Shown(output, list).Where(l => !l.Contains("/My song/")));
			// show prints "no object" when the path no longer exists, which proves the list entry
			// was removed.
			Assert.Contains("no object Content/My song", output);
			Assert.Empty(Directory.GetFiles(Path.Combine(run.DataPath, "DrumSongs")));
			// Deleting removes both the song file and its entry in the saved PlayerPrefs.
			Assert.DoesNotContain("My song", File.ReadAllText(Path.Combine(run.DataPath, "PlayerPrefs.json")));
		}
	}
}
