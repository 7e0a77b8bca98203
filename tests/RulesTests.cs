/*
 * Calls the game's rules directly in this process. It checks the defaults and the reset on bad
 * data in Settings and MetronomeSettings, their static change events, the song list kept in
 * PlayerPrefs, the recorder's delays between hits, and how MIDI notes map to pads. The engine's
 * static state, such as PlayerPrefs, Screen and the PlayerLoop clock, is shared, so the class sits
 * in the "engine" collection and xUnit runs its tests one after another. Event handlers are
 * removed in finally blocks, so a failing test leaves no handler behind for the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torvotor.Metronome;
using Torvotor.Percussion.Utils;
using Torvotor.Utils.Extensions;
using UnityEngine;
using Xunit;
using Names = Settings.SettingsValuesNames;
using MetNames = Torvotor.Metronome.MetronomeSettings.SettingsValuesNames;

namespace Game.Tests
{
	/// <summary>
	/// The rules the jobs rest on, called directly in this process. They share the engine's static
	/// state, so they run one at a time.
	/// </summary>
	[Collection("engine")]
	public class RulesTests
	{
		static RulesTests()
		{
			// Runs once, before the first test of this class, so anything these tests store goes
			// into a new temporary folder.
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("drums-rules-").FullName);
		}

		[Fact]
		public void SettingsGettersFallBackToDefaultsOnMissingBadOrShortData()
		{
			var settings = new Settings();
			Assert.Equal(1f, settings.GetFloatValue(Names.MasterVolume));
			Assert.True(settings.GetBoolValue(Names.ToggleHiHat));
			Assert.Equal(60, settings.GetIntValue(Names.MetronomeTempo));
			Assert.Equal(Settings.GameMode.FreePlay, settings.GetGameModeValue(Names.GameMode));

			// One unreadable entry answers 0 and resets every option.
			settings.SetValue(Names.Vibrations, true);
			settings.SetValue(Names.MetronomeTempo, 90);
			settings.values[(int)Names.MasterVolume] = "loud";
			Assert.Equal(0f, settings.GetFloatValue(Names.MasterVolume));
			Assert.False(settings.GetBoolValue(Names.Vibrations));
			Assert.Equal(60, settings.GetIntValue(Names.MetronomeTempo));

			// A mode name that is not in the enum falls back to FreePlay.
			settings.values[(int)Names.GameMode] = "Jazz";
			Assert.Equal(Settings.GameMode.FreePlay, settings.GetGameModeValue(Names.GameMode));

			// A short array (saved by an older version) is reset by every getter.
			settings.values = new string[3];
			Assert.Equal(1f, settings.GetFloatValue(Names.BackgroundVolume));
			settings.values = new string[3];
			Assert.True(settings.GetBoolValue(Names.Headphones));

			settings.ResetSettings();
			settings.SetDrumsVolumeValue(0.3f, 16);
			Assert.Equal(0.3f, settings.GetDrumsVolumeValue(16));
			// Reading index 17 answers 0 and resets every value, so index 16 then reads the
			// default 1 instead of the 0.3 just set.
			Assert.Equal(0f, settings.GetDrumsVolumeValue(17));
			Assert.Equal(1f, settings.GetDrumsVolumeValue(16));
		}

		[Fact]
		public void SettingsRaiseTheirOwnEventsOnlyForTheirValues()
		{
			var settings = new Settings();
			settings.ResetSettings();
			var raised = new List<string>();
			Settings.SettingsChange disabled = () => raised.Add("ads"), volume = () => raised.Add("volume"), hiHat = () => raised.Add("hihat");
			Settings.OnDisabledAds += disabled;
			Settings.OnBackgroundVolumeChanged += volume;
			Settings.OnToggleHiHat += hiHat;
			try
			{
				// DisableAds is written twice but raises one event. MasterVolume raises
				// OnBackgroundVolumeChanged. Vibrations and SleepTimeout raise none of the three.
				settings.SetValue(Names.DisableAds, false);
				settings.SetValue(Names.DisableAds, true);
				settings.SetValue(Names.MasterVolume, 0.5f);
				settings.SetValue(Names.ToggleHiHat, false);
				settings.SetValue(Names.Vibrations, true);
				settings.SetValue(Names.SleepTimeout, false);
			}
			finally
			{
				// The events are static, so a handler left subscribed would fire during later
				// tests.
				Settings.OnDisabledAds -= disabled;
				Settings.OnBackgroundVolumeChanged -= volume;
				Settings.OnToggleHiHat -= hiHat;
			}
			Assert.Equal(new[] { "ads", "volume", "hihat" }, raised);
			// Writing false to SleepTimeout sets the screen to never sleep.
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		}

		[Fact]
		public void SongsManagerFindsAndRemovesTheFirstSongOfANameAndKeepsTheListInPlayerPrefs()
		{
			var manager = new SongsManager();
			var hits = new List<Drum> { new Drum(2, true, 0.25f), new Drum(3, 0.5f, false) };
			manager.AddSong(new Song("Beat", hits, 3));
			manager.AddSong(new Song("Beat", new List<Drum>(), 1));
			manager.AddSong(new Song("Other", new List<Drum>(), 2));

			// With two songs named Beat, the first one added is returned (songTime 3). Names are
			// compared case-sensitively, so "beat" finds nothing.
			Assert.Equal(3, manager.GetSong("Beat").songTime);
			Assert.Null(manager.GetSong("beat"));

			// Only the first Beat is removed, and a name that is not listed is ignored.
			manager.RemoveSong("Beat");
			manager.RemoveSong("Missing");
			Assert.Equal(new[] { "Beat", "Other" }, manager.songs.Select(s => s.songName));

			// The list stored in PlayerPrefs already matches, without any call to Save.
			var stored = SongsManager.PREFS_KEY.LoadFromPlayerPrefs<List<Song>>();
			Assert.Equal(new[] { "Beat", "Other" }, stored.Select(s => s.songName));
			manager.RemoveSong(manager.GetSong("Other"));
			// Changing a song's DrumList in place is stored only after Save is called.
			manager.songs[0].DrumList.AddRange(hits);
			manager.Save();
			var drums = SongsManager.PREFS_KEY.LoadFromPlayerPrefs<List<Song>>().Single().DrumList;
			// The argument order picks the constructor: (number, rimShot, time) or (number, time,
			// openHiHat). Both forms survive the round trip.
			Assert.True(drums[0].RimShot);
			Assert.Equal(0.25f, drums[0].TimeStamp);
			Assert.False(drums[1].OpenHiHat);
			Assert.Equal(3, drums[1].DrumNumber);
		}

		[Fact]
		public void PlayerPrefsLoadGivesNullForMissingOrUnreadableText()
		{
			// A missing key and truncated XML both give null.
			Assert.Null("NothingStored".LoadFromPlayerPrefs<Settings>());
			PlayerPrefs.SetString("Garbage", "<Settings><values>");
			Assert.Null("Garbage".LoadFromPlayerPrefs<Settings>());
		}

		[Fact]
		public void MetronomeSettingsKeepTheirValuesThroughPlayerPrefsAndResetOnBadData()
		{
			var settings = new MetronomeSettings();
			Assert.True(settings.GetBoolValue(MetNames.BeforemetOFFtap));
			Assert.Equal(4, settings.GetIntValue(MetNames.MetronomeMetrumDown));
			Assert.Equal(1f, settings.GetFloatValue(MetNames.MetronomeVolume));

			int changes = 0;
			MetronomeSettings.SettingsChange count = () => changes++;
			// Each SetValue raises the event once, whatever the value type, so four calls give
			// four changes.
			MetronomeSettings.OnSettingsChange += count;
			try
			{
				settings.SetValue(MetNames.OldmetOFFposition, new Vector3(1.5f, -2f, 0f));
				settings.SetValue(MetNames.MetronomeWhichSound, 2);
				settings.SetValue(MetNames.MetronomeVolume, 0.25f);
				settings.SetValue(MetNames.BeforemetOFFtap, false);
			}
			finally
			{
				MetronomeSettings.OnSettingsChange -= count;
			}
			Assert.Equal(4, changes);

			settings.SaveToPlayerPrefs("MetronomeSettings");
			var loaded = "MetronomeSettings".LoadFromPlayerPrefs<MetronomeSettings>();
			Assert.Equal(new Vector3(1.5f, -2f, 0f), loaded.GetVector3Value(MetNames.OldmetOFFposition));
			Assert.Equal(2, loaded.GetIntValue(MetNames.MetronomeWhichSound));
			Assert.Equal(0.25f, loaded.GetFloatValue(MetNames.MetronomeVolume));
			Assert.False(loaded.GetBoolValue(MetNames.BeforemetOFFtap));

			loaded.values[(int)MetNames.MetronomeMetrumDown] = "four";
			// The first read of the bad entry resets everything. The next read gives the default
			// 4, and MetronomeWhichSound falls from 2 back to 0.
			loaded.GetIntValue(MetNames.MetronomeMetrumDown);
			Assert.Equal(4, loaded.GetIntValue(MetNames.MetronomeMetrumDown));
			Assert.Equal(0, loaded.GetIntValue(MetNames.MetronomeWhichSound));
		}

		[Fact]
		public void RecordingKeepsTheDelayBetweenHitsAndTheSnareAndHiHatForms()
		{
			var recorder = new SongRecorder();
			recorder.KeyPressed(0);
			// 30 steps make 0.5 s, so one step is 1/60 s.
			for (int i = 0; i < 30; i++) PlayerLoop.Step();
			recorder.KeyPressedSnareDrum(2, true);
			for (int i = 0; i < 60; i++) PlayerLoop.Step();
			recorder.KeyPressedHiHat(3, false);
			recorder.KeyPressedHiHat(4, true);

			var hits = recorder.GetRecorderData();
			Assert.Equal(new[] { 0, 2, 3, 4 }, hits.Select(h => h.DrumNumber));
			// TimeStamp is the delay since the previous hit: 0.5 s after 30 steps, 1 s after 60,
			// and 0 for two hits with no step between them.
			Assert.Equal(0.5f, hits[1].TimeStamp, 2);
			// The snare's flag becomes RimShot, the hi-hat's flag becomes OpenHiHat, and the other
			// flag stays false.
			Assert.True(hits[1].RimShot);
			Assert.False(hits[1].OpenHiHat);
			Assert.Equal(1f, hits[2].TimeStamp, 2);
			Assert.False(hits[2].OpenHiHat);
			Assert.False(hits[2].RimShot);
			Assert.Equal(0f, hits[3].TimeStamp);
			Assert.True(hits[3].OpenHiHat);
		}

		[Fact]
		public void MidiNotesMapToPadsAndTheLastNoteOffEndsTheSong()
		{
			// Notes 36..53, then 60 (unmapped) at the end, a quarter note (0.5 s at 120 bpm) apart.
			var notes = Enumerable.Range(36, 18).Append(60).ToArray();
			Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources", "Audio"));
			// Written next to the test binaries under Resources, so Init can load it by the
			// relative path "Audio/NoteMap.mid".
			File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Audio", "NoteMap.mid"), Midi(notes));

			var player = new GameObject("MidiPlayer");
			player.AddComponent<AudioSource>();
			var midi = player.AddComponent<MidiPlayer>();
			midi.Init("Audio/NoteMap.mid");
			var drums = midi.GetDrumList();

			// Note 51 and unmapped notes keep the pad of the note before them.
			Assert.Equal(new[] { 0, 2, 3, 3, 3, 4, 4, 7, 8, 5, 6, 10, 9, 12, 11, 11, 1, 13, 13, -1 }, drums.Select(d => d.DrumNumber));
			Assert.Equal(new[] { 39, 41 }, notes.Where((n, i) => !drums[i].OpenHiHat));
			// The fifth note comes 4 quarters after the first: 4 × 0.5 s = 2 s.
			Assert.Equal(2f, drums[4].TimeStamp, 3);
			// Note 60 starts 18 quarters after the first note (9 s) and is held a sixteenth (0.125
			// s), so the end entry falls at its Note_Off, 9.125 s.
			Assert.Equal(9.125f, drums.Last().TimeStamp, 3);

			// Notes with no Note_Off: the song ends with its last note, not at the end marker of the file before.
			File.WriteAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Audio", "NoNoteOff.mid"), Midi(new[] { 36, 37 }, false));
			midi.Init("Audio/NoNoteOff.mid");
			drums = midi.GetDrumList();
			// Without Note_Offs the end entry still comes last, but at or before the time of the
			// last note.
			Assert.Equal(new[] { 0, 2, -1 }, drums.Select(d => d.DrumNumber));
			Assert.True(drums[2].TimeStamp <= drums[1].TimeStamp);
		}

		/// <summary>A one-track MIDI file at 120 bpm: each note a quarter apart, held a sixteenth (or never let go).</summary>
		static byte[] Midi(int[] notes, bool noteOffs = true)
		{
			var track = new List<byte>();
			for (int i = 0; i < notes.Length; i++)
			{
				// The first note has a zero delta. Without note-offs, each later note's delta is
				// the only delta before it, so that delta alone holds the whole spacing.
				track.AddRange(i == 0 ? new byte[] { 0 } : noteOffs ? new byte[] { 0x82, 0x68 } : new byte[] { 0x83, 0x60 });
				track.AddRange(new byte[] { 0x99, (byte)notes[i], 100 });
				if (noteOffs)
					track.AddRange(new byte[] { 0x78, 0x89, (byte)notes[i], 0 });
			}
			// Closes the track with its end marker.
			track.AddRange(new byte[] { 0, 0xFF, 0x2F, 0 });
			var file = new List<byte> { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 0, 0, 1, 0x01, 0xE0 };
			// The length goes into the two low bytes only, so the track must stay under 65536
			// bytes.
			file.AddRange(new byte[] { (byte)'M', (byte)'T', (byte)'r', (byte)'k', 0, 0, (byte)(track.Count >> 8), (byte)track.Count });
			file.AddRange(track);
			return file.ToArray();
		}
	}
}
