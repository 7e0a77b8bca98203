// Stand-in for CSharpSynth's MIDI reading (CSharpSynth.Midi), handed on to NAudio.Midi.
using System;
using System.Collections.Generic;
using System.IO;

namespace CSharpSynth.Midi
{
	public static class MidiHelper
	{
		/// <summary>None: any event that is not a note.</summary>
		public enum MidiChannelEvent { None, Note_On, Note_Off }
	}

	public class MidiEvent
	{
		/// <summary>Ticks since the track's previous event as read; MidiSequencer.LoadMidi makes it the absolute time in samples.</summary>
		public uint deltaTime;
		public MidiHelper.MidiChannelEvent midiChannelEvent;
		/// <summary>The note of a note event.</summary>
		public byte parameter1;
	}

	public class MidiTrack
	{
		public MidiEvent[] MidiEvents;
	}

	public class MidiFile
	{
		public MidiTrack[] Tracks;

		internal readonly int ticksPerQuarterNote;
		/// <summary>Tempo changes of all tracks: absolute tick, microseconds per quarter note, in time order.</summary>
		internal readonly List<KeyValuePair<long, int>> tempos = new List<KeyValuePair<long, int>>();

		/// <summary>Reads Resources/path beside the program.</summary>
		public MidiFile(string path)
		{
			var file = new NAudio.Midi.MidiFile(Path.Combine(AppContext.BaseDirectory, "Resources", path), false);
			ticksPerQuarterNote = file.DeltaTicksPerQuarterNote;
			Tracks = new MidiTrack[file.Tracks];
			for (int i = 0; i < file.Tracks; i++)
			{
				IList<NAudio.Midi.MidiEvent> events = file.Events[i];
				Tracks[i] = new MidiTrack { MidiEvents = new MidiEvent[events.Count] };
				for (int e = 0; e < events.Count; e++)
				{
					NAudio.Midi.MidiEvent source = events[e];
					var ev = new MidiEvent { deltaTime = (uint)source.DeltaTime };
					if (NAudio.Midi.MidiEvent.IsNoteOn(source))
						ev.midiChannelEvent = MidiHelper.MidiChannelEvent.Note_On;
					else if (NAudio.Midi.MidiEvent.IsNoteOff(source))
						ev.midiChannelEvent = MidiHelper.MidiChannelEvent.Note_Off;
					var note = source as NAudio.Midi.NoteEvent;
					if (note != null)
						ev.parameter1 = (byte)note.NoteNumber;
					var tempo = source as NAudio.Midi.TempoEvent;
					if (tempo != null)
						tempos.Add(new KeyValuePair<long, int>(source.AbsoluteTime, tempo.MicrosecondsPerQuarterNote));
					Tracks[i].MidiEvents[e] = ev;
				}
			}
			tempos.Sort((a, b) => a.Key.CompareTo(b.Key));
		}
	}
}
