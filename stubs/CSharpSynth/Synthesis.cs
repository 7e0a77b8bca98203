// Stand-in for CSharpSynth's synthesizer and sequencer (CSharpSynth.Synthesis, CSharpSynth.Sequencer):
// no sound is made, only the timing of the MIDI events at the synthesizer's sample rate.
using CSharpSynth.Midi;

namespace CSharpSynth.Synthesis
{
	public class StreamSynthesizer
	{
		public int SampleRate { get; private set; }

		public StreamSynthesizer(int sampleRate, int channels, int bufferSize, int polyphony)
		{
			SampleRate = sampleRate;
		}
	}

	public static class SynthHelper
	{
		/// <summary>Seconds at sample number sample.</summary>
		public static float getTimeFromSample(int sampleRate, int sample)
		{
			return sample / (float)sampleRate;
		}
	}
}

namespace CSharpSynth.Sequencer
{
	using CSharpSynth.Synthesis;

	public class MidiSequencer
	{
		const int DefaultTempo = 500000; // microseconds per quarter note (120 BPM) until the file sets one

		readonly StreamSynthesizer synth;

		public MidiSequencer(StreamSynthesizer synth)
		{
			this.synth = synth;
		}

		/// <summary>Leaves in every event's deltaTime its absolute time in samples, following the file's tempo changes.</summary>
		public void LoadMidi(MidiFile file, bool unloadUnused)
		{
			foreach (MidiTrack track in file.Tracks)
			{
				long tick = 0;
				foreach (MidiEvent ev in track.MidiEvents)
				{
					tick += ev.deltaTime;
					ev.deltaTime = (uint)System.Math.Round(Seconds(file, tick) * synth.SampleRate);
				}
			}
		}

		static double Seconds(MidiFile file, long tick)
		{
			double seconds = 0;
			long at = 0;
			int tempo = DefaultTempo;
			foreach (var change in file.tempos)
			{
				if (change.Key >= tick)
					break;
				seconds += (change.Key - at) * (double)tempo / file.ticksPerQuarterNote / 1000000.0;
				at = change.Key;
				tempo = change.Value;
			}
			return seconds + (tick - at) * (double)tempo / file.ticksPerQuarterNote / 1000000.0;
		}
	}
}
