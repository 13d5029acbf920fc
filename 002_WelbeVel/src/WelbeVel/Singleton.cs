using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// Base of the game's one-of-a-kind components (Account, Database, LoadInScenes, ...).
    /// Instance returns the live object: the one already in the scene, or else a new GameObject
    /// named after the type that carries it. Each object runs Ini once, on its Awake or on its
    /// first use through Instance, whichever comes first.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        private bool _singletonInitialized;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    T found = FindObjectOfType<T>();
                    if (found == null)
                    {
                        // AddComponent runs Awake, which registers the new object and runs Ini.
                        found = new GameObject(typeof(T).Name).AddComponent<T>();
                    }

                    if (_instance == null)
                    {
                        _instance = found;
                    }

                    Singleton<T> singleton = _instance as Singleton<T>;
                    if (singleton != null)
                    {
                        singleton.InitializeSingleton();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// True keeps the object alive across scene loads. Overridden by singletons that belong to
        /// one scene.
        /// </summary>
        protected virtual bool _dontDestroyOnLoad { get { return true; } }

        /// <summary>
        /// The one-time setup of the singleton. Runs once per object, after it became Instance.
        /// </summary>
        protected virtual void Ini()
        {
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }

            if (_instance != this)
            {
                // A second copy (for example from a reloaded scene) gives way to the live one.
                Destroy(this);
                return;
            }

            InitializeSingleton();
        }

        /// <summary>
        /// Frees Instance when the live object goes, so the next use finds or creates a new one.
        /// </summary>
        public virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private void InitializeSingleton()
        {
            if (_singletonInitialized)
            {
                return;
            }

            _singletonInitialized = true;

            if (_dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }

            Ini();
        }
    }
}
