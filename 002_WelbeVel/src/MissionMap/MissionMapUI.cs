/*
 * Connects MissionMapEvents and three menu panels. Show events open the matching panel and then
 * call MissionMapEvents.OpenMenu; engage loads the combat scene, accepting a treasure mission
 * stores the player's map position and loads the treasure scene, and escape or decline closes the
 * menu. OnDisable mirrors each subscription.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Pirates;
using WelbeVel.Quests;
using WelbeVel.UI;

namespace MissionMap
{
    public class MissionMapUI : MonoBehaviour
    {
        [SerializeField]
        private RectTransform UIMenuRoot;

        [SerializeField]
        private EngageCombatUI engageCombatUI;

        [SerializeField]
        private StartMainQuestUI mainQuestUI;

        [SerializeField]
        private MissionMapHiddenTreasureUI hiddenTreasureUI;

        [SerializeField]
        private UIButton closeMenuButton;

        public UIButton CloseMenuButton { get { return closeMenuButton; } }

        private LocationID currentSettlement;

        private void OnEnable()
        {
            MissionMapEvents.OnShowMainQuest += OnShowMainQuest;
            MissionMapEvents.OnShowStoryQuest += OnShowStoryQuest;
            MissionMapEvents.OnStartCombat += OnStartCombat;
            // Overload resolution binds this to the EnemyShipData version of OnStartCombat.
            MissionMapEvents.OnStartCombatData += OnStartCombat;
            MissionMapEvents.OnEnterTreasureLocation += OnEnterTreasureLocation;
            engageCombatUI.OnEngageCombat += OnEngageCombat;
            engageCombatUI.OnEscapeCombat += OnEscapeCombat;
            mainQuestUI.OnEngageCombat += OnEngageCombat;
            mainQuestUI.OnEscapeCombat += OnEscapeCombat;
            hiddenTreasureUI.OnAcceptMission += OnAcceptTreasureMission;
            // Declining reuses the escape handler, which only closes the menu.
            hiddenTreasureUI.OnDeclineMission += OnEscapeCombat;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnShowMainQuest -= OnShowMainQuest;
            MissionMapEvents.OnShowStoryQuest -= OnShowStoryQuest;
            MissionMapEvents.OnStartCombat -= OnStartCombat;
            MissionMapEvents.OnStartCombatData -= OnStartCombat;
            MissionMapEvents.OnEnterTreasureLocation -= OnEnterTreasureLocation;
            engageCombatUI.OnEngageCombat -= OnEngageCombat;
            engageCombatUI.OnEscapeCombat -= OnEscapeCombat;
            mainQuestUI.OnEngageCombat -= OnEngageCombat;
            mainQuestUI.OnEscapeCombat -= OnEscapeCombat;
            hiddenTreasureUI.OnAcceptMission -= OnAcceptTreasureMission;
            hiddenTreasureUI.OnDeclineMission -= OnEscapeCombat;
        }

        private void Awake()
        {
            // Unity calls Awake before this object's OnEnable, so quests are initialised before
            // any event arrives.
            QuestManager.Initialise();
        }

        private void OnStartCombat(Transform ship)
        {
            engageCombatUI.StartCombat(ship);
            MissionMapEvents.OpenMenu();
        }

        private void OnStartCombat(EnemyShipData shipData)
        {
            engageCombatUI.StartCombat(shipData);
            MissionMapEvents.OpenMenu();
        }

        private void OnShowMainQuest()
        {
            mainQuestUI.ShowMainMission();
            MissionMapEvents.OpenMenu();
        }

        private void OnShowStoryQuest()
        {
            mainQuestUI.ShowStoryMission();
            MissionMapEvents.OpenMenu();
        }

        private void OnEnterTreasureLocation()
        {
            hiddenTreasureUI.ShowMainMission();
            MissionMapEvents.OpenMenu();
        }

        private void OnEngageCombat()
        {
            // Time scale is set back to 1 before loading, so the next scene runs at normal speed.
            Time.timeScale = 1f;
            Singleton<LoadInScenes>.Instance.LoadGameplay();
        }

        private void OnAcceptTreasureMission()
        {
            // Clears the stored enemy and records the player's map position and rotation before
            // leaving the map.
            PlayerData.CurrentEnemy = null;
            var player = MissionMapEvents.RequestPlayer();
            PlayerData.MapLocation = player.position;
            PlayerData.MapRotation = player.eulerAngles;
            Time.timeScale = 1f;
            Singleton<LoadInScenes>.Instance.LoadTreasureGameplay();
        }

        private void OnEscapeCombat()
        {
            MissionMapEvents.CloseMenu();
        }
    }
}
