using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the Player as its own process on a data folder with a command script and keeps what it printed.
	/// </summary>
	public class PlayerRun
	{
		public readonly string DataPath;
		public string Output { get; private set; } = string.Empty;
		public int ExitCode { get; private set; }

		public PlayerRun(string dataPath = null)
		{
			DataPath = dataPath ?? Directory.CreateTempSubdirectory("drums-").FullName;
		}

		/// <summary>Runs the script (commands a line), asserts a clean exit, returns the output.</summary>
		public string Run(params string[] commands)
		{
			var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			info.Environment["PERSISTENT_DATA_PATH"] = DataPath;
			using var process = Process.Start(info);
			var stderr = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			Output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			ExitCode = process.ExitCode;
			Assert.True(ExitCode == 0, "exit " + ExitCode + "\n" + Output + stderr.Result);
			Assert.DoesNotContain("Exception", Output + stderr.Result);
			return Output;
		}

		/// <summary>The sounds printed as [audio T] CLIP VOLUME, in order.</summary>
		public List<(float time, string clip, float volume)> Sounds(string clip = null)
		{
			return Regex.Matches(Output, @"^\[audio ([0-9.]+)\] (.+) ([0-9.]+)\r?$", RegexOptions.Multiline)
				.Select(m => (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), m.Groups[2].Value,
					float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)))
				.Where(s => clip == null || s.Item2 == clip).ToList();
		}

		/// <summary>Output printed after the first line that contains marker.</summary>
		public string After(string marker)
		{
			int at = Output.IndexOf(marker, StringComparison.Ordinal);
			return at < 0 ? string.Empty : Output.Substring(at);
		}
	}
}
