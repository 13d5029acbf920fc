using UnityEngine;
using Random = UnityEngine.Random;
using PathologicalGames;

/// <summary>
/// Answers spawn and recycle requests from EventManager and NetworkEventManager with the
/// "Projectiles" and "Ships" pools.
/// </summary>
public class SpawnManager : MonoBehaviour {

	protected SpawnPool projectilePool;
	protected SpawnPool ShipsPool;

	//Event
	void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so a disabled manager answers nothing.
		// Network pickups reuse the projectile handlers and the Projectiles pool.
		EventManager.OnRequestSpawnProjectile += EventManager_OnRequestSpawnProjectile;
		EventManager.OnDespawnProjectile += EventManager_OnDespawnProjectile;
		EventManager.OnRequestEnemy += EventManager_OnRequestEnemy;
		EventManager.OnShipRecycle += EventManager_OnEnemyRecycle;

		//Event with network callbacks.
		NetworkEventManager.OnRequestSpawnPickup += EventManager_OnRequestSpawnProjectile;
		NetworkEventManager.OnDespawnPickup += EventManager_OnDespawnProjectile;
	}
		
	void OnDisable()
	{
		EventManager.OnRequestSpawnProjectile -= EventManager_OnRequestSpawnProjectile;
		EventManager.OnDespawnProjectile -= EventManager_OnDespawnProjectile;
		EventManager.OnRequestEnemy -= EventManager_OnRequestEnemy;
		EventManager.OnShipRecycle -= EventManager_OnEnemyRecycle;

		//Event with network callbacks.
		NetworkEventManager.OnRequestSpawnPickup -= EventManager_OnRequestSpawnProjectile;
		NetworkEventManager.OnDespawnPickup -= EventManager_OnDespawnProjectile;
	}

	// Use this for initialization
	void Start () 
	{
		//Set the pools
		projectilePool = PoolManager.Pools["Projectiles"];
		ShipsPool = PoolManager.Pools["Ships"];
	}

	//Spawn a network ship instance.
	GameObject EventManager_OnRequestEnemy(GameObject item)
	{
		// Requests can arrive before Start has assigned the pools, so each handler fetches its
		// pool while still null.
		if (ShipsPool == null) ShipsPool = PoolManager.Pools["Ships"];
		return ShipsPool.Spawn(item).gameObject;
	}

	/// <summary>
	/// Give the instance back to the pool system.
	/// </summary>
	/// <param name="item">Item.</param>
	void EventManager_OnEnemyRecycle(Transform item)
	{
		if (item == null) return;
		if (ShipsPool == null) ShipsPool = PoolManager.Pools["Ships"];

		if (ShipsPool!=null)
		{
			item.SetParent(this.transform);
			ShipsPool.Despawn(item.transform);
		}
	}

	/// <summary>
	/// GET A PROJECTILE
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	Transform EventManager_OnRequestSpawnProjectile(Transform item)
	{
		if (projectilePool == null) projectilePool = PoolManager.Pools["Projectiles"];
		return projectilePool.Spawn(item);
	}

	/// <summary>
	/// Give the instance back to the pool system.
	/// </summary>
	/// <param name="item">Item.</param>
	void EventManager_OnDespawnProjectile(Transform item)
	{
		if (projectilePool == null) projectilePool = PoolManager.Pools["Projectiles"];

		// Items this pool has not spawned, including ones already despawned, are ignored.
		if (projectilePool!=null && projectilePool.IsSpawned(item))
		{
			projectilePool.Despawn(item);
		}
	}
}
