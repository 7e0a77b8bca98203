/*
 * Thin wrapper over AudioCenter that loads sounds by ID, unloading an old ID first when one is
 * given, and plays them at the requested volume scaled by the saved master volume.
 */
using UnityEngine;

public class DrumsManager : MonoBehaviour
{
    #region Load/Play drum sounds

    public int LoadSound(string songName, int oldID)
    {
        AudioCenter.unloadSound(oldID);
        return AudioCenter.loadSound(songName);
    }

    public int LoadSound(string songName)
    {
        return AudioCenter.loadSound(songName);
    }

    public void PlaySound(int songID, float volume)
    {
        // For example, a volume of 0.8 with master volume 0.5 plays at 0.4.
        AudioCenter.playSound(songID, volume*GameManager.Instance.Settings.GetFloatValue(Settings.SettingsValuesNames.MasterVolume));
    }
    #endregion
}
