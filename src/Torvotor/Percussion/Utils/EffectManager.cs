/*
 * Turns a particle emitter or an Animation on or off to follow the Effects setting. OnEnable
 * subscribes to Settings.OnToggleEffect and applies the current value at once, and OnDisable
 * unsubscribes, so only enabled objects react to later toggles. effectKind, set per object,
 * chooses which component is driven.
 */
using UnityEngine;

namespace Torvotor.Percussion.Utils
{
    public class EffectManager : MonoBehaviour
    {
        public EffectKind effectKind;
        ParticleSystem particleSystem;

        /// <summary>
        /// Fetched lazily and cached, so objects of the Animation kind never look it up.
        /// </summary>
        ParticleSystem ParticleSystem
        {
            get
            {
                if (particleSystem == null)
                {
                    particleSystem = GetComponent<ParticleSystem>();
                }
                return particleSystem;
            }
        }

        public enum EffectKind
        {
            Particle,
            Animation
        }

        void OnEnable()
        {
            Settings.OnToggleEffect += Settings_OnToggleEffect;
            // Applying the setting immediately covers changes made while this object was disabled.
            Settings_OnToggleEffect();
        }

        void OnDisable()
        {
            Settings.OnToggleEffect -= Settings_OnToggleEffect;
        }

        void Settings_OnToggleEffect()
        {
            switch (effectKind)
            {
                case EffectKind.Particle:
                    // The emission module is a struct that forwards to the particle system, so
                    // setting enabled on this local copy still takes effect.
                    var emission = ParticleSystem.emission;
                    emission.enabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Effects);
                    break;
                case EffectKind.Animation:
                    // Play and Stop are called only on a change of state, so an animation already
                    // running is not restarted from the beginning.
                    var anim = GetComponent<Animation>();
                    if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Effects))
                    {
                        if (!anim.isPlaying)
                        {
                            anim.Play();
                        }
                    }
                    else
                    {
                        if (anim.isPlaying)
                        {
                            anim.Stop();
                        }
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
