/*
 * Closes this popup when the CloseHeadphones button is clicked. If the Headphones setting is off,
 * the popup deactivates itself as soon as it is enabled and never subscribes. Removing a handler
 * that was never added is harmless.
 */
using System;
using Torvotor.TorvotorGUI;
using UnityEngine;

namespace Torvotor.Percussion.Popups
{
	public class HeadphonesPopup : PopupBase
	{
		void OnEnable()
		{
			if (!GameManager.Instance.Settings.GetBoolValue (Settings.SettingsValuesNames.Headphones))
				gameObject.SetActive (false);
			else
				UIBaseButton.ButtonClicked += new EventHandler<EventArgs> (UIButtonTouchHandler);
		}

		void OnDisable()
		{
			UIBaseButton.ButtonClicked -= new EventHandler<EventArgs> (UIButtonTouchHandler);
		}

		void UIButtonTouchHandler (object sender, EventArgs eventArgs)
		{
			UIBaseButton button = (UIBaseButton)sender;
			switch (button.buttonClickAction) 
			{
				case GUIModel.GuiActions.CloseHeadphones:
					Hide ();
					break;

			}

		}
	}
}
