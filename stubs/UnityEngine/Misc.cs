// Stands in for Unity's services: Debug, Input, Screen, Application, PlayerPrefs, SystemInfo, Handheld and
// Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);

		// What the engine does with an exception a script throws: reports it and goes on.
		internal static void LogException(Exception e) => Console.Error.WriteLine(e);
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>Set by the Player while a touch is dragged.</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>True for the one frame after the Player's SetKeyDown.</summary>
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>For the Player: the key is down during the next frame.</summary>
		public static void SetKeyDown(KeyCode key) => pending.Add(key);

		internal static void BeginFrame()
		{
			down.UnionWith(pending);
			pending.Clear();
		}

		internal static void EndFrame() => down.Clear();
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		/// <summary>The folder named by PERSISTENT_DATA_PATH, or PersistentData beside the program.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			Console.WriteLine("[quit]");
			PlayerLoop.QuitRequested = true;
		}

		public static void OpenURL(string url) => Console.WriteLine("[open URL] " + url);
	}

	/// <summary>Kept in PlayerPrefs.json in persistentDataPath, written on each set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string valuesPath;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		// Read from the file once per persistentDataPath.
		static Dictionary<string, string> Values
		{
			get
			{
				if (valuesPath != FilePath)
				{
					valuesPath = FilePath;
					values = File.Exists(valuesPath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(valuesPath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceVersion => "Stand-in renderer (draws nothing)";
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.WriteLine("[vibrate]");
	}

	/// <summary>
	/// Prefabs come from factories the Player registers; a loaded prefab stays out of the scene, and
	/// Instantiate builds a fresh copy with the same factory.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<GameObject, Func<GameObject>> factoryOf = new Dictionary<GameObject, Func<GameObject>>();

		/// <summary>For the Player: the factory that builds the prefab at that path.</summary>
		public static void Register(string path, Func<GameObject> build) => factories[path] = build;

		/// <summary>
		/// An AudioClip is a blank clip named after the path's last part. A component type gives the
		/// registered prefab, or null where nothing is registered at that path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string lastPart = path.Substring(path.LastIndexOf('/') + 1);
			if (!loaded.TryGetValue(path, out Object asset))
			{
				if (typeof(T) == typeof(AudioClip))
					asset = new AudioClip { name = lastPart };
				else
				{
					if (!factories.TryGetValue(path, out Func<GameObject> build))
						return null;
					PlayerLoop.prefabDepth++;
					try { asset = PlayerLoop.Build(build); }
					finally { PlayerLoop.prefabDepth--; }
					factoryOf[(GameObject)asset] = build;
				}
				loaded[path] = asset;
			}
			return asset as T ?? (asset as GameObject)?.ComponentOf(typeof(T)) as T;
		}

		internal static Func<GameObject> FactoryOf(GameObject prefab) => factoryOf[prefab];
	}
}
