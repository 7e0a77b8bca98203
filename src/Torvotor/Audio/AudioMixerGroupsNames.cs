namespace Torvotor.Audio
{
    /// <summary>
    /// Groups the AudioSources of AudioManager are made in.
    /// </summary>
    public enum AudioMixerGroupsNames
    {
        Effects,
    }
}
