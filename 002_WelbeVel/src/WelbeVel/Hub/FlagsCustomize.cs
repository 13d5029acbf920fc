using System.Collections.Generic;
using WelbeVel.Garage;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Lists the flags for the garage's current ship. Unlocked flags (and "Default") can be
    /// selected, which puts the flag on the ship and saves it; the rest show no button.
    /// SailsCustomize reuses all of this for sails.
    /// </summary>
    public class FlagsCustomize : BuySelectListPage<Database.Flag>
    {
        public FlagListItem ListItem;

        public GarageMenu GarageMenu;

        protected override BuySelectListItem ListItemPrefab
        {
            get
            {
                return ListItem;
            }
        }

        protected override List<Database.Flag> ShopList
        {
            get
            {
                return Database.Instance.Flags;
            }
        }

        public override string SaveID
        {
            get
            {
                return "FlagUnlocks";
            }
        }

        protected override void Init()
        {
            Load();
            base.Init();
        }

        protected override void OnEnable()
        {
            if (GarageMenu == null)
                GarageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;

            // Reloads on every enable, so flags won elsewhere (chests) appear.
            Load();
            base.OnEnable();
        }

        /// <summary>
        /// Without a ship in the garage there is nothing to customise.
        /// </summary>
        protected override bool NullCheck()
        {
            return base.NullCheck() || GarageMenu == null || GarageMenu.CurrentItem == null || GarageMenu.CurrentItem.ShipSaveStats == null;
        }

        protected override void SetListdata(BuySelectListItem ListItem, Database.Flag ShopItem, int index)
        {
            FlagListItem flagItem = ListItem as FlagListItem;
            if (flagItem != null && flagItem.FlagIconImage != null)
            {
                flagItem.FlagIconImage.sprite = ShopItem.Icon;
            }

            int current = GetIndex();
            ListItem.Select = current != -1 && _unLockedItem.IndexOf(ShopItem.ID) == current;

            if (ShopItem.ID == "Default" || _unLockedItem.Contains(ShopItem.ID))
            {
                ListItem.SetButtonState(ActiveType.Select);
            }
            else
            {
                ListItem.SetButtonState(ActiveType.None);
            }
        }

        protected override void OnClickSelect(int index, BuySelectListItem listItem)
        {
            string id = ShopList[index].ID;
            if (id == "Default" && !_unLockedItem.Contains(id))
            {
                _unLockedItem.Add(id);
                Save();
            }

            SetID(id);
            GarageMenu.CurrentItem.Save();
            GarageMenu.CurrentItem.ShipStatsChanged();
            AnalyticsEvent(id);
            UpdateList();
        }

        protected virtual void AnalyticsEvent(string eventID)
        {
            WelbeVel.Analytics.AnalyticsManager.CreateEvent("Set Flags/Flags Customization", eventID);
        }

        protected virtual void SetID(string ID)
        {
            GarageMenu.CurrentItem.ShipSaveStats.FlagId = ID;
        }

        /// <summary>
        /// Position of the ship's flag in the unlocked list, or -1.
        /// </summary>
        protected virtual int GetIndex()
        {
            return _unLockedItem.IndexOf(GarageMenu.CurrentItem.ShipSaveStats.FlagId);
        }
    }
}
