using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Audio
{
    /// <summary>
    /// Persistent holder of named AudioSources and of the clips of the sound groups loaded from
    /// Resources. Created on first access of Instance.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        #region Fields

        private static AudioManager instance;

        /// <summary>
        /// The sounds of each group; LoadAudioSourceGroup loads one clip per entry, by its name.
        /// </summary>
        private static readonly Dictionary<AudioSoundsGroupNames, SoundNames[]> soundGroups = new Dictionary<AudioSoundsGroupNames, SoundNames[]>
        {
            { AudioSoundsGroupNames.MetronomSoundGroup, new SoundNames[] {
                SoundNames.ClassMet, SoundNames.CowBell, SoundNames.Wood,
                SoundNames.AkcentMClass, SoundNames.AkcentSClass,
                SoundNames.AkcentMBell, SoundNames.AkcentSBell,
                SoundNames.AkcentMWood, SoundNames.AkcentSWood } },
        };

        private Dictionary<SoundNames, AudioClip> clips = new Dictionary<SoundNames, AudioClip>();
        private Dictionary<AudioSourceNames, AudioSource> audioSources = new Dictionary<AudioSourceNames, AudioSource>();

        #endregion Fields

        #region Properties

        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Loads the group's clips from Resources at path + "/" + the sound's name, e.g.
        /// "Audio/Metronome/ClassMet". A clip loaded again replaces the earlier one.
        /// </summary>
        public void LoadAudioSourceGroup(string path, AudioSoundsGroupNames group)
        {
            foreach (SoundNames sound in soundGroups[group])
            {
                clips[sound] = Resources.Load<AudioClip>(path + "/" + sound.ToString());
            }
        }

        /// <summary>
        /// Makes one AudioSource per name, on a child object named after the mixer group. A name
        /// that already has a source keeps it.
        /// </summary>
        public void CreateAudioSources(AudioSourceNames[] names, AudioMixerGroupsNames mixerGroup)
        {
            Transform groupTransform = transform.Find(mixerGroup.ToString());
            if (groupTransform == null)
            {
                groupTransform = new GameObject(mixerGroup.ToString()).transform;
                groupTransform.SetParent(transform);
            }

            foreach (AudioSourceNames name in names)
            {
                if (!audioSources.ContainsKey(name))
                {
                    audioSources.Add(name, groupTransform.gameObject.AddComponent<AudioSource>());
                }
            }
        }

        public AudioSource GetAudioSource(AudioSourceNames name)
        {
            return audioSources[name];
        }

        /// <summary>
        /// Stops what the source plays and anything scheduled on it.
        /// </summary>
        public void Stop(AudioSourceNames name)
        {
            audioSources[name].Stop();
        }

        /// <summary>
        /// Puts the sound's clip on the source and schedules it at dspTime on the DSP clock
        /// (AudioSettings.dspTime).
        /// </summary>
        public void PlayScheduled(AudioSourceNames name, double dspTime, SoundNames sound)
        {
            AudioSource source = audioSources[name];
            source.clip = clips[sound];
            source.PlayScheduled(dspTime);
        }

        #endregion Public methods
    }
}
