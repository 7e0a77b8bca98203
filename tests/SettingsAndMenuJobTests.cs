using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The settings panel, the volume panels, the background arrangements and the menu with its back
	/// key, each played through the Player as its own process.
	/// </summary>
	public class SettingsAndMenuJobTests
	{
		static readonly string[] Toggles = { "Vibrations", "RimShot", "Metronome", "Automat", "DrumsName", "Effects", "SongNames", "SleepTimeout", "Headphones" };

		static readonly (string button, string panel)[] Panels =
		{
			("UISettingsButton", "SettingsPanel"), ("UIModeButton", "ModePanel"), ("UIMainVolumeButton", "UIMainVolumeButton/VolumeContainer"),
			("UIAudioBackgroundButton", "ChooseAudioBackground"), ("UIRecordedListButton", "RecordedList"), ("UIInfoButton", "InfoPanel"),
		};

		[Fact]
		public void EachSettingsToggleChangesWhatItGovernsAndIsKeptAfterARestart()
		{
			string[] shows = { "show Metronome", "show Drum_SnareDrum/Sprite/RimShot", "show Drum_Kick/Name", "show RecordingPanel/Canvas/SongName" };
			var first = new PlayerRun();
			string output = first.Run(new[] { "wait 5", "tap CloseHeadphones", "tap Drum_Kick" }.Concat(shows)
				.Concat(new[] { "tap MainMenu", "tap UISettingsButton" }).Concat(Toggles.Select(t => "tap UI" + t + "Button"))
				.Concat(new[] { "tap MainMenu", "tap Drum_Kick" }).Concat(shows).ToArray());

			// Off before the taps, on after them; only the second kick vibrates.
			Assert.Single(Regex.Matches(output, @"^\[vibrate\]", RegexOptions.Multiline));
			foreach (string path in new[] { "Main Camera/Metronome", "Drums/Drum_SnareDrum/Sprite/RimShot", "Drums/Drum_Kick/Name", "RecordingPanel/Canvas/SongName" })
			{
				Assert.Contains(path + " inactive", output);
				Assert.Contains(path + " active", output);
			}

			// The second start: no headphones hint, and everything as it was left.
			var second = new PlayerRun(first.DataPath);
			output = second.Run(new[] { "wait 5", "show HeadphonesPopup", "tap Drum_Kick" }.Concat(shows)
				.Concat(new[] { "tap MainMenu", "tap UISettingsButton" }).Concat(Toggles.Select(t => "show UI" + t + "Button"))
				.Concat(new[] { "tap UIModeButton", "tap UIAutoDrummerButton", "tap MainMenu", "wait 2" }).ToArray());
			Assert.Contains("Popups/HeadphonesPopup inactive", output);
			Assert.Contains("[vibrate]", output);
			Assert.Contains("Main Camera/Metronome active", output);
			Assert.Contains("Drums/Drum_SnareDrum/Sprite/RimShot active", output);
			Assert.Contains("Drums/Drum_Kick/Name active", output);
			Assert.Contains("RecordingPanel/Canvas/SongName active", output);
			Assert.Equal(new[] { "true", "true", "true", "true", "true", "false", "true", "true", "false" },
				Toggles.Select(t => Regex.Match(output, "UI" + t + @"Button active IsActive=(\w+)").Groups[1].Value));
			// With Automat kept on, the auto-drummer's pads start active and its loop is heard.
			Assert.Contains("[audio", second.After("OnGameModeChange"));
		}

		[Fact]
		public void VolumeSlidersSetMasterBackgroundAndOnePadVolumeKeptAfterARestart()
		{
			var first = new PlayerRun();
			string output = first.Run("wait 5", "tap CloseHeadphones", "tap MainMenu", "tap UIMainVolumeButton",
				"slide MasterVolumeSlider 0.5", "slide AudioBackgroundSlider 0.3", "tap AdvancedVolume", "show MainMenu",
				"slide Drum_Kick/VolumeContainer/VolumeSlider 0.4", "key escape", "show AdvancedVolumeObject", "show Drum_Kick/VolumeContainer", "show MainMenu");
			// Advanced volume hides the menu; the back key closes it and brings the menu back.
			Assert.Matches(@"^MainMenu inactive\r?\n(.*\r?\n)*Game/Drums/AdvancedVolumeObject inactive\r?\nGame/Drums/Drum_Kick/VolumeContainer inactive\r?\nMainMenu active", output);

			var second = new PlayerRun(first.DataPath);
			second.Run("wait 5", "tap CloseHeadphones", "tap Drum_Kick", "tap Drum_SnareDrum", "tap MainMenu", "tap UIMainVolumeButton",
				"show MasterVolumeSlider", "show AudioBackgroundSlider");
			// Kick: its own 0.4 × master 0.5; the snare keeps its own 1 × master 0.5.
			Assert.Equal(new[] { ("Kick", 0.2f), ("Snare drum", 0.5f) }, second.Sounds().Select(s => (s.clip, s.volume)));
			Assert.Contains("MasterVolumeSlider active Slider=0.5", second.Output);
			Assert.Contains("AudioBackgroundSlider active Slider=0.3", second.Output);
		}

		[Fact]
		public void ChoosingABackgroundArrangementPlaysItAtTheBackgroundVolume()
		{
			var first = new PlayerRun();
			first.Run("wait 5", "tap CloseHeadphones", "tap MainMenu", "tap UIMainVolumeButton", "slide AudioBackgroundSlider 0.3");
			// After a restart only the choice itself can bring the kept volume to the arrangement.
			var run = new PlayerRun(first.DataPath);
			run.Run("wait 5", "tap CloseHeadphones", "tap MainMenu", "tap UIAudioBackgroundButton", "show KeepItReal/Title", "tap KeepItReal", "tap LineOfFire");
			Assert.Contains("ChooseAudioBackground/Canvas/KeepItReal/Title active Text=\"Keep It Real\"", run.Output);
			Assert.Equal(new[] { ("KeepItReal", 0.3f), ("LineOfFire", 0.3f) }, run.Sounds().Select(s => (s.clip, s.volume)));
		}

		[Fact]
		public void MenuPanelsOpenAloneTheBackKeyClosesTheTopLayerAndTheExitPopupQuitsOrHides()
		{
			var commands = new List<string> { "wait 5", "tap CloseHeadphones", "tap MainMenu" };
			foreach (var opened in Panels)
				commands.AddRange(new[] { "tap " + opened.button }.Concat(Panels.Select(p => "show " + p.panel)));
			// Rate us opens the store page; the back key closes the info panel, then the menu, then the exit popup
			// shows and hides; Exit in the popup quits.
			commands.AddRange(new[] { "tap RateUs", "key escape", "show InfoPanel", "show UIMainMenu", "key escape", "show UIMainMenu",
				"key escape", "show ExitPopup/FullScreenPopup", "key escape", "wait 1", "show ExitPopup/FullScreenPopup",
				"tap MainMenu", "tap UIExitButton", "tap ExitCancel", "wait 1", "show ExitPopup/FullScreenPopup",
				"tap UIExitButton", "tap Exit", "show UIMainMenu" });
			string output = new PlayerRun().Run(commands.ToArray());

			var states = Regex.Matches(output, @"^\S+ (active|inactive)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
			var expected = new List<string>();
			for (int i = 0; i < Panels.Length; i++)
				expected.AddRange(Panels.Select((p, j) => i == j ? "active" : "inactive"));
			expected.AddRange(new[] { "inactive", "active", "inactive", "active", "inactive", "inactive" });
			Assert.Equal(expected, states);
			Assert.Contains("[open URL] ", output);
			Assert.EndsWith("[quit]", output.TrimEnd());
		}
	}

	/// <summary>
	/// Remove ads, paid through the store stand-in's test switch in this process, so it shares the
	/// engine's collection.
	/// </summary>
	[Collection("engine")]
	public class SettingsAndMenuJobTestsInProcess
	{
		[Fact]
		public void RemoveAdsLeavesAdsOnUnpaidAndWhenPaidDisablesThemForGood()
		{
			string[] buy = { "wait 5", "tap CloseHeadphones", "tap MainMenu", "tap UIRemoveAdsButton", "show UIRemoveAdsButton" };
			string unpaid = new PlayerRun().Run(buy);
			Assert.DoesNotContain("OnDisabledAds", unpaid);
			Assert.Contains("MainMenu/UIMainMenu/UIRemoveAdsButton active", unpaid);

			var paid = new PlayerRun();
			string output = paid.RunInProcess(stubs => stubs.GetType("UnityEngine.Purchasing.StoreController").GetProperty("AnswerPaid").SetValue(null, true), buy);
			Assert.Contains("OnDisabledAds", output);
			Assert.Contains("MainMenu/UIMainMenu/UIRemoveAdsButton inactive", output);

			// Kept: the next start lays the menu out without the button at once.
			output = new PlayerRun(paid.DataPath).Run("wait 5", "tap CloseHeadphones", "tap MainMenu", "show UIRemoveAdsButton");
			Assert.Contains("MainMenu/UIMainMenu/UIRemoveAdsButton inactive", output);
		}
	}
}
