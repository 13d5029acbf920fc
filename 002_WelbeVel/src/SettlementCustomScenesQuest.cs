/*
 * Base quest settings for missions played in custom scenes: the map-location prefab to spawn, an
 * optional nearby location with a distance, and the scene names to load. Its save data is a
 * SettlementCustomScenesQuestData.
 */
using UnityEngine;
using MissionMap;
using WelbeVel.Quests;
using WelbeVel.Tools;

[System.Serializable]
[CreateAssetMenu(fileName = "CustomMapQuest", menuName = "Pirates/Quests/Settlement/Custom Map Quest", order = 1)]
public class SettlementCustomScenesQuest : SettlementQuestData
{
    [Space(10f)]
    [Header("Location")]
    public MapLocationCustomScenes MapLocation;
    [Tooltip("Optional")]
    public LocationID NearLocation;
    public float DistanceFromLocation;

    [ScenePicker, Header("Scenes to load")]
    public string[] Scenes;

    public override SettlementQuestMissionData CreateNewMissionSaveData()
    {
        return new SettlementCustomScenesQuestData();
    }
}
