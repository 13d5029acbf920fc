/*
 * Contract for objects held by an IPool. Each exposes its GameObject, Transform and owning Pool,
 * can be enabled, disabled and reset, and reports whether it is alive. SetAutomaticState takes an
 * automatic flag with a pool, read back through IsAutomatic and Pool, and Ready pairs with the
 * OnReady event.
 */
using System;
using UnityEngine;

namespace WelbeVel.Pool.Api
{
    public interface IPoolableItem
    {
        event Action OnReady;

        GameObject GameObject { get; }

        Transform Transform { get; }

        IPool Pool { get; }

        bool IsAutomatic { get; }

        /// <summary>
        /// Whether the item is active or not.
        /// </summary>
        bool IsEnabled { get; }

        bool IsAlive { get; }

        void SetAutomaticState(bool state, IPool pool);

        void ResetState();

        void Enable();

        void Disable();

        void Ready();
    }
}
