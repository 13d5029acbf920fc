namespace WelbeVel.InfoScreens.Api
{
    /// <summary>
    /// Has the functionality of being turned on and off.
    /// </summary>
    public interface IShowable
    {
        /// <summary>
        /// Show state.
        /// </summary>
        bool IsShowing { get; }

        /// <summary>
        /// Shows the screen.
        /// </summary>
        void Show();

        /// <summary>
        /// Hides the screen.
        /// </summary>
        void Hide();
    }
}
