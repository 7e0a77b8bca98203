/*
 * Forwards this object's tap, long-press and release gestures to the scene's
 * MetronomeGUIController handlers while the object is enabled, and unsubscribes them on disable.
 * The public type and direction fields are serialized here but never read by this code.
 */
using UnityEngine;
using TouchScript.Gestures;

namespace Torvotor.Metronome
{
    public class DoubleTap_LongPressScript : MonoBehaviour
    {
        public MetronomeGUIController.SliderValuesTypes type;
        public MetronomeGUIController.Directions direction;
		
        MetronomeGUIController guiController;

        void OnEnable()
        {
            // The controller is found again on every enable, and OnDisable reuses this cached
            // reference so that it removes the same handlers that were added.
            guiController = GameObject.FindObjectOfType<MetronomeGUIController>();
            GetComponent<TapGesture>().Tapped += guiController.SliderDoubleTap;
            GetComponent<LongPressGesture>().LongPressed += guiController.SliderLongPressed;
            GetComponent<ReleaseGesture>().Released += guiController.SliderReleased;
        }

        void OnDisable()
        {
            GetComponent<TapGesture>().Tapped -= guiController.SliderDoubleTap;
            GetComponent<LongPressGesture>().LongPressed -= guiController.SliderLongPressed;
            GetComponent<ReleaseGesture>().Released -= guiController.SliderReleased;
        }
    }
}
