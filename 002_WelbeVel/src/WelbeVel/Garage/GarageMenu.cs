using System;
using UnityEngine;
using WelbeVel.Hub;

namespace WelbeVel.Garage
{
    /// <summary>
    /// The shipyard: one GaragePlayer per ship in the database, browsed one at a time. The shown
    /// ship can be bought with currency or, once owned, made the account's current ship.
    /// </summary>
    public class GarageMenu : ItemSelect<GaragePlayer>, IMenuData
    {
        [Header("Garage")]
        public GaragePlayer ItemPrefab;
        public Transform ItemParent;

        /// <summary>
        /// Raised with the ship after it is bought.
        /// </summary>
        public Action<GaragePlayer> OnItemPurchased;

        public MenuBaseData MenuData { get; set; }

        /// <summary>
        /// Set while the tutorial walks the player through the shipyard.
        /// </summary>
        public bool IsTutorial;

        /// <summary>
        /// The shipyard's price factors at its current level, or null without menu data.
        /// </summary>
        public ShipyardData ShipyardData
        {
            get
            {
                return MenuData != null ? MenuData.GetMenuTab<ShipyardData>() : null;
            }
        }

        public string CurrentShipId
        {
            get
            {
                return CurrentItem != null ? CurrentItem.ShipID : string.Empty;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Ships placed in the scene are used as they are; otherwise one is made per ship.
            if (Items.Count == 0 && ItemPrefab != null)
            {
                foreach (Database.Ship ship in Database.Instance.Ships)
                {
                    GaragePlayer item = Instantiate(ItemPrefab, ItemParent != null ? ItemParent : transform);
                    item.SpawnShip(ship.ID);
                    item.gameObject.SetActive(false);
                    Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Opens on the account's current ship.
        /// </summary>
        protected virtual void Start()
        {
            int index = Items.FindIndex(a => a != null && a.ShipID == Account.Instance.CurrentShipId.Property);
            ShowItem(Mathf.Max(index, 0));
        }

        protected override bool ShouldSkip(int index)
        {
            return Items[index] == null || Items[index].ShouldSkipInMenu;
        }

        public GaragePlayer GetItem(string shipId)
        {
            return Items.Find(a => a != null && a.ShipID == shipId);
        }

        /// <summary>
        /// Makes the ship at index the account's current ship.
        /// </summary>
        public virtual void SelectItem(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;

            Account.Instance.CurrentShipId.Property = Items[index].ShipID;

            if (OnItemChanged != null)
                OnItemChanged();
        }

        /// <summary>
        /// Buys the shown ship: its purchase cost scaled by the global purchase cost, paid in
        /// currencyType. Nothing happens if the ship is owned or the player cannot pay.
        /// </summary>
        public virtual void BuyItem(CurrencyType currencyType, Vector3 UIWorldPos)
        {
            GaragePlayer item = CurrentItem;
            if (item == null || item.PlayerShipData == null || item.ShipSaveStats == null || item.ShipSaveStats.Unlocked)
                return;

            int cost = Mathf.RoundToInt(Database.Instance.GlobalStats.CombinedPurchaseCost * item.PlayerShipData.PurchaseCost);
            if (Account.Instance.PurchaseItem(cost, currencyType, UIWorldPos))
            {
                item.ShipSaveStats.Unlocked = true;
                item.Save();
                ItemPurchased(CurrentItemIndex);
            }
        }

        /// <summary>
        /// Reports that the ship at index was bought, by whatever means.
        /// </summary>
        public virtual void ItemPurchased(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;

            if (OnItemPurchased != null)
                OnItemPurchased(Items[index]);

            if (OnItemChanged != null)
                OnItemChanged();
        }
    }
}
