/*
 * Shows the database's sail upgrades as a buy/select list, hiding treasure-gated entries. It keeps
 * the account's chosen sail upgrade and the ids the player has bought. Init loads the saved
 * unlocks and then runs the base setup. MenuUpdate looks up the current ship's GaragePlayer before
 * the base rebuilds entries through SetListdata. The click handlers change the selection, or spend
 * hard currency, unlock, select and save.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    public class SailsUpgradesPage : BuySelectListPage<SailsModifiere>
    {
        public UpgradeListItem UpgradeListItem;

        protected GaragePlayer _garagePlayer;
        protected GlobalStats _globalStats;

        /// <summary>
        /// Name of the last upgrade handled; passed to the purchase call and to analytics.
        /// </summary>
        string item = string.Empty;

        protected override BuySelectListItem ListItemPrefab { get { return UpgradeListItem; } }
        protected override List<SailsModifiere> ShopList { get { return Database.Instance.SailsUpgrades; } }
        /// <summary>
        /// Key under which the base page stores the unlocked ids.
        /// </summary>
        public override string SaveID { get { return "SailUpgrades"; } }

        protected override void Init()
        {
            // Supplies SailsUpgradeMaxPrice, the multiplier SetListdata uses for prices.
            _globalStats = Database.Instance.GlobalStats;
            Load();
            base.Init();
        }

        protected override void MenuUpdate()
        {
            var menu = Garage.ItemSelect<GaragePlayer>.GetInstance("Shop");
            // Casts the shared "Shop" selector to GarageMenu and takes the entry for the account's
            // current ship.
            _garagePlayer = ((Garage.GarageMenu)menu).GetItem(Account.Instance.CurrentShipId.Property);
            
            base.MenuUpdate();
        }

        protected override void SetListdata(BuySelectListItem ListItem, SailsModifiere ShopItem, int index)
        {
            UpgradeListItem listItem = ListItem as UpgradeListItem;

            // Treasure-gated upgrades stay hidden until the account's collected treasures hold the
            // matching TreasureID.
            if (ShopItem.TreasureRequirement && Account.Instance.CollectedTreasures.Property.FindIndex(p => p == ShopItem.TreasureID) == -1)
            {
                listItem.gameObject.SetActive(false);
                return;
            }

            item = ShopItem.name;

            listItem.SetName(ShopItem.Name);
            listItem.SetDescription(ShopItem.Description);
            listItem.SetItemDescription(ShopItem.Boost);
            listItem.SetIcon(ShopItem.Icon);

            ListItem.Select = false;

            // State order: equipped first, then owned or "Default" (free), then level-gated, else
            // buyable.
            if (Account.Instance.CurrentSailUpgradeId.Property == ShopItem.ID)
            {
                ListItem.Select = true;
                ListItem.SetButtonState(ActiveType.Select);
            }
            else if (_unLockedItem.Contains(ShopItem.ID) || ShopItem.ID == "Default")
            {
                ListItem.SetButtonState(ActiveType.Select);
            }
            else if(ShopItem.ShopLvlRequired > MenuData.GetLevel())
            {
                // The shown value is the required level plus one; ShopLvlRequired 4 displays 5.
                ListItem.SetLevel(ShopItem.ShopLvlRequired + 1);
                ListItem.SetButtonState(ActiveType.LevelRequired);
            }
            else
            {
                // Price is a factor times the global maximum, rounded; Price 0.25 with
                // SailsUpgradeMaxPrice 200 gives 50.
                ListItem.SetPrice(Mathf.RoundToInt(ShopItem.Price * _globalStats.SailsUpgradeMaxPrice));
                ListItem.SetButtonState(ActiveType.Buy);
            }
    }

        protected override void OnClickSelect(int index, BuySelectListItem listItem)
        {
            // Selection is stored on the account, and the list is redrawn so the previously
            // equipped entry loses its mark.
            Account.Instance.CurrentSailUpgradeId.Property = ShopList[index].ID;
            UpdateList();
            HubEvents.SailsSelected();
        }

        protected override void OnClickBuy(int index, BuySelectListItem listItem)
        {
            var id = ShopList[index].ID;
            item = ShopList[index].name;

            // Charges the price that SetPrice put on the entry; if PurchaseItem returns false,
            // nothing changes.
            if (Account.Instance.HardCurrencyProperty.PurchaseItem(listItem.price, listItem.BuyButton.transform.position, item, false))
            {
                _listItem[index].SetButtonState(ActiveType.Select);

                // The guard keeps a repeated purchase from adding the id twice to the saved list.
                if (!_unLockedItem.Contains(id))
                    _unLockedItem.Add(id);

                Account.Instance.CurrentSailUpgradeId.Property = ShopList[index].ID;
                UpdateList();
                // Persists the unlocked ids under SaveID.
                Save();
                AnalyticsManager.CreateEvent("Bought_Sails", item);
            }
        }

        protected override void OnLevelRequired(int index, BuySelectListItem listItem)
        {
            // Level-gated entries open the upgrade page instead of buying.
            HubEvents.OpenUpgradePage();
        }

    }
}
