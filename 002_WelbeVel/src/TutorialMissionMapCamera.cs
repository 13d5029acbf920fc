/*
 * Moves the mission-map camera to a chosen target each time this object is enabled, then fires
 * OnComplete and switches itself off. OnEnable picks the target by FindObject: a map location with
 * the given LocationID, the player ship, or an enemy ship nearest that location. Any other choice,
 * or a search that finds nothing, leaves the camera aimed at this object's own transform. The
 * nearest-object helpers compare squared distances. When no location matches, they fall back to
 * the first item of the sequence.
 */
using MissionMap;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialMissionMapCamera : MonoBehaviour
{

  public enum FindType
  {
    LocationID,
    PlayerShip,
    EnemyShip,
    Reset
  }

  public FindType FindObject;
  public LocationID LocationID;
	public UnityEngine.Events.UnityEvent OnComplete;

	private void OnEnable()
  {
    // Default target, kept for Reset, for LocationID.None and whenever a search finds nothing.
    Transform trans = gameObject.transform;
    switch (FindObject)
    {
      case FindType.LocationID:
        if (LocationID == LocationID.None)
          break;

        MapLocation[] locations = FindObjectsOfType<MapLocation>();
        if (locations != null)
        {
          MapLocation location = Array.Find(locations, (MapLocation a) => {
            return a.LocationID == LocationID;
          });

          if (location != null)
          {
            trans = location.transform;
          }
        }

        break;
      case FindType.PlayerShip:
        PlayerMapShip playerShip = FindObjectOfType<PlayerMapShip>();
        if (playerShip != null)
        {
          trans = playerShip.transform;
        }
        break;
      case FindType.EnemyShip:
        MissionMap.MissionMap missionMap = FindObjectOfType<MissionMap.MissionMap>();
        MapShip enemyShip = null;
        MapLocation[] mapLocations = FindObjectsOfType<MapLocation>();
        // Picks the spawned NPC ship closest to the location with LocationID; if no such location
        // exists, the first spawned ship is used instead.
        GameObject shipObj = FindObjCloseToLocationID(missionMap.NpcSpawnedShips, mapLocations, LocationID);
        if (shipObj != null)
          enemyShip = shipObj.GetComponent<MapShip>();

        // Falls back to any MapShip in the scene when no spawned ship was found.
        if (enemyShip == null)
          enemyShip = FindObjectOfType<MapShip>();

        if (enemyShip != null)
        {
          trans = enemyShip.transform;
        }
        break;
    }

    MissionMapEvents.CameraMoveToTarget(trans, () => {
			if (OnComplete != null)
				OnComplete.Invoke();
			
			// Deactivating means a later SetActive(true) runs OnEnable and the whole search again.
			gameObject.SetActive(false);
		});
  }

  protected T FindObjCloseToLocationID<T>(IEnumerable<T> array, MapLocation[] mapLocations, LocationID locationID) where T: MonoBehaviour
  {
    MapLocation trans = Array.Find(mapLocations, (MapLocation a) => {
      return a.LocationID == locationID;
    });

    if (trans != null)
    {
      return FindObjCloseToPosition(array, trans.transform.position);
    }

    var itr = array.GetEnumerator();
    if (itr.MoveNext())
    {
      return itr.Current;
    }

    return null;
  }

  protected GameObject FindObjCloseToLocationID(IEnumerable<GameObject> array, MapLocation[] mapLocations, LocationID locationID)
  {  
    MapLocation trans = Array.Find(mapLocations, (MapLocation a) => {
      return a.LocationID == locationID;
    });

    if (trans != null)
    {
      return FindObjCloseToPosition(array, trans.transform.position);
    }

    var itr = array.GetEnumerator();
    if (itr.MoveNext())
    {
      return itr.Current;
    }

    return null;
  }

  protected GameObject FindObjCloseToPosition(IEnumerable<GameObject> array, Vector3 pos)
  {
    GameObject obj = null;
    float minSqr = float.MaxValue;
    foreach (var component in array)
    {
      // Squared distance skips the square root but keeps the same order: from pos at the origin,
      // (3,4,0) gives 25 and (1,1,0) gives 2, so the second wins. The strict comparison keeps the
      // first of equally near objects, and an empty sequence returns null.
      float newSqr = Vector3.SqrMagnitude(component.transform.position - pos);
      if (newSqr < minSqr)
      {
        minSqr = newSqr;
        obj = component;
      }
    }

    return obj;
  }

  protected T FindObjCloseToPosition<T>(IEnumerable<T> array, Vector3 pos) where T : MonoBehaviour
  {
    T obj = null;
    float minSqr = float.MaxValue;
    foreach (var component in array)
    {
      float newSqr = Vector3.SqrMagnitude(component.transform.position - pos);
      if (newSqr < minSqr)
      {
        minSqr = newSqr;
        obj = component;
      }
    }

    return obj;
  }
}
