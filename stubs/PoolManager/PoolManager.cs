// Stand-in for PathologicalGames' PoolManager: the SpawnPools of the scene, by name.
using System.Collections.Generic;

namespace PathologicalGames
{
    public static partial class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>Pools by name; an unknown name gives null.</summary>
    public partial class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            // An unknown name gives null here; PoolManager's dictionary throws
            // KeyNotFoundException instead.
            get
            {
                SpawnPool pool;
                pools.TryGetValue(poolName, out pool);
                return pool;
            }
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pools.TryGetValue(pool.poolName, out known) && known == pool)
            {
                pools.Remove(pool.poolName);
            }
        }
    }
}
