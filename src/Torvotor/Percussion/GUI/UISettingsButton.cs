using UnityEngine;

namespace Torvotor.Percussion.GUI
{
	/// <summary>
	/// State button bound to one boolean setting: it shows the stored value, flips on press and
	/// stores its new state on a click.
	/// </summary>
	public class UISettingsButton : UIStateButton
	{
		//PUBLIC FIELDS----------------------------------------------------------
		#region Public Fields

		public Settings.SettingsValuesNames settingsValueName;

		#endregion

		//SINGLETON MONOBEHAVIOURS----------------------------------------------
		#region Singleton MonoBehaviours

		//FUNCTION--------------------------------------------------------------
		protected override void Awake ()
		{
			base.Awake ();
			ActiveClick = true;
		}

		//FUNCTION--------------------------------------------------------------
		protected override void Start ()
		{
			base.Start ();
			IsActive = GameManager.Instance.Settings.GetBoolValue (settingsValueName);
		}

		#endregion

		//PROTECTED METHODS-----------------------------------------------------
		#region Protected Methods

		/// <summary>
		/// Raises ButtonClicked first, so its handlers still read the old stored value, and then
		/// stores the state, which raises the setting's own event.
		/// </summary>
		protected override void ButtonClick ()
		{
			base.ButtonClick ();
			GameManager.Instance.Settings.UIButtonSettingsTickHandler (this);
		}

		#endregion
	}
}
