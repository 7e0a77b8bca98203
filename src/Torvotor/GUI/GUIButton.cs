using System;
using UnityEngine;
using TouchScript.Gestures;

namespace Torvotor.GUI
{
    /// <summary>
    /// The metronome's button. It reports its own press and release gestures as PressEvent and
    /// ReleaseEvent, keeps its GUIButtonState in step with the touch and, when IsScalable, grows
    /// while it is held.
    /// </summary>
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    public class GUIButton : MonoBehaviour
    {
        /// <summary>
        /// How much a scalable button grows in x and y while pressed.
        /// </summary>
        const float PRESSED_SCALE = 1.2f;

        public event EventHandler PressEvent;
        public event EventHandler ReleaseEvent;

        protected PressGesture pressGesture;
        protected ReleaseGesture releaseGesture;

        GUIButtonState state = GUIButtonState.ENABLED;
        bool isScalable = true;
        bool isScaled = false;
        Vector3 baseScale;

        /// <summary>
        /// ENABLED while waiting for a touch, HOVER while pressed, DISABLED while the component is
        /// disabled.
        /// </summary>
        public GUIButtonState State
        {
            get { return state; }
        }

        /// <summary>
        /// Buttons that mark a choice with their own scale (the sound buttons) switch this off.
        /// </summary>
        public bool IsScalable
        {
            get { return isScalable; }
            set { isScalable = value; }
        }

        protected virtual void Awake()
        {
            pressGesture = GetComponent<PressGesture>();
            releaseGesture = GetComponent<ReleaseGesture>();
        }

        /// <summary>
        /// Handlers are attached on enable and detached on disable so a disabled button receives no
        /// gestures.
        /// </summary>
        protected virtual void OnEnable()
        {
            state = GUIButtonState.ENABLED;
            pressGesture.Pressed += PressedListener;
            releaseGesture.Released += ReleasedListener;
        }

        /// <summary>
        /// A button disabled while held gets its size back, since its release will not come.
        /// </summary>
        protected virtual void OnDisable()
        {
            pressGesture.Pressed -= PressedListener;
            releaseGesture.Released -= ReleasedListener;
            RestoreScale();
            state = GUIButtonState.DISABLED;
        }

        void PressedListener(object sender, EventArgs e)
        {
            state = GUIButtonState.HOVER;
            // The size at the moment of the press is the one the release returns to.
            if (isScalable && !isScaled)
            {
                baseScale = transform.localScale;
                transform.localScale = new Vector3(baseScale.x * PRESSED_SCALE, baseScale.y * PRESSED_SCALE, baseScale.z);
                isScaled = true;
            }

            if (PressEvent != null)
            {
                PressEvent(this, e);
            }
        }

        /// <summary>
        /// The size is restored before ReleaseEvent, so its handlers see and set the base size.
        /// </summary>
        void ReleasedListener(object sender, EventArgs e)
        {
            state = GUIButtonState.ENABLED;
            RestoreScale();

            if (ReleaseEvent != null)
            {
                ReleaseEvent(this, e);
            }
        }

        void RestoreScale()
        {
            if (isScaled)
            {
                transform.localScale = baseScale;
                isScaled = false;
            }
        }
    }
}
