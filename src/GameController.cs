/*
 * Initializes the shared Metronome instance in Start and deactivates its object when the saved
 * Metronome setting is off. The other methods act on the metronome GUI only while that object is
 * active.
 */
using Torvotor.Metronome;
using UnityEngine;

/// <summary>
/// Responsible for managing metronome
/// </summary>
public class GameController : MonoBehaviour
{
    private Metronome metronome;

    [HideInInspector]
    public bool MetronomeIsOpen
    {
        get
        {
            // Valid only after Start has assigned metronome.
            return metronome.metronomeGUI.MetronomeIsOpen;
        }
    }

    void Start()
    {
        metronome = Metronome.Instance;
        //Init metronome
        metronome.Init();
        if (!GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome))
        {
            metronome.gameObject.SetActive(false);
        }
    }

    public void ToggleMetronome()
    {
        // Only hides the metronome GUI; it never shows it.
        if (metronome.gameObject.activeSelf)
        {
            metronome.metronomeGUI.MetronomeHide();
        }
    }

    public void PauseMetronome()
    {
        if (metronome.gameObject.activeSelf)
        {
            if (metronome.metronomeGUI.isPlaying)
            {
                metronome.metronomeGUI.StopMusic();
            }
        }
    }
}
