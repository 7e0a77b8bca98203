/*
 * Quits the application on an Exit click and hides this popup on ExitCancel, listening to the
 * shared ButtonClicked event only while enabled.
 */
using System;
using Torvotor.TorvotorGUI;
using UnityEngine;

namespace Torvotor.Percussion.Popups
{
	public class ExitPopup : PopupBase
	{
        void OnEnable()
        {
			UIBaseButton.ButtonClicked += new EventHandler<EventArgs> (UIButtonTouchHandler);
        }

		void OnDisable()
		{
			// Removing a newly built delegate works because delegates compare equal by target and
			// method.
			UIBaseButton.ButtonClicked -= new EventHandler<EventArgs> (UIButtonTouchHandler);
		}


		void UIButtonTouchHandler (object sender, EventArgs eventArgs)
		{
			UIBaseButton button = (UIBaseButton)sender;
			switch (button.buttonClickAction) 
			{
				case GUIModel.GuiActions.Exit:
					Application.Quit ();
					break;


				case GUIModel.GuiActions.ExitCancel:
					Hide ();
					break;
			}

		}
	}
}
