/*
 * Treasure reward that unlocks a ship. AssignValue sets the ship's identity and display name and
 * returns a fixed cost of 250000, which the chest budget subtracts before it sizes the other
 * rewards. GetTreasury unlocks the ship in ShipStats and saves. If the shop's garage menu is
 * returned, it also reloads that ship's entry, makes it visible and marks it purchased.
 */
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.MiniGames;

namespace WelbeVel.MiniGames.Treasury
{
    public class ShipTreasure : TreasureItem
    {
        [SerializeField] protected string _name;
        [SerializeField] protected Sprite _icon;
        [Header("Ship")]
        public string ShipName;
        /// <summary>
        /// Passed to ShipStats.UnlockShip together with ShipName when the reward is granted.
        /// </summary>
        public bool FullyUpgraded = false;
        /// <summary>
        /// Set only by AssignValue, so Name is null for a ship reward that was never assigned.
        /// </summary>
        private string UIFriendlyName;
        [SerializeField] protected GameObject _cardPrefab;
        [SerializeField] [Header("Card info")] protected Vector4 _cardHDRIColor = new Vector4(-1.62f, 2.08f, 6.69f, 3.48f); //Blue

        public override string Name
        {
            get { return UIFriendlyName; }
        }

        public static string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/Ship"); }
        }

        public override int Amount
        {
            get { return 1; }
        }
        
        public override Sprite Icon
        {
            get { return _icon; }
        }

        public override Vector4 CardHDRIColor
        {
            get { return _cardHDRIColor; }
        }


        public override GameObject CardPrefab
        {
            get { return _cardPrefab; }
        }

        public override void GetTreasury()
        {
            ShipStats.UnlockShip(ShipName, FullyUpgraded);
            EventManager.SaveIAPPurchase();
            // When no menu is returned, only the ShipStats unlock and the save take effect.
            GarageMenu garageMenu = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (garageMenu != null)
            {
                int shipIndex = garageMenu.Items.FindIndex(x => x.ShipID == ShipName);
                if (shipIndex != -1)
                {
                    // Reloads the entry, clears its skip flag and marks it purchased before
                    // notifying listeners that its stats changed.
                    garageMenu.Items[shipIndex].Load(string.Empty);
                    garageMenu.Items[shipIndex].ShouldSkipInMenu = false;
                    garageMenu.ItemPurchased(shipIndex);
                    garageMenu.Items[shipIndex].ShipStatsChanged();
                }
            }
        }

        public override int AssignValue(int gold)
        {
            UIFriendlyName = "Queen Anne's Revenge";
            ShipName = "Blackbeard";
            return GetFixedValue();
        }

        public override void DebugContent()
        {
            Debug.Log("Ship: " + ShipName);
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Matching ships are not merged; the caller keeps one and drops the rest, so a chest
            // unlocks each ship once.
            return ShipName == ((ShipTreasure)item).ShipName;
        }

        public override int GetFixedValue()
        {
            return 250000;
        }
    }
}
