/*
 * Reuses the FlagsCustomize shop for sails: it swaps in the sail list from Database, its own
 * unlock save key and list item prefab, and reads and writes the SailId of the ship current in
 * GarageMenu.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
    public class SailsCustomize : FlagsCustomize
	{
        protected SailsTab _sailsTab;

        protected override BuySelectListItem ListItemPrefab
        {
            get
            {
                return ListItem;
            }
        }

        protected override System.Collections.Generic.List<Database.Flag> ShopList
        {
            get
            {
                return Database.Instance.Sails;
            }
        }

        public override string SaveID
        {
            get
            {
                return "SailsUnlocks";
            }
        }

        protected override void MenuUpdate()
        {
            _sailsTab = MenuData.GetMenuTab<SailsTab>();

            // The shared shop refresh runs only when the menu data holds a SailsTab.
            if (_sailsTab != null)
            {
                base.MenuUpdate();
            }
        }

        protected override void AnalyticsEvent(string eventID)
        {
            WelbeVel.Analytics.AnalyticsManager.CreateEvent("Set Flags/Flags Customization", eventID);
        }

        protected override void SetID(string ID)
        {
            GarageMenu.CurrentItem.ShipSaveStats.SailId = ID;
        }

        protected override int GetIndex()
        {
            // Position of the ship's current SailId among the unlocked items.
            return _unLockedItem.IndexOf(GarageMenu.CurrentItem.ShipSaveStats.SailId);
        }
    }
}
