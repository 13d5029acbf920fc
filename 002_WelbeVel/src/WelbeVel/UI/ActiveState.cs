namespace WelbeVel.UI
{
    /// <summary>
    /// State of the UI.
    /// </summary>
    public enum ActiveState
    {
        /// <summary>
        /// None is 0, so a field left unset is neither enabled nor disabled.
        /// </summary>
        None,

        Disable,

        Enable
    }
}
