/*
 * On start, sends each building's level through HubEvents, using the array position as the
 * BuildingType value, so the element order must match that enum.
 */
using UnityEngine;
using WelbeVel.Hub;

public class BuildingManager : MonoBehaviour
{
    public MenuBaseData[] buildings;

    void Start()
    {
        SetBuildings();
    }

    public void SetBuildings()
    {
        int buildingCount = buildings.Length;
        for (int buildingIndex = 0; buildingIndex < buildingCount; buildingIndex++)
        {
            HubEvents.BuildingUpdated((BuildingType)buildingIndex, buildings[buildingIndex].GetLevel());
        }
    }
}
