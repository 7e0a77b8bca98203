using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mode, demo song, auto-drummer and metronome jobs, each run through the Player as its own
	/// process, and the metronome's tempo names and meter switching.
	/// </summary>
	public class ModesAndMetronomeJobTests
	{
		const string Start = "wait 5\ntap CloseHeadphones";
		const string MetronomeOn = "tap MainMenu\ntap UISettingsButton\ntap UIMetronomeButton\ntap MainMenu";

		/// <summary>The value of each `show` line whose path ends with name (its state, or the group asked for).</summary>
		static string[] Shown(string output, string name, string valuePattern = "(active|inactive)")
		{
			return Regex.Matches(output, "^(?:.*/)?" + Regex.Escape(name) + " " + valuePattern + "\\r?$", RegexOptions.Multiline)
				.Select(m => m.Groups[1].Value).ToArray();
		}

		/// <summary>The sounds printed between one `show` line and the next: segment i ends at the i-th show line.</summary>
		static List<List<(float time, string clip)>> SoundsBetweenShows(string output)
		{
			var segments = new List<List<(float, string)>> { new List<(float, string)>() };
			foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r')))
			{
				Match sound = Regex.Match(line, @"^\[audio ([0-9.]+)\] (.+) [0-9.]+$");
				if (sound.Success)
					segments.Last().Add((float.Parse(sound.Groups[1].Value, CultureInfo.InvariantCulture), sound.Groups[2].Value));
				else if (Regex.IsMatch(line, @"^[\w ]+/\S+ (active|inactive)( |$)"))
					segments.Add(new List<(float, string)>());
			}
			return segments;
		}

		static float[] Gaps(List<(float time, string clip)> sounds)
		{
			return sounds.Skip(1).Select((s, i) => s.time - sounds[i].time).ToArray();
		}

		[Fact]
		public void ModePanelAndModeChangeButtonSwitchTheModeAndTheLeftPanelFollows()
		{
			string[] leftPanel = { "show ModeInfo/FreePlay", "show ModeInfo/DemoSong", "show ModeInfo/AutoDrummer",
				"show UIRecordingButton", "show UIPlayButton", "show UITrackListButton" };
			string[] modePanel = { "show UIFreePlayButton", "show UIDemoSongButton", "show UIAutoDrummerButton" };
			var script = new List<string> { Start };
			script.AddRange(leftPanel);
			script.Add("tap MainMenu\ntap UIModeButton");
			foreach (string button in new[] { "UIDemoSongButton", "UIAutoDrummerButton", "UIFreePlayButton" })
			{
				script.Add("tap " + button);
				script.AddRange(modePanel);
				script.AddRange(leftPanel);
			}
			script.Add("tap MainMenu");
			for (int i = 0; i < 3; i++)
			{
				script.Add("tap ModeChange");
				script.AddRange(leftPanel);
			}
			string output = new PlayerRun().Run(script.ToArray());

			// The left panel's objects shown active, a step at a time.
			var shown = Regex.Matches(output, @"^Game/UILeftPanel/\S*?(\w+) (active|inactive)", RegexOptions.Multiline);
			string[] steps = shown.Select((m, i) => (m, i)).GroupBy(x => x.i / leftPanel.Length)
				.Select(g => string.Join(" ", g.Where(x => x.m.Groups[2].Value == "active").Select(x => x.m.Groups[1].Value))).ToArray();
			const string Free = "FreePlay UIRecordingButton UIPlayButton UITrackListButton";
			const string Demo = "DemoSong UIPlayButton";
			const string Auto = "AutoDrummer UIRecordingButton UITrackListButton";
			Assert.Equal(new[] { Free, Demo, Auto, Free, Demo, Auto, Free }, steps);
			Assert.Equal(new[] { "UIDemoSongButton", "UIAutoDrummerButton", "UIFreePlayButton" },
				Regex.Matches(output, @"^MainMenu/\S*/(\w+) active IsActive=true", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
		}

		[Fact]
		public void DemoSongPlaysItsBackingTrackAndDrivesTheHiHatFromDemoMidUntilStopped()
		{
			// Demo.mid at 120 bpm: closed hi-hat in bar 1 (0-2 s), open in bar 2 (2-4 s), closed in bar 3.
			var run = new PlayerRun();
			string output = run.Run(Start, "tap ModeChange", "tap UIPlayButton", "show UIPlayButton",
				"wait 1", "show Drum_HiHat/Sprite/Open", "wait 2", "show Drum_HiHat/Sprite/Open",
				"tap UIPlayButton", "show UIPlayButton", "wait 7", "show Drum_HiHat/Sprite/Open");

			Assert.Equal(new[] { "inactive", "active", "active" }, Shown(output, "Drum_HiHat/Sprite/Open"));
			Assert.Equal(new[] { "true", "false" }, Shown(output, "UIPlayButton", "active IsActive=(\\w+)"));
			// The backing track holds the drums: it plays once, at the tap, and the pads make no sound.
			Assert.Equal("Demo", Assert.Single(run.Sounds()).clip);
			Assert.InRange(run.Sounds()[0].time, 5f, 5.2f);
		}

		[Fact]
		public void AutoDrummerLoopsRiff1ByItselfOnActivePadsTapMutesMuteAllAndTheMenuPauses()
		{
			string output = new PlayerRun().Run(Start,
				"tap MainMenu", "tap UISettingsButton", "tap UIAutomatButton", "tap MainMenu",
				"tap ModeChange", "tap ModeChange", "wait 6.5",
				"show Drum_Kick", "tap Drum_Kick", "wait 4", "show UIMainMenu", "tap MainMenu", "wait 3",
				"show UIMainMenu", "tap MainMenu", "wait 2", "show (Un)MuteAll", "tap (Un)MuteAll", "wait 2",
				"show (Un)MuteAll", "tap (Un)MuteAll", "wait 3");
			var segments = SoundsBetweenShows(output);
			Func<int, string> clips = i => string.Join(" ", segments[i].Select(s => s.clip).Distinct().OrderBy(c => c));

			// Riff1.mid starts 2 s after the mode change: closed hi-hat every eighth, kick on 1 and 3, snare on 2 and 4.
			var riff = segments[0];
			Assert.Equal("Hi-hat closed Kick Snare drum", clips(0));
			float start = riff[0].time;
			Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1f }, riff.Where(s => s.clip == "Hi-hat closed").Take(5).Select(s => MathF.Round((s.time - start) * 4) / 4));
			Assert.Equal(new[] { 0f, 1f }, riff.Where(s => s.clip == "Kick").Take(2).Select(s => MathF.Round(s.time - start, 1)));
			Assert.Equal(new[] { 0.5f, 1.5f }, riff.Where(s => s.clip == "Snare drum").Take(2).Select(s => MathF.Round(s.time - start, 1)));
			Assert.True(riff.Count(s => s.clip == "Kick") > 4, "the 2-bar riff (4 kicks) loops");

			Assert.Equal("Hi-hat closed Snare drum", clips(1));   // the tapped kick is muted
			Assert.Equal("", clips(2));                           // the menu open pauses the riff
			Assert.Equal("Hi-hat closed Snare drum", clips(3));   // closing it resumes
			Assert.Equal("Hi-hat closed Kick Snare drum", clips(4)); // (un)mute-all: every pad on
			Assert.Equal("", clips(5));                           // again: every pad muted
		}

		[Fact]
		public void MetronomeOpensFromSettingsClicksAtTheTempoWithAccentsTapTempoChangesItThenStopsAndCloses()
		{
			var run = new PlayerRun();
			// Play and stop while the panel still opens: the opening finishes, so close works at the end.
			string output = run.Run(Start, "show metronomeOFF", MetronomeOn, "tap metronomeOFF", "wait 0.8", "tap play", "tap play", "wait 2.2",
				"show BackgroundCollider", "show tempoName_Txt",
				"tap frame_metrumUp", "tap frame_metrumUp", "tap play", "wait 4.2", "show metrumUp_txt",
				"tap tap_button", "wait 0.4", "tap tap_button", "wait 0.4", "tap tap_button", "wait 0.4", "tap tap_button",
				"show tempoName_Txt", "wait 3", "show tempoValue_txt", "tap play", "show play", "tap play", "wait 1", "show play",
				"tap arrow_down_metrumUp", "tap arrow_down_metrumUp", "wait 1.5", "show metrumUp_txt", "wait 2", "show metrumUp_txt",
				"tap play", "show play", "wait 3", "tap close", "wait 3", "show BackgroundCollider");
			var segments = SoundsBetweenShows(output);

			Assert.Equal(new[] { "inactive" }, Shown(output, "metronomeOFF"));
			Assert.Equal(new[] { "active", "inactive" }, Shown(output, "BackgroundCollider"));
			Assert.Equal(new[] { "Lento", "Allegro" }, Shown(output, "tempoName_Txt", "active Text=\"(\\w+)\""));
			Assert.Equal(new[] { "4", "2", "2" }, Shown(output, "metrumUp_txt", "active Text=\"(\\w+)\""));   // two meter taps: 4/4; two arrow taps down: 2/4
			Assert.Equal(new[] { "133" }, Shown(output, "tempoValue_txt", "active Text=\"(\\w+)\""));

			// Tempo 60 in 4/4: a click a second, strong accent on 1, weak on 3.
			var at60 = segments[3];
			Assert.Equal(new[] { "AkcentMClass", "ClassMet", "AkcentSClass", "ClassMet", "AkcentMClass" }, at60.Select(s => s.clip));
			Assert.All(Gaps(at60), gap => Assert.InRange(gap, 0.97f, 1.02f));
			// Taps 0.45 s apart give 133 bpm, every one of them: the clicks restart at once, 60/133 s apart.
			var at133 = segments[4].Concat(segments[5]).ToList();
			Assert.True(at133.Count >= 6, string.Join(", ", at133));
			Assert.All(Gaps(at133), gap => Assert.InRange(gap, 60f / 133 - 0.02f, 60f / 133 + 0.02f));
			// Play after a stop starts on the bar's first beat.
			Assert.Equal(new[] { "AkcentMClass", "ClassMet", "AkcentSClass" }, segments[7].Select(s => s.clip));
			// Down to 3/4, then at once to 2/4 while playing: one restart, no doubled click, and every second click is the accent.
			Assert.All(Gaps(segments[8]), gap => Assert.True(gap > 0.3f, string.Join(", ", segments[8])));
			string[] inTwoFour = segments[9].Select(s => s.clip).ToArray();
			Assert.Equal(new[] { "AkcentMClass", "ClassMet" }, inTwoFour.Take(2).OrderBy(c => c));
			Assert.Equal(inTwoFour.Skip(2), inTwoFour.SkipLast(2));
			Assert.Empty(segments[11].Concat(segments[12]));   // after the stop
		}

		[Fact]
		public void TempoNamesChangeAtTheirBandEdgesAndMeterButtonsCycleTheCounterAndAccentLabel()
		{
			var names = new (int tempo, string name)[]
			{
				(20, "Larghissimo "), (24, "Larghissimo "), (25, "Grave"), (45, "Grave"), (46, "Lento"), (60, "Lento"),
				(61, "Larghetto"), (66, "Larghetto"), (67, "Adagio"), (76, "Adagio"), (77, "Andante"), (108, "Andante"),
				(109, "Moderato"), (120, "Moderato"), (121, "Allegro"), (168, "Allegro"), (169, "Presto"), (200, "Presto"),
				(201, "Prestissimo"), (240, "Prestissimo"),
			};
			string[] meterTaps = { "frame_metrumUp", "frame_metrumUp", "frame_metrumUp", "frame_metrumUp", "frame_metrumUp",
				"frame_metrumDown", "frame_metrumUp", "frame_metrumUp", "frame_metrumUp", "frame_metrumUp", "frame_metrumUp",
				"frame_metrumDown" };
			var script = new List<string> { Start, MetronomeOn };
			script.AddRange(names.Select(n => "slide SliderTempo " + n.tempo + "\nshow tempoName_Txt"));
			const string Show = "\nshow metrumUp_txt\nshow metrumDown_txt\nshow metrum5_txt", Reopen = "tap metronomeOFF\nwait 3" + Show;
			script.AddRange(meterTaps.Select(t => "tap " + t + Show));
			script.Add(Reopen);
			script.AddRange(new[] { "arrow_up_metrumDown", "frame_metrumUp", "arrow_down_metrumDown" }.Select(t => "tap " + t + Show));
			script.Add("tap close\nwait 3\n" + Reopen);
			string output = new PlayerRun().Run(script.ToArray());

			Assert.Equal(names.Select(n => n.name), Shown(output, "tempoName_Txt", "active Text=\"([^\"]*)\""));
			string[] meters = Regex.Matches(output, "metrumUp_txt active Text=\"(\\d)\"\\r?\\n.*Text=\"(\\d)\"\\r?\\n.*Text=\"([^\"]*)\"")
				.Select(m => m.Groups[1].Value + "/" + m.Groups[2].Value + m.Groups[3].Value).ToArray();
			// Up cycles 2, 3, 4, 5 (2+3), 5 (3+2) and wraps in x/4; x/8 adds 6; back to x/4 from 6 (frame or arrow) gives
			// 5 (3+2), and so does the metronome opened again.
			Assert.Equal(new[] { "3/4", "4/4", "5/4(2+3)", "5/4(3+2)", "2/4", "2/8", "3/8", "4/8", "5/8(2+3)", "5/8(3+2)", "6/8", "5/4(3+2)",
				"5/4(3+2)", "5/8(3+2)", "6/8", "5/4(3+2)", "5/4(3+2)" }, meters);
		}
	}
}
