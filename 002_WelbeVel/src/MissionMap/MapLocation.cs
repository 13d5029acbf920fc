/*
 * Map icon for a fixed location whose type, ID and shop data are set in the inspector. The
 * database entry for the LocationType supplies icon defaults, and the instance values are written
 * onto a new Location before registration. Non-island locations snap to the nearest NavMesh point
 * within 1000 units on Start. A player entry is routed by type to a menu or a MissionMapEvents
 * call. Settlement and hub menus first receive the ShopData.
 */
using UnityEngine;
using UnityEngine.AI;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap {
    public class MapLocation : MapIcon {
        public LocationID LocationID;
        public LocationType LocationType;
        public ShopData ShopData;

        protected override void Start() {
            _transform = transform;
            // Replaces the base Start but keeps its order: cache the transform, initialise, then
            // snap.
            Initialise();

            NavMeshHit hit;
            // An area mask of -1 samples every NavMesh area.
            if (LocationType != LocationType.Island && NavMesh.SamplePosition(transform.position, out hit, 1000, -1)) {
                transform.position = hit.position;
            }
        }

        public override void Initialise() {
            newLoc = Singleton<Database>.Instance.GetLocation(LocationType);
            trigger = gameObject.AddComponent<TriggerObject>();
            // Unlike the base class, radiusMultiplier is not applied here.
            trigger.SetRadius(TRIGGER_RADIUS * (int)newLoc.IconSize);
            trigger.SetLayer(LayerMask.NameToLayer(TRIGGER_LAYER));
            trigger.OnTriggerEnterEvent += TriggerEnter;
            trigger.OnTriggerEmptyEvent += TriggerEmpty;

            newLoc = new Database.Location(newLoc);
            newLoc.LocationID = LocationID;
            newLoc.ShopData = ShopData;
            newLoc.MapIconPrefab = MapIconPrefab;
            MissionMapEvents.RegisterMapIcon(this.transform, newLoc, (useIconOffest) ? iconOffset : noOffset);
            initialised = true;
        }

        protected override void PlayerTriggerEnter() {
            // Location types without a case do nothing on entry.
            switch (LocationType) {
                case LocationType.Settlement:
                    int skillXp = RewardManager.GetExperienceFromQuestLevel(0);
                    InventoryItem skilLRequirement = RewardManager.GetQuestRequirement(skillXp);

                    // The menu opens before the settlement event fires.
                    OpenMenu("SettlementFrame");
                    MissionMapEvents.EnterSettlement(LocationID, ShopData);
                    break;
                case LocationType.Hub:
                    OpenMenu("ShopMenu");
                    MissionMapEvents.EnterHub();
                    break;
                case LocationType.MainQuest:
                    MissionMapEvents.ShowMainQuest();
                    break;
                case LocationType.StoryQuest: {
                    MissionMapEvents.ShowStoryQuest();
                    break;
                }
                case LocationType.TutorialShip:
                    MissionMapEvents.CombatTutorialShip();
                    break;
            }
        }

        /// <summary>
        /// When ShopData is set, it is assigned to every IMenuData component on the menu's rect
        /// before opening. With no ShopData the menu opens unchanged. The result of
        /// MenuManager.OpenMenu is returned.
        /// </summary>
        protected MenuInfo OpenMenu(string menuName) {
            if (ShopData != null) {
                MenuInfo mInfo = MenuManager.Instance.GetMenuInfo(menuName, true);
                if (mInfo != null && mInfo.MenuRect != null) {
                    IMenuData[] menuDatas = mInfo.MenuRect.GetComponents<IMenuData>();
                    foreach (IMenuData menuData in menuDatas) {
                        menuData.MenuData = ShopData;
                    }
                }
            }
            return MenuManager.Instance.OpenMenu(menuName, true, true);
        }
    }
}
