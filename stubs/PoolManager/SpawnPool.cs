// Stand-in for PathologicalGames' SpawnPool: a pool component that instantiates prefabs or reuses despawned instances, kept under its own transform.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Registers in PoolManager.Pools under poolName (the object's name when empty) on Awake.
    /// Spawn reuses a despawned instance of the same prefab, or instantiates a new one; Despawn
    /// deactivates the instance and keeps it for the next Spawn.
    /// </summary>
    public partial class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly HashSet<Transform> spawned = new HashSet<Transform>();
        private readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform);
        }

        public Transform Spawn(Transform prefab)
        {
            Transform instance = null;
            List<Transform> free;
            if (despawned.TryGetValue(prefab, out free))
            {
                while (free.Count > 0 && instance == null)
                {
                    instance = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }

            if (instance == null)
            {
                instance = Instantiate(prefab, transform);
                prefabOf[instance] = prefab;
            }
            else
            {
                instance.SetParent(transform);
                instance.gameObject.SetActive(true);
            }

            spawned.Add(instance);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance + " was not spawned by this pool");
                return;
            }

            instance.gameObject.SetActive(false);
            instance.SetParent(transform);

            List<Transform> free;
            Transform prefab = prefabOf[instance];
            if (!despawned.TryGetValue(prefab, out free))
            {
                free = new List<Transform>();
                despawned[prefab] = free;
            }
            free.Add(instance);
        }
    }
}
