/*
 * Spawns one random custom-scene quest on the mission map once a shared QuestTimer reports that
 * its wait is over. OnEnable finds or creates the timer, and LateUpdate polls it while no sudden
 * quest is active. StartQuest picks a quest and a battlemap, builds fresh save data and a map
 * location, and enters the mission map. OnDisable destroys the location and resets the state, and
 * it is the only place questActive goes back to false.
 */
using I2.Loc;
using MissionMap;
using UnityEngine;
using WelbeVel.Quests;
using WelbeVel.Tools;

public class SuddenQuest : MonoBehaviour
{
    [Header("Quests")]
    public SettlementCustomScenesQuest[] quests;

    [Header("Battlemaps")]
    [ScenePicker]
    public string[] battlemaps;

    [HideInInspector]
    public SettlementCustomScenesQuest randomQuest;

    [Header("Quest Timer")]
    public GameObject QuestTimer;

    private string randomBattlemap;
    private MapLocationCustomScenes mapLocation;
    private SettlementCustomScenesQuestData questData;
    private bool questActive;
    private QuestTimer questTimer;

    public void OnEnable()
    {
        // Reuses any QuestTimer already in the scene and instantiates the QuestTimer prefab only
        // when none exists.
        questTimer = FindObjectOfType<QuestTimer>();
        if (questTimer == null)
        {
            var go = Instantiate(QuestTimer);
            questTimer = go.GetComponent<QuestTimer>();
        }
    }

    public void OnDisable()
    {
        randomQuest = null;
        questData = null;

        if (mapLocation != null)
            Destroy(mapLocation.gameObject);
        randomBattlemap = null;

        questActive = false;
    }

    public void LateUpdate()
    {
        if (!questActive && questTimer.WaitTimeOver())
        {
            StartQuest();
        }
    }

    public void StartQuest()
    {
        questActive = true;
        Debug.Log("Created sudden quest.");

        randomQuest = quests[Random.Range(0, quests.Length)];
        randomBattlemap = battlemaps[Random.Range(0, battlemaps.Length)];

        questData = new SettlementCustomScenesQuestData();

        mapLocation = Instantiate(randomQuest.MapLocation);

        mapLocation.SetUIInfo(new CustomSettlementQuestUIInfo(randomQuest));

        mapLocation.Scenes = randomQuest.Scenes;
        mapLocation.Scenes[0] = randomBattlemap;

        questData.SetMapLocation(mapLocation);
        questData.EnterMissionMap();

        mapLocation.MoveToRandomPosition(2000, false);
    }
}
