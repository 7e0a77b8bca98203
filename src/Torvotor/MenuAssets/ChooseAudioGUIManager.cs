/*
 * Builds a table from each arrangement button to its SoundNames value in Awake, titling each
 * button on the way. Clicks then reach UIButtonTouchHandler through a static event, subscribed
 * only while the panel is enabled, and a matching click plays that arrangement on the scene's
 * BackgroundAudioController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Audio;
using Torvotor.TorvotorGUI;
using Torvotor.Percussion.Utils;

namespace Torvotor.MenuAssets
{
    /// <summary>
    /// The panel of background arrangements, _5CentsBack to ModernRock2 of SoundNames. Each has a
    /// button at Canvas/ named after its SoundNames name, titled with its arrangement name; a click
    /// (BackgroundsSound) plays that arrangement.
    /// </summary>
    public class ChooseAudioGUIManager : MonoBehaviour
    {
        private const SoundNames FIRST_ARRANGEMENT = SoundNames._5CentsBack;
        private const SoundNames LAST_ARRANGEMENT = SoundNames.ModernRock2;

        Dictionary<UIBaseButton, SoundNames> arrangementButtons = new Dictionary<UIBaseButton, SoundNames>();
        BackgroundAudioController backgroundAudio;

        void Awake()
        {
            // Walks every SoundNames value from first to last arrangement, so each value in that
            // range needs a child button under Canvas.
            for (SoundNames arrangement = FIRST_ARRANGEMENT; arrangement <= LAST_ARRANGEMENT; arrangement++)
            {
                Transform button = transform.Find("Canvas/" + arrangement);
                button.GetComponentInChildren<Text>().text = Constants.GetArrangementName(arrangement);
                arrangementButtons.Add(button.GetComponent<UIBaseButton>(), arrangement);
            }
        }

        void Start()
        {
            backgroundAudio = FindObjectOfType<BackgroundAudioController>();
        }

        void OnEnable()
        {
            UIBaseButton.ButtonClicked += UIButtonTouchHandler;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
        }

        void UIButtonTouchHandler(object sender, System.EventArgs eventArgs)
        {
            UIBaseButton button = sender as UIBaseButton;
            SoundNames arrangement;
            // ButtonClicked is static, so every UIBaseButton's click arrives here. The action
            // check and the table lookup keep only this panel's arrangement buttons.
            if (button.buttonClickAction == GUIModel.GuiActions.BackgroundsSound && arrangementButtons.TryGetValue(button, out arrangement))
            {
                backgroundAudio.Play(arrangement);
            }
        }
    }
}
