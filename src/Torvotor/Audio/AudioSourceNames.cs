namespace Torvotor.Audio
{
    /// <summary>
    /// Names of the AudioSources AudioManager.CreateAudioSources makes; the metronome rotates its
    /// clicks over its eight.
    /// </summary>
    public enum AudioSourceNames
    {
        MetronomAudioSource1,
        MetronomAudioSource2,
        MetronomAudioSource3,
        MetronomAudioSource4,
        MetronomAudioSource5,
        MetronomAudioSource6,
        MetronomAudioSource7,
        MetronomAudioSource8,
    }
}
