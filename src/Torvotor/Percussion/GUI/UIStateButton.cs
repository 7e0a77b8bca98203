/*
 * Makes a two-state toggle button that shows either its "On" or its "Off" child to reflect
 * IsActive. Awake starts it with the off look. While the button is enabled, each press gesture
 * flips IsActive, but only when ActiveClick is true. Setting IsActive from code updates the
 * visuals in the same way.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using System;

namespace Torvotor.Percussion.GUI
{
	public class UIStateButton : UIButtonClick
	{
		//PUBLIC FIELDS----------------------------------------------------------
		#region Public Properties
		//FUNCTION--------------------------------------------------------------
		public bool IsActive {
			get {
				return isActive;
			}
			// Every assignment, even of the same value, re-applies the On/Off visibility.
			set {
				isActive = value;
				
				if (isActive)
					SetOn ();
				else
					SetOff ();

			}
		}

		//FUNCTION--------------------------------------------------------------
		public bool ActiveClick {
			// When false, presses are ignored and IsActive changes only through code; the field
			// defaults to false.
			get {
				return activeClick;
			}
			set {
				activeClick = value;
			}
		}

		#endregion


		//PRIVATE FIELDS--------------------------------------------------------
		#region Private Properties
		//FUNCTION--------------------------------------------------------------
		Transform ButtonOn {
			get {
				// Lazy lookup of the direct child named "On", cached after the first find.
				if (buttonOn == null) {
					buttonOn = transform.Find ("On");
				}

				return buttonOn;
			}
		}

		//FUNCTION--------------------------------------------------------------
		Transform ButtonOff {
			get {
				if (buttonOff == null) {
					buttonOff = transform.Find ("Off");
				}

				return buttonOff;
			}
		}

		#endregion

		//PROTECTED FIELDS------------------------------------------------------
		#region Protected FieldsSingleton MonoBehaviours
		//FUNCTION--------------------------------------------------------------
		protected bool isActive;
		protected bool activeClick;

		#region Private Fields

		private Transform buttonOn;
		private Transform buttonOff;

		#endregion

		#endregion

		//SINGLETON MONOBEHAVIOURS----------------------------------------------
		#region Singleton MonoBehaviours

		//FUNCTION--------------------------------------------------------------
		protected override void Awake ()
		{
			base.Awake ();
			// Forces the off look at start, which matches isActive's default of false.
			SetOff ();
		}

		//FUNCTION--------------------------------------------------------------
		protected override void OnEnable ()
		{
			base.OnEnable ();

			// pressGesture comes from the base class; the handler is removed again in OnDisable so
			// a disabled button does not toggle.
			pressGesture.Pressed += pressGesture_Pressed;
		}

		//FUNCTION--------------------------------------------------------------
		protected override void OnDisable ()
		{
			base.OnDisable ();

			pressGesture.Pressed -= pressGesture_Pressed;
		}

		#endregion

		//USER_INTERNAL METHODS-------------------------------------------------
		#region User-defined Private Functions
		//-----------------------------------------------------------------------
		void SetOn ()
		{
			// Off is hidden before On is shown, so after either call only one child is visible.
			ButtonOff.gameObject.SetActive (false);
			ButtonOn.gameObject.SetActive (true);
		}
		//-----------------------------------------------------------------------
		void SetOff ()
		{
			ButtonOn.gameObject.SetActive (false);
			ButtonOff.gameObject.SetActive (true);
		}
		#endregion

		//EVENT_HANDLERS--------------------------------------------------------
		#region Event Handler Functions


		private void pressGesture_Pressed (object sender, EventArgs e)
		{
			if(ActiveClick)
				IsActive = !IsActive;
		}
		#endregion
	}
}
