using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.TorvotorGUI;
using Torvotor.Percussion.Utils;

namespace Torvotor.Percussion.GUI
{
    /// <summary>
    /// Drum pad: a press plays its sound through the scene's DrumsManager at the pad's own volume,
    /// shows the press look and reports the hit; in auto-drummer mode a press only mutes or
    /// unmutes the pad.
    /// </summary>
    public class UIDrumButton : UIButtonClick
    {

        #region Protected Fields

        protected int songID;
        protected int id;
        /// <summary>
        /// Next pad ID; every Init takes one, so the order of Init calls numbers the pads.
        /// </summary>
        protected static int myID;
        protected bool vibrateOn;
        protected bool autoDrummerModeActiveButton;
        protected float volume;
        [SerializeField]
        protected int baseOrderLayer;
        protected Vector3 basePosition;

        #endregion

        #region Private Fields

        private DrumsManager drumsManager;
        private SpriteRenderer sprite;
        private Transform nameLabel;
        private Transform volumeContainer;
        private Slider volumeSlider;
        private bool nameOn;
        private bool volumeSliderOn;

        #endregion

        #region Public Fields

        /// <summary>
        /// How far the pad sinks while pressed, and for how long.
        /// </summary>
        public Vector3 pressOffset = new Vector3(0f, -0.05f, 0f);
        public float pressTime = 0.1f;
        /// <summary>
        /// How long a pad stays lit after a MIDI hit in demo mode.
        /// </summary>
        public float lightTime = 0.2f;

        #endregion

        #region Public Properties

        public int ID
        {
            get { return id; }
        }

        public bool AutoDrummerModeActiveButton
        {
            get { return autoDrummerModeActiveButton; }
            set { autoDrummerModeActiveButton = value; }
        }

        public bool VibrateOn
        {
            get { return vibrateOn; }
            set { vibrateOn = value; }
        }

        /// <summary>
        /// Shows or hides the pad's name label.
        /// </summary>
        public bool NameOn
        {
            get { return nameOn; }
            set
            {
                nameOn = value;
                NameLabel.gameObject.SetActive(nameOn);
            }
        }

        /// <summary>
        /// Shows or hides the pad's volume slider.
        /// </summary>
        public bool VolumeSliderOn
        {
            get { return volumeSliderOn; }
            set
            {
                volumeSliderOn = value;
                VolumeContainer.gameObject.SetActive(volumeSliderOn);
            }
        }

        #endregion

        #region Protected Properties

        protected DrumsManager DrumsManager
        {
            get
            {
                if (drumsManager == null)
                {
                    drumsManager = FindObjectOfType<DrumsManager>();
                }

                return drumsManager;
            }
        }

        protected SpriteRenderer Sprite
        {
            get
            {
                if (sprite == null)
                {
                    sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
                }

                return sprite;
            }
        }

        protected Transform NameLabel
        {
            get
            {
                if (nameLabel == null)
                {
                    nameLabel = transform.Find("Name");
                }

                return nameLabel;
            }
        }

        protected Transform VolumeContainer
        {
            get
            {
                if (volumeContainer == null)
                {
                    volumeContainer = transform.Find("VolumeContainer");
                }

                return volumeContainer;
            }
        }

        protected Slider VolumeSlider
        {
            get
            {
                if (volumeSlider == null)
                {
                    volumeSlider = VolumeContainer.Find("VolumeSlider").GetComponent<Slider>();
                }

                return volumeSlider;
            }
        }

        #endregion

        #region Singleton MonoBehaviours

        protected override void Awake()
        {
            base.Awake();
            VolumeSlider.onValueChanged.AddListener(VolumeSlider_OnValueChanged);
        }

        /// <summary>
        /// The press handler is added after base.OnEnable, so TouchDown of the same touch runs
        /// before PressButton.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            pressGesture.Pressed += pressGesture_Pressed;
            Settings.OnGameModeChange += Settings_OnGameModeChange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            pressGesture.Pressed -= pressGesture_Pressed;
            Settings.OnGameModeChange -= Settings_OnGameModeChange;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reloads the pad's sound; the old ID is passed so the manager can unload it.
        /// </summary>
        public void ChangeSound(string songName)
        {
            songID = DrumsManager.LoadSound(songName, songID);
        }

        public void Init(string songName)
        {
            songID = DrumsManager.LoadSound(songName);

            // IDs are handed out in the order Init is called, and the drum volume setting is
            // looked up by that ID.
            id = myID++;

            NameOn = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DrumsName);
            vibrateOn = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations);
            autoDrummerModeActiveButton = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Automat);
            VolumeSlider.value = volume = GameManager.Instance.Settings.GetDrumsVolumeValue(id);

            //grafika
            buttonClickAction = GUIModel.GuiActions.Drum;
            Sprite.sortingLayerName = Constants.SortingLayerNames.DRUMS;
            Sprite.sortingOrder = baseOrderLayer;
            basePosition = gameObject.transform.localPosition;
            VolumeContainer.gameObject.SetActive(false);

            // Applies the current mode once, since the change event only fires on later changes.
            Settings_OnGameModeChange();
        }

        /// <summary>
        /// In auto-drummer mode a press only toggles whether this pad is active (white) or muted
        /// (gray); no sound is played.
        /// </summary>
        public virtual void PressButton()
        {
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

        public virtual void BasePressButton()
        {
            BasePressButton(songID, volume, true);

            if (OnDrumClick != null)
            {
                OnDrumClick(ID);
            }
        }

        /// <summary>
        /// A hit from the MIDI player: in demo mode the pad only lights up (the backing track holds
        /// the drums), in auto-drummer mode it plays its sound.
        /// </summary>
        public virtual void MidiPressButton()
        {
            if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong)
            {
                ChangeSpritesColor(Color.white);
                StartCoroutine("ColorChangeCoroutine");
            }
            else if (GameManager.Instance.GameMode == Settings.GameMode.AutoDrummer)
            {
                DrumsManager.PlaySound(songID, volume);
            }

            ButtonPressBehavior();
            if (OnDrumClick != null)
            {
                OnDrumClick(ID);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Plays the sound (the manager applies the master volume), shows the press look when
        /// pressLook is set, and vibrates when vibration is on.
        /// </summary>
        protected void BasePressButton(int soundID, float soundVolume, bool pressLook)
        {
            DrumsManager.PlaySound(soundID, soundVolume);

            if (pressLook)
                ButtonPressBehavior();

            if (vibrateOn)
                Handheld.Vibrate();
        }

        /// <summary>
        /// Press look: the pad sinks a little and is drawn above its neighbours for pressTime.
        /// </summary>
        protected void ButtonPressBehavior()
        {
            StopCoroutine("PressCoroutine");
            StartCoroutine("PressCoroutine");
        }

        /// <summary>
        /// Colours every sprite of the pad, the inactive looks included.
        /// </summary>
        protected void ChangeSpritesColor(Color color)
        {
            foreach (SpriteRenderer spriteRenderer in Sprite.GetComponentsInChildren<SpriteRenderer>(true))
            {
                spriteRenderer.color = color;
            }
        }

        protected IEnumerator PressCoroutine()
        {
            Sprite.sortingOrder = baseOrderLayer + 1;
            transform.localPosition = basePosition + pressOffset;

            yield return new WaitForSeconds(pressTime);

            transform.localPosition = basePosition;
            Sprite.sortingOrder = baseOrderLayer;
        }

        /// <summary>
        /// Started by name after a demo hit lit the pad; dims it again unless the mode changed
        /// meanwhile.
        /// </summary>
        protected IEnumerator ColorChangeCoroutine()
        {
            yield return new WaitForSeconds(lightTime);

            if (GameManager.Instance.GameMode == Settings.GameMode.DemoSong)
                ChangeSpritesColor(Color.gray);
        }

        #endregion

        #region Event Handlers

        private void pressGesture_Pressed(object sender, EventArgs e)
        {
            PressButton();
        }

        private void VolumeSlider_OnValueChanged(float value)
        {
            volume = value;
            GameManager.Instance.Settings.SetDrumsVolumeValue(volume, id);
        }

        /// <summary>
        /// Demo: every pad takes part and is dimmed until a MIDI hit lights it. Auto-drummer: each
        /// pad starts as the Automat setting says, white if active, gray if muted. Free play:
        /// white.
        /// </summary>
        protected void Settings_OnGameModeChange()
        {
            switch (GameManager.Instance.GameMode)
            {
                case Settings.GameMode.DemoSong:
                    autoDrummerModeActiveButton = true;
                    ChangeSpritesColor(Color.gray);
                    break;
                case Settings.GameMode.AutoDrummer:
                    autoDrummerModeActiveButton = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Automat);
                    if (autoDrummerModeActiveButton)
                        ChangeSpritesColor(Color.white);
                    else
                        ChangeSpritesColor(Color.gray);
                    break;
                default:
                    ChangeSpritesColor(Color.white);
                    break;
            }
        }

        #endregion

        public delegate void DrumClick(int ID);
        public event DrumClick OnDrumClick;
    }
}
