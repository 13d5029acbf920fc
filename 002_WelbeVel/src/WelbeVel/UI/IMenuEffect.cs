using System;
using UnityEngine;

namespace WelbeVel.UI
{
    public interface IMenuEffect
    {
        /// <summary>
        /// The event to implement per window/class for opening it
        /// </summary>
        void MenuOpen();

        /// <summary>
        /// The event to implement per window/class for disabling it
        /// </summary>
        void MenuDisable();

        /// <summary>
        /// The event to implement per window/class for closing it
        /// </summary>
        void MenuClose();

        /// <summary>
        /// Passes the effect itself, so a single listener can tell several effects apart.
        /// </summary>
        event Action<IMenuEffect> OnEffectFinish;

        /// <summary>
        /// A read-only flag, set by the effect, that says whether callers wait for OnEffectFinish.
        /// </summary>
        bool WaitforEffectToFinish { get; }
    }
}
