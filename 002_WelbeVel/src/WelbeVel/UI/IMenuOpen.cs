using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Has the same MenuOpen signature as IMenuEffect, so one method serves both.
    /// </summary>
    public interface IMenuOpen
    {
        /// <summary>
        /// The event to implement per window/class for opening it
        /// </summary>
        void MenuOpen();
    }
}
