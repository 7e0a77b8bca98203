// Stand-in for the AudioCenter native sound plug-in: sounds are named, and a sound that plays is printed
// as "[audio T] NAME VOLUME" (T = Time.time), the same line as the engine stand-in's AudioSource.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class AudioCenter
{
	static readonly Dictionary<int, string> sounds = new Dictionary<int, string>();
	static int nextId = 1;

	/// <summary>A new id for the sound name.</summary>
	public static int loadSound(string name)
	{
		sounds[nextId] = name;
		return nextId++;
	}

	public static void unloadSound(int id)
	{
		sounds.Remove(id);
	}

	/// <summary>A forgotten or unknown id plays nothing.</summary>
	public static void playSound(int id, float volume)
	{
		string name;
		if (sounds.TryGetValue(id, out name))
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[audio {0:F2}] {1} {2:F2}", Time.time, name, volume));
	}
}
