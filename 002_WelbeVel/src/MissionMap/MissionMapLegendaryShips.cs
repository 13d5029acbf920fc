/*
 * Places legendary enemy ships on the mission map and keeps them in step with saved progress.
 * Start spawns each undefeated saved ship whose data spawns at start-up, then registers RemoteData
 * so that a remote-config event ship can be added. SpawnEventShip reconciles saved event entries
 * with the current event name and season, and creates and saves a new entry when none matches.
 * Each spawn instantiates the NPC prefab at a named static point or a random point, gives it that
 * point's waypoints, tracks it and posts a notification. OnDestroy unregisters the fetch, clears
 * notification callbacks and destroys the tracked ships.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MissionMap
{
  public class MissionMapLegendaryShips : MonoBehaviour
  {
    [Header("Legendary Ships")]
    public GameObject NPCShipPrefab;
    public Transform LegendaryRandomShipsSpawns;
    public Transform LegendaryStaticSpawns;

    [WelbeVel.UI.MenuName]
    public string LegendaryShipsMenu;

    /// <summary>
    /// Pool of unused random spawn points; each pick removes one, so ships take different points
    /// until the pool runs out and is refilled from the spawn parent.
    /// </summary>
    protected List<Transform> _legendaryShipLocations = new List<Transform>();
    protected List<MapShip> _legendaryShips = new List<MapShip>();

    public virtual void Start()
    {
      var saveData = LegendaryShipSaveDataHelper.LoadList();
      for (var i = 0; i < saveData.Count; i++)
      {
        if (saveData[i].Defeated || saveData[i].LegendaryShipData.SpawnOnStartUp == false)
        {
          continue;
        }

        SpawnLegendaryShip(saveData[i]);
      }
      WelbeVel.RemoteConfig.RemoteConfig.AddFetch(RemoteData);
    }

    protected virtual void RemoteData()
    {
      // An empty or missing event name means no event ship is spawned.
      var shipName = WelbeVel.RemoteConfig.RemoteConfig.GetString("LegendaryShipEvent", string.Empty);
      var season = WelbeVel.RemoteConfig.RemoteConfig.GetInt("LegendaryShipEventSeason", 0);

      if (string.IsNullOrEmpty(shipName) == false)
      {
        SpawnEventShip(shipName, season);
      }
    }

    protected virtual void OnDestroy()
    {
      WelbeVel.RemoteConfig.RemoteConfig.RemoveFetch(RemoteData);
      foreach (var legendaryShip in _legendaryShips)
      {
        if (legendaryShip != null)
        {
          var eShip = legendaryShip.ShipData as LegendaryEnemyShipData;

          // Notification callbacks capture ship transforms, so they are cleared before the ships
          // are destroyed.
          var notif = eShip.ShipData as INotification;
          if (notif != null)
          {
            notif.Notification.OnActivate = null;
          }

          Destroy(legendaryShip.gameObject);
        }
      }
      _legendaryShips.Clear();
    }

    protected Transform GetStaticLocation(string name)
    {
      // A parent with no children serves as the spawn point itself; otherwise a child name that is
      // not found gives null.
      if (LegendaryStaticSpawns.childCount == 0)
      {
        return LegendaryStaticSpawns;
      }
      return LegendaryStaticSpawns.Find(name);
    }

    protected Transform GetRandomLocation()
    {
      if (_legendaryShipLocations.Count == 0)
      {
        for (var i = 0; i < LegendaryRandomShipsSpawns.childCount; i++)
        {
          _legendaryShipLocations.Add(LegendaryRandomShipsSpawns.GetChild(i));
        }
      }

      if (_legendaryShipLocations.Count == 0)
      {
        Debug.LogError("Legendary ShipsLocations Parent does not have any child objects");
        return null;
      }

      // Picks and removes a random entry; Random.Range with integers excludes the upper bound.
      var rand = Mathf.Min(UnityEngine.Random.Range(0, _legendaryShipLocations.Count), _legendaryShipLocations.Count - 1);
      var spawn = _legendaryShipLocations[rand];
      _legendaryShipLocations.RemoveAt(rand);

      return spawn;
    }

    public List<Vector3> GetWayPoints(Transform trans)
    {
      var waypoints = new List<Vector3>();
      // A spawn point without children gives a single waypoint at its own position; otherwise each
      // child's position is used in sibling order.
      if (trans.childCount == 0)
      {
        waypoints.Add(trans.position);
        return waypoints;
      }

      for (int i = 0; i < trans.childCount; i++)
      {
        waypoints.Add(trans.GetChild(i).position);
      }

      return waypoints;
    }

    [ContextMenu("Spawn Legendary Event Ship")]
    void DebugSpawnLegendaryEventShip()
    {
      SpawnEventShip("ZhengShi", 1);
    }

    public void DisableAllLegendaryShips()
    {
      foreach (var legendaryShip in _legendaryShips)
      {
        if (legendaryShip != null)
        {
          // Ships are hidden, not destroyed, and stay in the tracked list.
          legendaryShip.gameObject.SetActive(false);
        }
      }
    }

    public void RemoveShip(string id)
    {
      for (var i = 0; i < _legendaryShips.Count; i++)
      {
        var legendaryShip = _legendaryShips[i];
        var eShip = legendaryShip.ShipData as LegendaryEnemyShipData;
        // Matches on the id of the legendary data asset held by the ship's enemy data.
        if (eShip != null && eShip.ShipData.id == id)
        {
          Destroy(legendaryShip.gameObject);
          _legendaryShips.RemoveAt(i);
        }
      }
    }

    public ShipType GetShipType(string shipName)
    {
      // Compares against the enum names without regard to case and casts the matching index to
      // ShipType; an unknown name falls back to Blackbeard.
      var names = System.Enum.GetNames(typeof(ShipType));
      for (var i = 0; i < names.Length; i++)
      {
        if (names[i].ToLower() == shipName.ToLower())
        {
          return (ShipType)i;
        }
      }

      return ShipType.Blackbeard;
    }

    public void SpawnEventShip(string shipName, int season)
    {
      var type = GetShipType(shipName);

      var saveList = LegendaryShipSaveDataHelper.LoadList();
      LegendaryShipSaveData save = null;
      for (var i = 0; i < saveList.Count; i++)
      {
        var lshipSave = saveList[i];
        // Only event entries (SpawnOnStartUp false) are reconciled. The one matching this season
        // and type is kept, and the others are dropped from the list and their map ships removed.
        if (lshipSave.LegendaryShipData.SpawnOnStartUp == false)
        {
          if (lshipSave.Season == season && lshipSave.ShipType == type)
          {
            save = lshipSave;
          }
          else
          {
            saveList.RemoveAt(i);
            // Steps back so that the element shifted into slot i is still checked.
            i--;
            RemoveShip(lshipSave.Id);
          }
        }
      }

      if (save == null)
      {
        LegendaryShipEventData shipData = null;
        // Uses the first event asset whose player-level range contains the account level; if none
        // does, the last event asset found is used.
        for (int i = 0; i < WelbeVel.Singleton<Database>.Instance.LegendaryShipData.Length; i++)
        {
          var data = WelbeVel.Singleton<Database>.Instance.LegendaryShipData[i] as LegendaryShipEventData;
          if (data != null)
          {
            shipData = data;
            if (shipData.PlayerLevel.InRange(WelbeVel.Singleton<Account>.Instance.Level))
            {
              break;
            }
          }
        }

        if (shipData == null)
        {
          return;
        }

        var lshipInfo = shipData.CreateDefaultSaveData();
        lshipInfo.Season = season;
        lshipInfo.ShipType = type;
        saveList.Add(lshipInfo);

        // Saving here also stores the removals made above.
        LegendaryShipSaveDataHelper.Save(saveList);
        SpawnLegendaryShip(lshipInfo);
      }
      else
      {
        if (save.Defeated == false)
        {
          var canSpawn = true;
          // Spawning is skipped if a ship with the same data id is already on the map, so a second
          // call does not duplicate it.
          for (var i = 0; i < _legendaryShips.Count; i++)
          {
            var legendaryShip = _legendaryShips[i];
            var eShip = legendaryShip.ShipData as LegendaryEnemyShipData;
            if (eShip != null && eShip.ShipData.id == save.Id)
            {
              canSpawn = false;
            }
          }

          if (canSpawn)
          {
            SpawnLegendaryShip(save);
          }
        }
      }
    }

    public void SpawnLegendaryShip(LegendaryShipSaveData legendaryShipInfo)
    {
      var locationName = legendaryShipInfo.LegendaryShipData.LocationName;
      // A location name selects a named static spawn point; without one, a random point is taken
      // from the pool.
      var trans = (string.IsNullOrEmpty(locationName)) ? GetRandomLocation() : GetStaticLocation(locationName);

      SpawnLegendaryShip(legendaryShipInfo, trans);
    }

    public void SpawnLegendaryShip(LegendaryShipSaveData legendaryShipInfo, Transform trans)
    {
      var eShip = legendaryShipInfo.GetShipData();

      var mShip = Instantiate<GameObject>(NPCShipPrefab);
      mShip.name = legendaryShipInfo.LegendaryShipData.name;

      mShip.transform.position = trans.position;
      mShip.transform.rotation = trans.rotation;

      var npcShip = mShip.transform.GetComponent<MapShip>();

      MissionMapEvents.RegisterShip(npcShip.transform);

      npcShip.ShipData = eShip;
      npcShip.SetWaypoints(GetWayPoints(trans));
      npcShip.SetAlly(false);
      npcShip.Islegendary = true;
      npcShip.SpawnShip();
      npcShip.PlaySpawnAnimation();

      mShip.SetActive(true);

      _legendaryShips.Add(npcShip);

      ShowNotification(legendaryShipInfo.LegendaryShipData, npcShip.transform);
    }

    protected void ShowNotification(LegendaryShipDataBase legendaryShipData, Transform target)
    {
      var noti = legendaryShipData as INotification;
      if (noti != null)
      {
        var notif = noti.Notification;
        // Resetting first leaves a single camera handler even when the same notification asset is
        // reused for a new spawn.
        notif.OnActivate = null;
        notif.OnActivate += () =>
        {
          // Activating the notification moves the camera to the ship unless a move is already
          // running. The camera is freed one second after arrival, using a delayed call set to
          // ignore time scale.
          if (MissionMapEvents.RequestCameraTargetType() != CameraTarget.MoveToTarget)
          {
            MissionMapEvents.CameraMoveToTarget(target, () =>
            {
              DOVirtual.DelayedCall(1f, () =>
              {
                MissionMapEvents.SetCameraTarget(CameraTarget.Free);
              }, true).SetUpdate(true);
            });
          }
        };
        NotificationLogUI.AddNotification("LegendaryShip", notif, true, true);
      }
    }
  }
}
