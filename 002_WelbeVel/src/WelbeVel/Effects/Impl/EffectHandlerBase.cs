using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// Abstract base for all implementations
    /// </summary>
    public abstract class EffectHandlerBase : MonoBehaviour, IEffectHandler
    {
        /// <summary>
        /// Backing id, set by subclasses in Instantiation. The positional Play overloads default to
        /// empty bodies, so a subclass that does not override them ignores position and rotation
        /// requests.
        /// </summary>
        protected int _id;

        /// <summary>
        /// Return the assigned id
        /// </summary>
        public abstract int ID { get; }

        /// <summary>
        /// Is the effect playing
        /// </summary>
        public abstract bool IsPlaying { get; }

        /// <summary>
        /// Count all alive effects
        /// </summary>
        public abstract int CountAlive { get; }

        /// <summary>
        /// Add the ID to this object
        /// </summary>
        /// <param name="id"></param>
        public abstract void Instantiation(int id);

        /// <summary>
        /// Play the effect on the current LTW.
        /// </summary>
        public abstract void Play();

        /// <summary>
        /// Play the effect on the given position
        /// </summary>
        /// <param name="position"></param>
        public virtual void Play(Vector3 position)
        {
        }

        /// <summary>
        /// Play the effect on the given position and rotation
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public virtual void Play(Vector3 position, Quaternion rotation)
        {
        }

        /// <summary>
        /// Pause the PlayerEffect
        /// </summary>
        public abstract void Pause();

        /// <summary>
        /// Stop the PlayerEffect
        /// </summary>
        public abstract void Stop();
    }
}
