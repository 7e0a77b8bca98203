using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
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
			// A script's exception is reported on standard error; the game's own error log (a failed save) is output.
			Assert.DoesNotContain("Exception", stderr.Result);
			return Output;
		}

		/// <summary>
		/// Runs the Player inside this test process on fresh copies of the game and its stand-ins, so that
		/// the test's own call (set before the scene loads) reaches a stand-in; stdin and stdout are swapped for the run.
		/// </summary>
		public string RunInProcess(Action<Assembly> testCall, params string[] commands)
		{
			var context = new FreshCopies();
			testCall(context.LoadFromAssemblyName(new AssemblyName("Stubs")));
			TextReader stdin = Console.In;
			TextWriter stdout = Console.Out, stderr = Console.Error;
			string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			StringWriter output = new StringWriter(), errors = new StringWriter();
			try
			{
				Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
				Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
				Console.SetOut(output);
				Console.SetError(errors);
				ExitCode = (int)context.LoadFromAssemblyName(new AssemblyName("Player")).EntryPoint.Invoke(null, null);
			}
			finally
			{
				Console.SetIn(stdin);
				Console.SetOut(stdout);
				Console.SetError(stderr);
				Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
			}
			Output = output.ToString();
			Assert.Equal(0, ExitCode);
			Assert.DoesNotContain("Exception", Output + errors);
			return Output;
		}

		/// <summary>
		/// Loads the program's own assemblies anew from the test's folder; the framework is shared. Not
		/// collectible: XmlSerializer (PlayerPrefs) cannot build its serializers for collectible types.
		/// </summary>
		class FreshCopies : AssemblyLoadContext
		{
			public FreshCopies() : base(isCollectible: false) { }

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name.StartsWith("System") || name.Name.StartsWith("xunit") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
			}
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
