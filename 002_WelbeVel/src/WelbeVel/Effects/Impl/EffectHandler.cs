/*
 * Drives a single IEffect found on an assigned GameObject. Awake resolves the component once, and
 * each Play, Pause or Stop forwards to it and updates a local playing flag. The flag reflects the
 * last call made, not the particle state, so CountAlive is always 0 or 1. If no IEffect was found,
 * every control call logs an error and leaves the flag unchanged.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// Acts as a handler and a spawner. To spawn effects attach this script to a parent object and drag child a effect from the project view.
    /// This script will act like a spawner.
    /// </summary>
    public class EffectHandler : EffectHandlerBase
    {
        [SerializeField]
        private GameObject _effectGO;

        private IEffect _effect;
        private bool _isPlaying;

        public override int ID
        {
            get
            {
                return _id;
            }
        }

        public override bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
        }

        public override int CountAlive
        {
            get
            {
                return _isPlaying ? 1 : 0;
            }
        }

        /// <summary>
        /// The IEffect is resolved once. If it is missing here, later calls fail with an error log
        /// instead of throwing.
        /// </summary>
        private void Awake()
        {
            if (_effectGO == null)
            {
                Debug.LogError("_effectGO is null, did you forgot to drag in a prefab in to inspector");
                return;
            }

            _effect = _effectGO.GetComponent<IEffect>();
        }

        public override void Instantiation(int id)
        {
            _id = id;
        }

        /// <summary>
        /// Without arguments, the effect replays at this object's current position and rotation.
        /// </summary>
        public override void Play()
        {
            Play(transform.position, transform.rotation);
        }

        public override void Play(Vector3 position)
        {
            Play(position, transform.rotation);
        }

        public override void Play(Vector3 position, Quaternion rotation)
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            // The effect is started before anything moves. The new position and rotation are
            // applied to this handler's transform, not to the effect's.
            _effect.Play();
            transform.position = position;
            transform.rotation = rotation;
            _isPlaying = true;
        }

        public override void Pause()
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            _effect.Pause();
            _isPlaying = false;
        }

        public override void Stop()
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            _effect.Stop();
            _isPlaying = false;
        }
    }
}
