// Stands in for Unity's sound: AudioSource, AudioClip and AudioSettings. A sound that plays is printed as
// "[audio T] CLIP VOLUME" (T = Time.time) instead of being heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A blank clip; Resources.Load names it after the last part of its path.</summary>
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> scheduled = new List<AudioSource>();

		double startTime;
		bool playing;
		double scheduledTime;

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1;
		/// <summary>Kept only: the blank clips have no end to loop at.</summary>
		public bool loop { get; set; }

		/// <summary>From Play until Stop (the blank clips have no length).</summary>
		public bool isPlaying => playing;

		/// <summary>Seconds since the sound started.</summary>
		public float time => playing ? (float)(PlayerLoop.Now - startTime) : 0;

		public void Play()
		{
			scheduled.Remove(this);
			Begin();
		}

		/// <summary>Plays when AudioSettings.dspTime reaches time; Stop cancels it.</summary>
		public void PlayScheduled(double time)
		{
			scheduled.Remove(this);
			scheduledTime = time;
			scheduled.Add(this);
		}

		public void Stop()
		{
			scheduled.Remove(this);
			playing = false;
		}

		void Begin()
		{
			playing = true;
			startTime = PlayerLoop.Now;
			// A muted or disabled source, or one on an inactive or destroyed object, is not heard.
			if (!mute && clip != null && this && enabled && gameObject.activeInHierarchy)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[audio {0:F2}] {1} {2:F2}", Time.time, clip.name, volume));
		}

		/// <summary>Starts the scheduled sounds whose time has come, earliest first.</summary>
		internal static void PlayDue()
		{
			var due = scheduled.FindAll(s => s.scheduledTime <= PlayerLoop.Now + 1e-9).OrderBy(s => s.scheduledTime).ToList();
			foreach (AudioSource s in due)
			{
				scheduled.Remove(s);
				s.Begin();
			}
		}
	}

	public static class AudioSettings
	{
		/// <summary>The same clock as Time.time.</summary>
		public static double dspTime => PlayerLoop.Now;

		public static int outputSampleRate => 44100;
	}
}
