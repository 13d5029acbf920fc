namespace WelbeVel.UI
{
    /// <summary>
    /// Set the state of the window.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// The state of the new window.
        /// </summary>
        None,

        /// <summary>
        /// The new window will be enabled.
        /// </summary>
        Active,

        /// <summary>
        /// The new window will be disabled.
        /// </summary>
        InActive,

        /// <summary>
        /// The new window will be highlighted and selected.
        /// </summary>
        Selected,

        /// <summary>
        /// Disables then current and all windows in the overlap.
        /// </summary>
        DisableAll
    }
}
