using UnityEngine;

namespace Torvotor.Percussion.GUI
{
    /// <summary>
    /// Hi-hat pad with two sounds and two looks, open and closed; IsOpen says which is in use.
    /// </summary>
    public class UIDrumHiHatButton : UIDrumButton
    {

        #region Private Fields

        private int closedSongID;
        private bool isOpen;
        private Transform openSprite;
        private Transform closedSprite;

        #endregion

        #region Public Properties

        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; }
        }

        #endregion

        #region Private Properties

        Transform OpenSprite
        {
            get
            {
                if (openSprite == null)
                {
                    openSprite = transform.Find("Sprite/Open");
                }

                return openSprite;
            }
        }

        Transform ClosedSprite
        {
            get
            {
                if (closedSprite == null)
                {
                    closedSprite = transform.Find("Sprite/Closed");
                }

                return closedSprite;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Same steps as a one-sound pad with the open sound, then the closed sound; starts open
        /// or closed as the ToggleHiHat setting says.
        /// </summary>
        public virtual void Init(string openName, string closedName)
        {
            base.Init(openName);
            closedSongID = DrumsManager.LoadSound(closedName);

            OpenHiHat(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.ToggleHiHat));
        }

        /// <summary>
        /// Puts the open or the closed sound and look in use.
        /// </summary>
        public void OpenHiHat(bool open)
        {
            IsOpen = open;

            // Hides one look before showing the other so both are never visible together.
            if (IsOpen)
            {
                ClosedSprite.gameObject.SetActive(false);
                OpenSprite.gameObject.SetActive(true);
            }
            else
            {
                OpenSprite.gameObject.SetActive(false);
                ClosedSprite.gameObject.SetActive(true);
            }
        }

        public override void BasePressButton()
        {
            if (IsOpen)
                BasePressButton(songID, volume, true);
            else
                BasePressButton(closedSongID, volume, true);

            if (OnDrumClick != null)
            {
                // Subscribers get the pad ID and whether it was open, so a recording can replay
                // the same sound.
                OnDrumClick(ID, IsOpen);
            }
        }

        //od midi
        public override void MidiPressButton()
        {
            if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong)
            {
                ChangeSpritesColor(Color.white);
                StartCoroutine("ColorChangeCoroutine");
            }
            else if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer)
            {
                if (IsOpen)
                    DrumsManager.PlaySound(songID, volume);
                else
                    DrumsManager.PlaySound(closedSongID, volume);
            }

            ButtonPressBehavior();
            if (OnDrumClick != null)
            {
                OnDrumClick(ID, IsOpen);
            }
        }

        #endregion

        public new delegate void DrumClick(int ID, bool openHiHat);
        public new event DrumClick OnDrumClick;
    }
}
