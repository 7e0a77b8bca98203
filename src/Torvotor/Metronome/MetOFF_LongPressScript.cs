/*
 * While enabled, routes long-press, release and pan gestures on this object to the scene's
 * MetronomeGUIController. On disable it removes them through the controller that was found at
 * enable time.
 */
using UnityEngine;
using TouchScript.Gestures;

namespace Torvotor.Metronome
{
    public class MetOFF_LongPressScript : MonoBehaviour
    {
        MetronomeGUIController guiController;

        void OnEnable()
        {
            guiController = GameObject.FindObjectOfType<MetronomeGUIController>();
            GetComponent<LongPressGesture>().LongPressed += guiController.MetOFFLongPressed;
            GetComponent<ReleaseGesture>().Released += guiController.MetOFFReleased;
            GetComponent<PanGesture>().Panned += guiController.MetOFFPanned;
        }

        void Start()
        {
            // Clearing RequireGestureToFail after setup lets the release gesture fire without
            // first waiting for another gesture to fail.
            GetComponent<ReleaseGesture>().RequireGestureToFail = null;
        }

        void OnDisable()
        {
            GetComponent<LongPressGesture>().LongPressed -= guiController.MetOFFLongPressed;
            GetComponent<ReleaseGesture>().Released -= guiController.MetOFFReleased;
            GetComponent<PanGesture>().Panned -= guiController.MetOFFPanned;
        }
    }
}
