namespace Torvotor.Percussion.GUI
{
    /// <summary>
    /// The hi-hat's pedal; it never shows a name label (DrumsGUIManager.ToggleDrumsNames leaves it
    /// out too).
    /// </summary>
    public class UIDrumHiHatPedalButton : UIDrumHiHatButton
    {

        #region Public methods

        public override void Init(string openName, string closedName)
        {
            base.Init(openName, closedName);
            NameOn = false;
        }

        #endregion
    }
}
