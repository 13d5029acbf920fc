/*
 * Spawns a fixed mix of normal and drunk pedestrians in Start. Each one gets a spawn point and a
 * destination drawn from the TownBuildings lists, plus a reference to this manager.
 * ResetPedestrian and PedestrianAvoidance are public entry points. PedestrianAvoidance acts only
 * once as many reports as pedestrians have arrived.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;


public class TownPedestriansManager : MonoBehaviour
{
    public int amountOfDrunkPedestrians = 0;
    public int amountOfNormalPedestrians = 0;
    public GameObject PedestrianPrefab;
    public GameObject PederstrianParent;
    public TownBuildings Buildings;
    private List<Vector2> PedestrianIndexAndSpeed = new List<Vector2>();
    private List<Pedestrian> SpawnedPedestrians = new List<Pedestrian>();
    /// <summary>
    /// Set in Start; PedestrianAvoidance compares its report count against it.
    /// </summary>
    private int MaxAmountOfPedestrians;


    private void Start()
    {
        MaxAmountOfPedestrians = amountOfDrunkPedestrians + amountOfNormalPedestrians;
        SpawnPedestrians();
    }


    public void SpawnPedestrians()
    {
        int NormalPedestriansSpawned = 0;
        int DrunkPedestriansSpawned = 0;

        // Normal pedestrians fill the first amountOfNormalPedestrians passes and drunk ones fill
        // the rest. For example, 3 normal and 2 drunk make x 0 to 2 normal and x 3 to 4 drunk.
        for (int x = 0; x < MaxAmountOfPedestrians; x++)
        {
            if (NormalPedestriansSpawned < amountOfNormalPedestrians)
            {
                Vector3 SpawnPoint = SpawnLocation(true);

                GameObject newObj = Instantiate(PedestrianPrefab, SpawnPoint, Quaternion.identity, PederstrianParent.transform);

                Pedestrian PedestrianObj = newObj.GetComponent<Pedestrian>();

                PedestrianObj.agent.Warp(SpawnPoint);

                SpawnedPedestrians.Add(PedestrianObj);
                PedestrianObj.Initialize(PedestrianType.Normal, PedestrianDestination(true), this, DrunkPedestriansSpawned, x);

                NormalPedestriansSpawned++;

            }
            else
            {
                Vector3 SpawnPoint = SpawnLocation(false);

                GameObject newObj = Instantiate(PedestrianPrefab, SpawnPoint, Quaternion.identity, PederstrianParent.transform);

                Pedestrian PedestrianObj = newObj.GetComponent<Pedestrian>();
                PedestrianObj.agent.Warp(SpawnPoint);

                SpawnedPedestrians.Add(PedestrianObj);
                PedestrianObj.Initialize(PedestrianType.Drunk, PedestrianDestination(false), this, DrunkPedestriansSpawned, x);
            }

            DrunkPedestriansSpawned++;
        }
    }

    /// <summary>
    /// Draws a random point and removes it from its list, so no two pedestrians share a spawn
    /// point. Each list needs at least as many entries as pedestrians of that kind. The removals
    /// persist for later calls.
    /// </summary>
    public Vector3 SpawnLocation(bool IsNormal)
    {
        Vector3 SpawnPoint = Vector3.zero;

        if (IsNormal)
        {
            Transform Home = Buildings.NormalSpawnPoints[Random.Range(0, Buildings.NormalSpawnPoints.Count)];

            Buildings.NormalSpawnPoints.Remove(Home);


            SpawnPoint = Home.position;
        }
        else
        {
            Transform Home = Buildings.DrunkSpawnPoints[Random.Range(0, Buildings.DrunkSpawnPoints.Count)];

            Buildings.DrunkSpawnPoints.Remove(Home);

            SpawnPoint = Home.position;
        }

        return SpawnPoint;
    }

    /// <summary>
    /// Destinations are not removed, so several pedestrians may head to the same place.
    /// </summary>
    public Vector3 PedestrianDestination(bool IsNormal)
    {
        if (IsNormal)
        {
            return Buildings.NormalDestinations[Random.Range(0, Buildings.NormalDestinations.Count)].position;
        }
        else
        {
            return Buildings.DrunkDestinations[Random.Range(0, Buildings.DrunkDestinations.Count)].position;
        }
    }

    /// <summary>
    /// Returns a random house spawn point for a restart and writes a fresh destination of the
    /// matching kind to destination.
    /// </summary>
    public Vector3 ResetPedestrian(bool IsNormal, out Vector3 destination)
    {

        if (IsNormal)
        {
            destination = PedestrianDestination(true);
        }
        else
        {
            destination = PedestrianDestination(false);
        }

        return Buildings.HouseSpawnPoints[Random.Range(0, Buildings.HouseSpawnPoints.Count)].position;
    }

    /// <summary>
    /// Gathers index and speed pairs. When the count reaches MaxAmountOfPedestrians, pairs are
    /// sorted fastest first and each rank becomes that agent's avoidancePriority, so the fastest
    /// gets 0. For example, speeds 1.5, 3 and 2 for indices 0, 1 and 2 give priorities 2, 0 and 1.
    /// The list is never cleared.
    /// </summary>
    public void PedestrianAvoidance(int indexNum, float speed)
    {
        PedestrianIndexAndSpeed.Add(new Vector2(indexNum, speed));

        if (PedestrianIndexAndSpeed.Count == MaxAmountOfPedestrians)
        {
            PedestrianIndexAndSpeed.Sort((vec1, vec2) => vec1.y.CompareTo(vec2.y));
            PedestrianIndexAndSpeed.Reverse();

            for (int x = 0; x < SpawnedPedestrians.Count; x++)
            {
                SpawnedPedestrians[Mathf.RoundToInt(PedestrianIndexAndSpeed[x].x)].agent.avoidancePriority = x;
            }
        }
    }

    [System.Serializable]
    public class TownBuildings
    {
        public List<Transform> HouseSpawnPoints = new List<Transform>();
        public List<Transform> NormalSpawnPoints = new List<Transform>();
        public List<Transform> DrunkSpawnPoints = new List<Transform>();
        public List<Transform> DrunkDestinations = new List<Transform>();
        public List<Transform> NormalDestinations = new List<Transform>();
    }
}
