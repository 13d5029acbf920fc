/*
 * Keeps one status widget per spawned networked ship, keyed by the ship's Transform. A master ship
 * reuses the pre-placed LocalStatus, while any other ship gets a fresh instance of StatusPrefab
 * parented under this object. Each widget is registered, initialized, and given the player's
 * display name when the score request answers. Ship visibility events are forwarded to the
 * matching widget. Destroy events remove only non-master widgets, so LocalStatus is never
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUD : MonoBehaviour 
{
	public GameObject StatusPrefab;
	public NetworkPlayerStatus LocalStatus;

	Dictionary<Transform, NetworkPlayerStatus> statuses = new Dictionary<Transform, NetworkPlayerStatus>();

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable means spawns that happen while the
	/// HUD is disabled never get a widget.
	/// </summary>
	void OnEnable()
	{
		NetworkEventManager.OnNetworkPlayerSpawned += NetworkEvents_OnPlayerSpawned;
		NetworkEventManager.OnNetworkPlayerDestroyed += NetworkEvents_OnPlayerDestroyed;

		EventManager.OnShipBecameVisible += EventManager_OnShipBecameVisible;
		EventManager.OnShipBecameInvisible += EventManager_OnShipBecameInvisible;
	}

	void OnDisable()
	{
		NetworkEventManager.OnNetworkPlayerSpawned -= NetworkEvents_OnPlayerSpawned;
		NetworkEventManager.OnNetworkPlayerDestroyed -= NetworkEvents_OnPlayerDestroyed;

		EventManager.OnShipBecameVisible -= EventManager_OnShipBecameVisible;
		EventManager.OnShipBecameInvisible -= EventManager_OnShipBecameInvisible;
	}

	void NetworkEvents_OnPlayerSpawned(Transform player)
	{
		NetworkPlayerStatus status;
		INetworkShipController shipController = player.GetComponent<INetworkShipController>();
		string ID = shipController.GetPlayerID;

		if (shipController.IsMaster)
		{
			status = LocalStatus;
		} else
		{
			// Position and scale are reset after parenting because SetParent with true keeps the
			// world transform, which can carry the canvas scale into localScale.
			status = Instantiate(StatusPrefab).GetComponent<NetworkPlayerStatus>();
			status.transform.SetParent(transform, true);
			status.transform.position = Vector3.zero;
			status.transform.localScale = Vector3.one;
		}

		// The name is applied only when a non-null score comes back. A null reply leaves the
		// widget without a name until a later Alive state triggers another request.
		NetworkEventManager.RequestNetworkScore(ID, (value) =>
		{
			if (value != null)
			{
				status.UpdateScore(value);
			}
		});
		
		// Dictionary.Add throws if the same Transform spawns twice without a destroy in between.
		statuses.Add(player, status);
		status.Initialize(player, shipController.IsMaster, ID);
	}

	void NetworkEvents_OnPlayerDestroyed(Transform player)
	{
		NetworkPlayerStatus status;
		INetworkShipController shipController = player.GetComponent<INetworkShipController>();

		// The master's entry is never removed, so it stays mapped to LocalStatus for later
		// visibility events.
		if (!shipController.IsMaster && statuses.TryGetValue(player, out status))
		{
			Destroy(status.gameObject);
			statuses.Remove(player);
		}
	}

	void EventManager_OnShipBecameVisible(Transform player)
	{
		NetworkPlayerStatus status;
		if (statuses.TryGetValue(player, out status))
		{
			status.OnTargetVisibilityChanged(true);
		}
	}

	void EventManager_OnShipBecameInvisible(Transform player)
	{
		NetworkPlayerStatus status;
		if (statuses.TryGetValue(player, out status))
		{
			status.OnTargetVisibilityChanged(false);
		}
	}
}
