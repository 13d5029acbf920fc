using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Has the same MenuDisable signature as IMenuEffect, so one method serves both.
    /// </summary>
    public interface IMenuDisable
    {
        /// <summary>
        /// The event to implement per window/class for disabling it
        /// </summary>
        void MenuDisable();
	}
}
