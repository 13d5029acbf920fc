using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// State settings for the button.
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// No state, button does nothing.
        /// </summary>
        None,

        /// <summary>
        /// Button disabled all windows when clicked.
        /// </summary>
        DisableButton,

        /// <summary>
        /// Button selets another window but does not disable current one.
        /// </summary>
        SelectButton,

        /// <summary>
        /// Hides the button.
        /// </summary>
        HideButton
    }
}
