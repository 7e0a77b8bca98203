/*
 * Shows a save dialog after a recording: the caller passes the recorded drums and length to Init,
 * then calls Show. OK validates the typed name and saves a Song built from the stored drums and
 * time, hiding the popup only if the save succeeds. Cancel first opens a confirmation panel, and
 * only confirming it hides the popup without saving. While the confirmation is visible, the OK and
 * Cancel buttons are disabled and grayed. In AutoDrummer mode the MIDI player is stopped on Show
 * and played again on Hide.
 */
using UnityEngine;
using System.Collections.Generic;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine.UI;
using Torvotor.Percussion.Utils;
using System.Collections;

namespace Torvotor.Percussion.Popups
{
	public class RecordEndPopup : PopupBase
	{
		//PRIVATE FIELDS--------------------------------------------------------
		#region Private Properties
		//FUNCTION--------------------------------------------------------------
		MidiPlayer MidiPlayer
		{
			get {
				if (midiPlayer == null) {
					midiPlayer = FindObjectOfType<MidiPlayer> ();
				}

				return midiPlayer;
			}
		}

		InputField SongName
		{
			get {
				if (songName == null) {
					songName = FullScreenPopup.transform.Find ("SongName/InputField").GetComponent<InputField> ();
				}

				return songName;
			}
		}

		Text TitleText
		{
			get {
				if (titleText == null) {
					titleText = FullScreenPopup.transform.Find ("SongName/Title").GetComponent<Text> ();
				}

				return titleText;
			}
		}

		Text RecordingTime
		{
			get {
				if (recordingTime == null) {
					// The recording time label belongs to LeftPanelGUIManager, found in the scene
					// on first use; Hide resets it.
					recordingTime = FindObjectOfType<LeftPanelGUIManager>().recordingTime;
				}

				return recordingTime;
			}
		}

		Transform ConfirmObject
		{
			get {
				if (confirmObject == null) {
					confirmObject = FullScreenPopup.transform.Find ("ConfirmObject");
				}

				return confirmObject;
			}
		}

		UIButtonClick OkButton
		{
			get {
				if (okButton == null) {
					okButton = FullScreenPopup.transform.Find ("Ok").GetComponent<UIButtonClick> ();
				}

				return okButton;
			}
		}

		UIButtonClick CancelButton
		{
			get {
				if (cancelButton == null) {
					cancelButton = FullScreenPopup.transform.Find ("Cancel").GetComponent<UIButtonClick> ();
				}

				return cancelButton;
			}
		}

		bool AllowToClickMainButtons
		{
			get{ return allowToClickMainButtons; }
			// False turns off the UIButtonClick components and tints their sprites gray; true
			// re-enables them in white.
			set {
				allowToClickMainButtons = value;
				if (allowToClickMainButtons) {
					OkButton.enabled = true;
					CancelButton.enabled = true;
					ChangeSpritesColor (OkButton.transform, Color.white);
					ChangeSpritesColor (CancelButton.transform, Color.white);
				} else {
					OkButton.enabled = false;
					CancelButton.enabled = false;
					ChangeSpritesColor (OkButton.transform, Color.gray);
					ChangeSpritesColor (CancelButton.transform, Color.gray);
				}
				
			}
		}

		#endregion

		#region Private Fields
		private List<Drum> SongDrumList;
		private int songTime;
		private MidiPlayer midiPlayer;

		InputField songName;
		Text titleText;
		Text recordingTime;
		Transform confirmObject;
		UIButtonClick okButton;
		UIButtonClick cancelButton;
		bool allowToClickMainButtons;
		/// <summary>
		/// Resting scale of the title; highlightText enlarges it to 0.6 and then returns it to
		/// this.
		/// </summary>
		Vector3 baseScale = new Vector3 (0.5f, 0.5f, 1f);
		private const string baseTitleText = "Enter song name:";
		#endregion

		//SINGLETON MONOBEHAVIOURS----------------------------------------------
		#region Singleton MonoBehaviours

		//FUNCTION--------------------------------------------------------------
		void OnEnable ()
		{
			UIBaseButton.ButtonClicked += new EventHandler<EventArgs> (UIButtonTouchHandler);
		}

		//FUNCTION--------------------------------------------------------------
		void OnDisable ()
		{
			UIBaseButton.ButtonClicked -= new EventHandler<EventArgs> (UIButtonTouchHandler);
		}
		#endregion

		//PUBLIC METHODS--------------------------------------------------------
		#region Public Functions

		public void Init (List<Drum> drumList, int time)
		{
			songTime = time;
			SongDrumList = drumList;
			// Clears any name left over from a previous save.
			SongName.text = string.Empty;
		}

		public void Show ()
		{
			// Declared without override, so a call through a PopupBase reference runs only the
			// base Show.
			base.Show ();
			TitleText.color = Color.white;
			TitleText.transform.localScale = baseScale;
			TitleText.text = baseTitleText;

			ToggleConfirmInfo (false);

			if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer) {
				MidiPlayer.Stop ();
			}
		}

		public void Hide()
		{
			base.Hide ();

			RecordingTime.text = "00:00";

			if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer) {
				MidiPlayer.Play ();
			}
		}

		public void TryToHide()
		{
			// The first call opens the confirmation; a second call while it is visible hides the
			// popup without saving.
			if(!ConfirmObject.gameObject.activeSelf)
				ToggleConfirmInfo (true);
			else
				Hide();
		}

		#endregion

		//USER_INTERNAL METHODS-------------------------------------------------
		#region User-defined Private Functions


		void TrySaveFile()
		{
			// Checks run in order: empty name, more than 17 characters, then an exact
			// case-sensitive match against existing song names. For example, a new 17-character
			// name is saved, while an 18-character one shows "Too long name". Each failure sets
			// the title message and flashes it.
			if (SongName.text != string.Empty) {
				if (SongName.text.Length > 17) {
					TitleText.text = "Too long name";
					StartCoroutine ("highlightText");
				} else {
					bool findName = false;

					foreach (Song item in GameManager.Instance.SongsManager.songs) {
						if (item.songName == SongName.text)
							findName = true;
					}

					if (!findName) {
						// Hide runs only after a successful save, so a failed save leaves the
						// popup open with the error in the title.
						if (SaveFile ())
							Hide ();
					} else {
						TitleText.text = "That name already exist";
						StartCoroutine ("highlightText");
					}
				}
			} else {
				TitleText.text = "Enter song name";
				StartCoroutine ("highlightText");
			}
		}

		//-----------------------------------------------------------------------
		void ChangeSpritesColor(Transform obj, Color color)
		{
			foreach (SpriteRenderer item in obj.GetComponentsInChildren<SpriteRenderer>()) {
				item.color = color;
			}
		}
		//-----------------------------------------------------------------------
		void ToggleConfirmInfo(bool value)
		{
			ConfirmObject.gameObject.SetActive (value);
			// The main buttons are usable exactly when the confirmation panel is hidden.
			AllowToClickMainButtons = !value;
		}
		//-----------------------------------------------------------------------
		bool SaveFile()
		{
			MidiPlayer player = new MidiPlayer ();
			// The Song is built from the typed name and from the drums and time stored by Init.
			bool saveCorrect = player.SaveFile (new Song (SongName.text, SongDrumList, songTime));
			if(!saveCorrect)
				TitleText.text = "Save failed. The file name is not valid";
			else
				Debug.Log ("File saved");
			return saveCorrect;
		}

		#endregion

		//EVENT_HANDLERS--------------------------------------------------------
		#region Event Handler Functions

		void UIButtonTouchHandler (object sender, EventArgs eventArgs)
		{
			UIBaseButton button = (UIBaseButton)sender;
			// RecordCancel only asks for confirmation; ConfirmOk hides without saving, and
			// ConfirmCancel returns to name entry.
			switch (button.buttonClickAction) {
				case GUIModel.GuiActions.RecordOK:
					TrySaveFile ();
					break;

				case GUIModel.GuiActions.RecordCancel:
					ToggleConfirmInfo (true);
					break;

				case GUIModel.GuiActions.ConfirmOk:
					Hide ();
					break;

				case GUIModel.GuiActions.ConfirmCancel:
					ToggleConfirmInfo (false);
					break;
			}
		}

		IEnumerator highlightText()
		{
			// Styling is skipped while the title is inactive; after one second the colour and
			// baseScale are restored, which also undoes the enlargement.
			if (TitleText.gameObject.activeSelf) {
				TitleText.color = Color.red;
				TitleText.transform.localScale = new Vector3 (0.6f, 0.6f, 1);
			}

			yield return new WaitForSeconds (1);

			if (TitleText.gameObject.activeSelf) {
				TitleText.color = Color.white;
				TitleText.transform.localScale = baseScale;
			}
		}

		#endregion
	}
}
