namespace WelbeVel.UI
{
    /// <summary>
    /// Setting the state of the object.
    /// </summary>
    public enum MenuState
    {
        /// <summary>
        /// Closes the window.
        /// </summary>
        Close,

        /// <summary>
        /// Disables the window
        /// </summary>
        Disable,

        /// <summary>
        /// Shows the window.
        /// </summary>
        Open
    }
}
