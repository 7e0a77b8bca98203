namespace Torvotor.Audio
{
    /// <summary>
    /// Sets of SoundNames that AudioManager.LoadAudioSourceGroup loads together.
    /// </summary>
    public enum AudioSoundsGroupNames
    {
        MetronomSoundGroup,
    }
}
