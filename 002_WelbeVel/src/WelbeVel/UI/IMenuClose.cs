using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Has the same MenuClose signature as IMenuEffect, so one class can implement both with one
    /// method.
    /// </summary>
    public interface IMenuClose
    {
        /// <summary>
        /// The event to implement per window/class for closing it
        /// </summary>
        void MenuClose();
    }
}
