using UnityEngine;

namespace Torvotor.GUI
{
    /// <summary>
    /// A GUIButton with two looks, its "Checked" and "Unchecked" children; IsChecked shows one and
    /// hides the other (the metronome's play button shows play and stop this way).
    /// </summary>
    public class GUICheckBox : GUIButton
    {
        bool isChecked;

        Transform checkedLook;
        Transform uncheckedLook;

        /// <summary>
        /// Setting it always updates the visible child, even when the value does not change.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                // Hides one child before showing the other so both are never visible together.
                if (isChecked)
                {
                    UncheckedLook.gameObject.SetActive(false);
                    CheckedLook.gameObject.SetActive(true);
                }
                else
                {
                    CheckedLook.gameObject.SetActive(false);
                    UncheckedLook.gameObject.SetActive(true);
                }
            }
        }

        Transform CheckedLook
        {
            get
            {
                if (checkedLook == null)
                {
                    checkedLook = transform.Find("Checked");
                }
                return checkedLook;
            }
        }

        Transform UncheckedLook
        {
            get
            {
                if (uncheckedLook == null)
                {
                    uncheckedLook = transform.Find("Unchecked");
                }
                return uncheckedLook;
            }
        }

        /// <summary>
        /// Starts in the unchecked look, matching isChecked's default.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            IsChecked = isChecked;
        }
    }
}
