/*
 * Map icon that registers with the database's Settlement defaults and its own LocationID. On
 * player entry it opens the inspector-chosen menu, passing CloseParent and SaveInHistory straight
 * to MenuManager.OpenMenu. Unlike MapLocation it attaches no shop data and does no NavMesh
 * snapping.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap {
    public class MapLocationCustomMenu : MapIcon {

        public LocationID LocationID;
        [Space, MenuName]public string MenuName;
        public bool CloseParent = true;
        public bool SaveInHistory = true;

        public override void Initialise() {
            // Settlement defaults set the icon size, and therefore the trigger radius, regardless
            // of what the menu is for.
            newLoc = Singleton<Database>.Instance.GetLocation(LocationType.Settlement);
            trigger = gameObject.AddComponent<TriggerObject>();
            trigger.SetRadius(TRIGGER_RADIUS * (int)newLoc.IconSize);
            trigger.SetLayer(LayerMask.NameToLayer(TRIGGER_LAYER));
            trigger.OnTriggerEnterEvent += TriggerEnter;
            trigger.OnTriggerEmptyEvent += TriggerEmpty;

            newLoc = new Database.Location(newLoc);
            newLoc.LocationID = LocationID;
            newLoc.MapIconPrefab = MapIconPrefab;
            MissionMapEvents.RegisterMapIcon(this.transform, newLoc, (useIconOffest) ? iconOffset : noOffset);
            initialised = true;
        }

        protected override void PlayerTriggerEnter() {
            MenuManager.Instance.OpenMenu(MenuName, CloseParent, SaveInHistory);
        }

    }
}
