/*
 * Holds the saved song list as a lazily created singleton persisted under one PlayerPrefs key. On
 * first access it loads the stored list, or stores a new empty one if none exists. Each add or
 * remove rewrites the whole list to PlayerPrefs at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Torvotor.Percussion.Utils;
using Torvotor.Percussion.GUI;

using Torvotor.Utils;
using Torvotor.Utils.Extensions;

[Serializable]
public class SongsManager : MonoBehaviour {
	public const string PREFS_KEY = "SongsManager";

	private static SongsManager instance;
	public List<Song> songs;
	public static SongsManager Instance {
		get {
			if (object.ReferenceEquals(instance, null)) {
				instance = new SongsManager();

				if (object.ReferenceEquals(SerializationExtensions.LoadFromPlayerPrefs<List<Song>>(PREFS_KEY), null)) {
					instance.CreateList();
					instance.Save();
				} else {
					instance.songs = SerializationExtensions.LoadFromPlayerPrefs<List<Song>>(PREFS_KEY);
				}
			}
			return instance;
		}
	}	

	public SongsManager() {
		
	}

	/// <summary>
	/// Returns the first song with a matching name, or null.
	/// </summary>
	public Song GetSong(string name) {
		foreach (Song s in songs) {
			if (s.songName == name) {
				return s;
			}
		}
		return null;
	}

	public void AddSong(Song song) {
		if (songs == null ) {
			CreateList();
		}
		songs.Add(song);
		Save();
	}

	/// <summary>
	/// Removes only the first matching song, and saves even when none matched.
	/// </summary>
	public void RemoveSong(string songName) {

		for (int i = 0; i < songs.Count; i++) {
			if (songs[i].songName == songName) {
				songs.Remove(songs[i]);
				break;
			}
		}
		Save();
	}

	public void RemoveSong(Song song) {
		songs.Remove(song);
		Save();
	}

	public void init() {}

	private void CreateList() {
		songs = new List<Song>();
	}

	public void Save() {
		SerializationExtensions.SaveToPlayerPrefs(songs, PREFS_KEY);
	}
}
