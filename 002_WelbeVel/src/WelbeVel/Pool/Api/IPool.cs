namespace WelbeVel.Pool.Api
{
    /// <summary>
    /// Items learn their owner through IPoolableItem.Pool. Every Pop overload has a twin that adds
    /// a handleAutomatic flag, matching the IsAutomatic state that IPoolableItem exposes.
    /// </summary>
    public interface IPool
    {
        /// <summary>
        /// Amount of all poolable items in the pool.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Creates the pool with the default settings.
        /// 
        /// </summary>
        void Instantiation(IPoolableItem prefab, int capacity, bool resizable);

        /// <summary>
        /// Creates the pool. 
        /// 
        /// </summary>
        /// <param name="capacity">Capacity of the pool.</param>
        /// <param name="resizable">Will the pool expand ?</param>
        void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState);

        /// <summary>
        /// Creates the pool. 
        /// 
        /// </summary>
        /// <param name="capacity">Capacity of the pool.</param>
        /// <param name="resizable">Will the pool expand ?</param>
        void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState);

        /// <summary>
        /// Toggles the same debug state that the Instantiation overloads take as debugState.
        /// </summary>
        void SetDebug(bool debugState);

        /// <summary>
        /// Gets one item from pool
        /// 
        /// </summary>
        IPoolableItem Pop();

        /// <summary>
        /// Same as Pop(), plus the handleAutomatic flag.
        /// </summary>
        IPoolableItem Pop(bool handleAutomatic);

        /// <summary>
        /// Gets one item from pool and applies the postion
        /// 
        /// </summary>
        /// <param name="position">Position of item</param>
        IPoolableItem Pop(UnityEngine.Vector3 position);

        /// <summary>
        /// Same as Pop(position), plus the handleAutomatic flag.
        /// </summary>
        IPoolableItem Pop(UnityEngine.Vector3 position, bool handleAutomatic);

        /// <summary>
        /// Gets one item from pool and applies the postion and rotation
        /// 
        /// </summary>
        /// <param name="position">Position of item</param>
        /// <param name="rotation">Rotation of item</param>
        IPoolableItem Pop(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation);

        /// <summary>
        /// Same as Pop(position, rotation), plus the handleAutomatic flag.
        /// </summary>
        IPoolableItem Pop(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, bool handleAutomatic);

        /// <summary>
        /// Inserts a new item back to pool.
        /// 
        /// </summary>
        /// <param name="item">Item to insert.</param>
        void Push(IPoolableItem item);
    }
}
