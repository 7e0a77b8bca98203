namespace Torvotor.Percussion.GUI
{
    /// <summary>
    /// The hi-hat's plate; shows its open state on the left panel's hi-hat toggle.
    /// </summary>
    public class UIDrumHiHatPlateButton : UIDrumHiHatButton
    {

        #region Private Fields

        private DrumsGUIManager drumsGUI;

        #endregion

        #region Private Properties

        DrumsGUIManager DrumsGUI
        {
            get
            {
                if (drumsGUI == null)
                {
                    drumsGUI = FindObjectOfType<DrumsGUIManager>();
                }

                return drumsGUI;
            }
        }

        #endregion

        #region Singleton MonoBehaviours

        protected override void OnEnable()
        {
            base.OnEnable();
            Settings.OnToggleHiHat += Settings_OnToggleHiHat;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Settings.OnToggleHiHat -= Settings_OnToggleHiHat;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Also called by the players after they switched the hi-hats for a recorded or MIDI note.
        /// </summary>
        public void Settings_OnToggleHiHat()
        {
            DrumsGUI.OpenHiHatOnPlayingFromFile(IsOpen);
        }

        #endregion
    }
}
