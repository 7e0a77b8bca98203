/*
 * Gives three button states fixed values 0 to 2, making DISABLED the default.
 */
using UnityEngine;

namespace Torvotor.GUI
{
    public enum GUIButtonState
    {
        DISABLED = 0,
        ENABLED = 1,
        HOVER = 2
    }
}
