/*
 * Base for touch buttons: subclasses override the empty touch and lifecycle hooks. ButtonClick
 * raises a static event shared by all buttons, with the clicked button as sender and empty
 * EventArgs.
 */
using UnityEngine;
using System;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Hit;

namespace Torvotor.TorvotorGUI
{
    public class UIBaseButton : MonoBehaviour
    {
        public GUIModel.GuiActions buttonClickAction;
        /// <summary>
        /// A public static field backs the event, so one subscriber list serves every button, and
        /// handlers tell buttons apart by sender.
        /// </summary>
        public static EventHandler<EventArgs> buttonClickedInvoker;

        public static event EventHandler<EventArgs> ButtonClicked
        {
            add { buttonClickedInvoker += value; }
            remove { buttonClickedInvoker -= value; }
        }

        protected virtual void TouchDown(ITouchHit2D touch)
        {
           
        }

        protected virtual void TouchMove(ITouchHit2D touch)
        {

        }

        protected virtual void TouchUp(ITouchHit2D touch)
        {

        }

        protected virtual void Start()
        { 
        }

        protected virtual void OnEnable()
        { 
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void ButtonClick()
        {
            if (buttonClickedInvoker != null)
                buttonClickedInvoker(this, new EventArgs());
        }
    }
}
