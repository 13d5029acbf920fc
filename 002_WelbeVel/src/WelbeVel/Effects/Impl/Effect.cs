using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// IEffect implementation on a specific effect prefab. Add this script on a parent object with a <see cref="ParticleSystem"/>
    /// as first child and it will take control of it.
    /// </summary>
    public class Effect : MonoBehaviour, IEffect
    {
        [SerializeField]
        private ParticleSystem _particleSystem;
        [SerializeField]
        private bool _withChildren;

        private bool _isPlaying;

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public bool IsAlive
        {
            get
            {
                // Without a particle system the effect counts as dead; otherwise alive means the
                // system reports isPlaying.
                return _particleSystem != null ? _particleSystem.isPlaying : false;
            }
        }

        public void Pause()
        {
            if (_particleSystem != null)
            {
                // _withChildren decides whether child particle systems follow the same Pause, Play
                // and Stop.
                _particleSystem.Pause(_withChildren);
            }
        }

        public void Play()
        {
            if (_particleSystem != null)
            {
                _particleSystem.Play(_withChildren);
            }
        }

        public void Stop()
        {
            if (_particleSystem != null)
            {
                _particleSystem.Stop(_withChildren);
            }
        }

        private void Awake()
        {
            GetParticleSystem();
        }

        private void OnEnable()
        {
            GetParticleSystem();
        }

        private void GetParticleSystem()
        {
            // Find the particle system, this can be left out off the inspector
            // But we will need a Awake and OnEnable call for this.
            // Left it because this can be a handy option.
            if (_particleSystem == null)
            {
                // Only the first ParticleSystem found on this object or its children is used; a
                // system assigned in the inspector is never replaced.
                _particleSystem = GetComponentInChildren<ParticleSystem>();
            }
        }
    }
}
