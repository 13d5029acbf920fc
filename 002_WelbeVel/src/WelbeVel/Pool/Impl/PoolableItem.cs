/*
 * A MonoBehaviour that a pool hands out and takes back. Enable activates the GameObject. Ready
 * marks the item idle, pushes it back to its pool when it is automatic, then raises OnReady.
 */
using System;
using UnityEngine;
using WelbeVel.Pool.Api;
namespace WelbeVel.Pool.Impl
{

    public class PoolableItem : MonoBehaviour, IPoolableItem
    {
        

		public event Action OnReady;

		protected IPool _pool;
		protected bool _isAutomatic;
		protected bool _isEnabled;
		protected bool _isAlive;

		public GameObject GameObject { get { return gameObject; } }
		public Transform Transform { get { return transform; } }
		public bool IsAlive { get { return _isAlive; } }
		public IPool Pool { get { return _pool; } }
		public bool IsAutomatic { get { return _isAutomatic; } }
		public bool IsEnabled { get { return _isEnabled; } }

		/// <summary>
		/// Ready pushes the item back only when this flag is true and a pool is given.
		/// </summary>
		public virtual void SetAutomaticState(bool state, IPool pool)
		{
			_isAutomatic = state;
			_pool = pool;
		}

		public virtual void ResetState()
		{
			// Clears only the pool reference; _isAutomatic keeps its value.
			_pool = null;
		}

		public virtual void Enable()
		{
			gameObject.SetActive(true);
			_isEnabled = true;
		}

		public virtual void Disable()
		{
			// Leaves _isEnabled unchanged; only Ready resets it.
			gameObject.SetActive(false);
		}

		public virtual void Ready()
		{
			_isEnabled = false;
			if (_isAutomatic && _pool != null)
				_pool.Push(this);

			// Raised after Push has been called.
			OnReady?.Invoke();
		}
    }
}
