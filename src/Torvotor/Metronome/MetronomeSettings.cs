using System;
using UnityEngine;

namespace Torvotor.Metronome
{
    /// <summary>
    /// The metronome's own options, kept apart from Settings. Every option is stored as a string in
    /// values, indexed by its SettingsValuesNames position, and parsed back by the typed getters.
    /// </summary>
    [Serializable]
    public class MetronomeSettings
    {
        /// <summary>
        /// The numeric order of these names is the index into values, so new names go at the end
        /// and settingsPositionsCount must grow with them.
        /// </summary>
        public enum SettingsValuesNames
        {
            BeforemetOFFtap,
            OldmetOFFposition,
            MetronomeVolume,
            MetronomeWhichSound,
            MetronomeMetrumDown,
            MetronomeMetrumUp,
        }

        public delegate void SettingsChange();
        /// <summary>
        /// Raised by every SetValue; GameManager saves the metronome settings on it.
        /// </summary>
        public static event SettingsChange OnSettingsChange;

        /// <summary>
        /// Must equal the number of SettingsValuesNames entries.
        /// </summary>
        private const int settingsPositionsCount = 6;

        /// <summary>
        /// Separates x, y and z of a stored Vector3.
        /// </summary>
        private const char vectorSeparator = ';';

        public string[] values;

        /// <summary>
        /// Replaces the whole array, so every option returns to its default, not just the one that
        /// failed to read. The defaults are the controller's own starting values: the switch not
        /// yet tapped, full volume, the classic sound (0) and counter 1 over 4.
        /// </summary>
        public void ResetSettings()
        {
            values = new string[settingsPositionsCount];

            // Each SetValue raises OnSettingsChange, so listeners fire once per option during a
            // reset.
            SetValue(SettingsValuesNames.BeforemetOFFtap, true);
            SetValue(SettingsValuesNames.OldmetOFFposition, Vector3.zero);
            SetValue(SettingsValuesNames.MetronomeVolume, 1.0f);
            SetValue(SettingsValuesNames.MetronomeWhichSound, 0);
            SetValue(SettingsValuesNames.MetronomeMetrumDown, 4);
            SetValue(SettingsValuesNames.MetronomeMetrumUp, 1);
        }

        /// <summary>
        /// A missing, short or unreadable entry resets all metronome settings, and the default is
        /// returned.
        /// </summary>
        public bool GetBoolValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            try
            {
                return bool.Parse(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                ResetSettings();
                return bool.Parse(values[(int)settingsValueName]);
            }
        }

        public int GetIntValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            try
            {
                return int.Parse(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                ResetSettings();
                return int.Parse(values[(int)settingsValueName]);
            }
        }

        public float GetFloatValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            try
            {
                return float.Parse(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                ResetSettings();
                return float.Parse(values[(int)settingsValueName]);
            }
        }

        public Vector3 GetVector3Value(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            try
            {
                return ParseVector3(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                ResetSettings();
                return ParseVector3(values[(int)settingsValueName]);
            }
        }

        public void SetValue(SettingsValuesNames settingsValueName, bool value)
        {
            values[(int)settingsValueName] = Settings.SettingsBool(value);
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        public void SetValue(SettingsValuesNames settingsValueName, int value)
        {
            values[(int)settingsValueName] = value + string.Empty;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        public void SetValue(SettingsValuesNames settingsValueName, float value)
        {
            values[(int)settingsValueName] = value + string.Empty;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        /// <summary>
        /// Stored as "x;y;z", each number written the way the float overload writes it.
        /// </summary>
        public void SetValue(SettingsValuesNames settingsValueName, Vector3 value)
        {
            values[(int)settingsValueName] = value.x + string.Empty + vectorSeparator + value.y + vectorSeparator + value.z;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        /// <summary>
        /// Throws on text that is not three numbers, which the getter treats as unreadable.
        /// </summary>
        private static Vector3 ParseVector3(string value)
        {
            string[] parts = value.Split(vectorSeparator);
            return new Vector3(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]));
        }
    }
}
