/*
 * Lets a snare drum button play either its main sound or a rim shot, depending on where the touch
 * lands. TouchDown sets PlayRimShot from the touch's distance to a circle, and the press methods
 * then use rimShotID or songID based on that flag. Init must run before any press: it loads both
 * sounds, reads the drum settings and applies the rim-shot and game-mode state. Every press path
 * raises OnDrumClick with the drum ID and whether the rim shot was chosen.
 */
using UnityEngine;
using Torvotor.Percussion;
using Torvotor.TorvotorGUI;
using Torvotor.Percussion.Utils;

namespace Torvotor.Percussion.GUI
{
    public class UISnareDrumButton : UIDrumButton
    {

        #region Private Fields

        /// <summary>
        /// Handle returned by DrumsManager.LoadSound for the rim-shot sample; it is used instead of
        /// songID whenever PlayRimShot is set.
        /// </summary>
        private int rimShotID;
        private bool playRimShot;
        private Transform rimShotFrame;
        private bool rimShot;

        #endregion

        #region Public Fields

        /// <summary>
        /// Offset in world units from the button's position to the centre of the drum head; a touch
        /// farther than circleRadius from this point counts as the rim.
        /// </summary>
        public Vector2 circleCenter = new Vector2(0.01f, 0.51f);
        public float circleRadius = 0.8f;

        #endregion

        #region Public Properties

        public bool PlayRimShot
        {
            get { return playRimShot; }
            set { playRimShot = value; }
        }

        Transform RimShotFrame
        {
            get
            {
                if (rimShotFrame == null)
                {
                    rimShotFrame = transform.Find("Sprite/RimShot");
                }

                return rimShotFrame;
            }
        }

        public bool RimShot
        {
            get { return rimShot; }
            set { rimShot = value; }
        }

        #endregion

        #region Singleton MonoBehaviours

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Settings.OnRimShotChange += Settings_OnRimShotChange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Settings.OnRimShotChange -= Settings_OnRimShotChange;
        }

        #endregion

        #region Public methods

        public void ChangeSound(string songName, string rimShotName)
        {
            base.ChangeSound(songName);
            rimShotID = DrumsManager.LoadSound(rimShotName, rimShotID);

        }

        public void Init(string songName, string rimShotName)
        {
            songID = DrumsManager.LoadSound(songName);
            rimShotID = DrumsManager.LoadSound(rimShotName);

            // Post-increment: this button takes myID's current value and myID then advances, so
            // the next Init gets the next value; id also picks the stored volume below.
            id = myID++;

            NameOn = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DrumsName);
            vibrateOn = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations);
            autoDrummerModeActiveButton = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Automat);
            RimShot = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.RimShot);
            VolumeSlider.value = volume = GameManager.Instance.Settings.GetDrumsVolumeValue(id);

            //grafika
            buttonClickAction = GUIModel.GuiActions.Drum;
            Sprite.sortingLayerName = Constants.SortingLayerNames.DRUMS;
            Sprite.sortingOrder = baseOrderLayer;
            basePosition = gameObject.transform.localPosition;
            VolumeContainer.gameObject.SetActive(false);

            // Settings events fire only on change, so both handlers are called once here to apply
            // the current rim-shot frame and game mode.
            Settings_OnRimShotChange();
            Settings_OnGameModeChange();
        }

        public override void PressButton()
        {
            // In AutoDrummer mode a tap plays nothing; it toggles AutoDrummerModeActiveButton and
            // tints the sprites white when set and gray when cleared.
            if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer)
            {
                AutoDrummerModeActiveButton = !AutoDrummerModeActiveButton;

                if (AutoDrummerModeActiveButton)
                {
                    ChangeSpritesColor(Color.white);
                }
                else
                {
                    ChangeSpritesColor(Color.gray);
                }
            }
            else
            {
                BasePressButton();
            }
        }

        public override void BasePressButton()
        {
            // PlayRimShot holds the result of the latest TouchDown, so the sound follows where the
            // last touch landed.
            if (PlayRimShot)
                BasePressButton(rimShotID, volume, true);
            else
                BasePressButton(songID, volume, true);

            if (OnDrumClick != null)
            {
                OnDrumClick(ID, PlayRimShot);
            }
        }

        //od midi
        public override void MidiPressButton()
        {

            // DemoSong mode only flashes the sprites and AutoDrummer mode plays the chosen sound
            // directly; any other mode plays nothing here but still runs the press behaviour and
            // raises the event.
            if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong)
            {
                ChangeSpritesColor(Color.white);
                StartCoroutine("ColorChangeCoroutine");
            }
            else if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer)
            {
                if (PlayRimShot)
                    DrumsManager.PlaySound(rimShotID, volume);
                else
                    DrumsManager.PlaySound(songID, volume);
            }

            ButtonPressBehavior();
            if (OnDrumClick != null)
            {
                OnDrumClick(ID, PlayRimShot);
            }
        }


        public void CheckTouchPos(TouchScript.Hit.ITouchHit2D touch)
        {
            TouchDown(touch);
        }

        #endregion


        #region Protected methods



        protected override void TouchDown(TouchScript.Hit.ITouchHit2D touch)
        {
            base.TouchDown(touch);

            Vector2 center = transform.position;
            // Example: with the button at (0, 0) the circle centre is (0.01, 0.51); a touch at
            // (0.01, 1.4) is 0.89 away, more than 0.8, so with RimShot on it plays a rim shot,
            // while a touch at (0, 0) is about 0.51 away and plays the head.
            if (RimShot && Vector2.Distance(touch.Point, center + circleCenter) > circleRadius)
                PlayRimShot = true;
            else
                PlayRimShot = false;
        }


        #endregion

        #region Event Handlers

        /// <summary>
        /// Re-reads the setting instead of taking an argument, and shows the RimShot frame child
        /// only while rim shots are enabled.
        /// </summary>
        private void Settings_OnRimShotChange()
        {
            RimShot = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.RimShot);
            if (RimShot)
                RimShotFrame.gameObject.SetActive(true);
            else
                RimShotFrame.gameObject.SetActive(false);
        }
        #endregion

        public delegate void DrumClick(int ID, bool rimShot);
        public event DrumClick OnDrumClick;
    }
}
