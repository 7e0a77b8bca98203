/*
 * Wires two canvas panels into the PanelResizer base and opens the drums store page when a RateUs
 * button is clicked. While the component is enabled it listens to the static click event that
 * every UIBaseButton raises, so it sees clicks from buttons anywhere in the scene.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using System.Collections.Generic;

namespace Torvotor.Percussion.Utils
{
    public class MoreAppBehaviour : PanelResizer
    {
        protected override List<RectTransform> RTransforms
        {
            get {
                // A new list is built on each read, but the base class reads it only once, in
                // Awake, and keeps that list.
                List<RectTransform> rTransforms = new List<RectTransform>();
                rTransforms.Add(transform.FindChild("Canvas/FollowUsPanel").GetComponent<RectTransform>());
                rTransforms.Add(transform.FindChild("Canvas/MoreAppsPanel").GetComponent<RectTransform>());
                return rTransforms;
            }
        }

        void OnEnable()
        {
            UIBaseButton.ButtonClicked += UIButtonTouchHandler;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
        }

        private void UIButtonTouchHandler(object sender, System.EventArgs eventArgs)
        {
            UIBaseButton senderButton = sender as UIBaseButton;

            switch(senderButton.buttonClickAction)
            {
                // RateUs is the only action handled, and every other action falls through the
                // switch with no effect.
                case GUIModel.GuiActions.RateUs:
                    Application.OpenURL(Constants.DRUMS_URL);
                    break;
                    
            }  
        }
    }
}
