namespace WelbeVel.UI
{
    /// <summary>
    /// The type of closing for the current window.
    /// </summary>
    public enum CurrentWindowType
    {
        /// <summary>
        /// Set the current window to disable
        /// </summary>
        Diasable,

        /// <summary>
        /// Disable all windows in overlap and the base.
        /// </summary>
        DiasableAll,


        /// <summary>
        /// Set the current window to closed
        /// </summary>
        Close,

        /// <summary>
        /// Close all windows in overlap and set base as current window.
        /// </summary>
        CloseAll,

        /// <summary>
        /// Sets an action for the unity button to do nothing.
        /// </summary>
        None
    }
}
