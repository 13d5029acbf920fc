/*
 * Drives a buy button for the ship selected in a garage menu: it shows the ship's price, shows or
 * hides itself from the ship's unlock rules, and on click asks the menu to buy the ship with the
 * chosen currency. It subscribes to the menu's item-changed and item-purchased events in Awake and
 * removes them in OnDestroy, so GarageMenu must be assigned before Awake. Start runs one refresh,
 * and a purchase hides the button until the next selection change re-evaluates it.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.Garage
{
    [RequireComponent(typeof(UIButton))]
    public class ShopBuyButton : MonoBehaviour
    {
        public Text CurrencyText;

        public GarageMenu GarageMenu;

        public CurrencyType CurrencyType = CurrencyType.SoftCurrency;

        public Transform GoldFxOffset;

        protected UIButton button;

        /// <summary>
        /// Cached in Awake so the handlers can show or hide this object.
        /// </summary>
        private GameObject _gameObject;

        protected virtual void Awake()
        {
            this.button = GetComponent<UIButton>();
            this.button.onClick.AddListener(OnClick);

            this.GarageMenu.OnItemChanged += this.OnItemChanged;

            _gameObject = gameObject;

            this.GarageMenu.OnItemPurchased += this.OnItemPurchased;
        }

        protected virtual void Start()
        {
            OnItemChanged();
        }

        protected virtual void OnDestroy()
        {
            this.GarageMenu.OnItemChanged -= this.OnItemChanged;
            this.GarageMenu.OnItemPurchased -= this.OnItemPurchased;
        }

        protected void OnClick()
        {
            // The currency effect starts at GoldFxOffset when set, otherwise at the button itself.
            var fxTransform = (GoldFxOffset != null) ? GoldFxOffset : transform;

            this.GarageMenu.BuyItem(this.CurrencyType, fxTransform.position);
        }

        protected virtual void OnItemPurchased(GaragePlayer garagePlayer)
        {
            _gameObject.SetActive(false);
        }

        protected virtual void SetVisible()
        {
            var shipData = this.GarageMenu.CurrentItem.PlayerShipData;

            // Unreleased ships never show the button, whatever their unlock type.
            if (shipData.Released == false)
            {
                _gameObject.SetActive(false);

                return;
            }

            switch (shipData.UnlockType)
            {
                case UnlockType.None:

                    // Ships with no unlock rule show the button until they are bought.
                    _gameObject.SetActive(!this.GarageMenu.CurrentItem.ShipSaveStats.Unlocked);

                    break;

                case UnlockType.Unlocked:
                // Ships of these two types never show this button.
                case UnlockType.IAPOnly:
                    _gameObject.SetActive(false);
                    break;
                case UnlockType.LevelRequired:

                    // Without menu data the player's level cannot be read, so the button is
                    // hidden.
                    if (this.GarageMenu.MenuData != null)
                    {
                        _gameObject.SetActive(this.GarageMenu.CurrentItem.ShipSaveStats.Unlocked == false && this.GarageMenu.MenuData.SaveData.Level >= shipData.LevelRequired);
                    }
                    else
                    {
                        _gameObject.SetActive(false);
                    }

                    break;
                case UnlockType.TreasureRequired:
                    // Shown only while the ship is still locked and its treasure requirement is
                    // met.
                    _gameObject.SetActive(this.GarageMenu.CurrentItem.ShipSaveStats.Unlocked == false && this.GarageMenu.CurrentItem.TreasureRequirementMet());
                    break;
            }
        }

        protected virtual void OnItemChanged()
        {
            if (this.GarageMenu.CurrentItem != null && this.GarageMenu.CurrentItem.PlayerShipData != null)
            {
                if (CurrencyText != null)
                {
                    var playerShipData = this.GarageMenu.CurrentItem.PlayerShipData;

                    var globalStats = Database.Instance.GlobalStats;

                    // The ship's base price is scaled by a global multiplier and rounded; a
                    // multiplier of 1.5 on a price of 1000 gives 1500.
                    var buyCost = Mathf.RoundToInt(globalStats.CombinedPurchaseCost * playerShipData.PurchaseCost);

                    this.CurrencyText.text = UtilityFunctions.ConvertToMoney(buyCost);
                }

                this.SetVisible();
            }
            else
            {
                // With no selection or no ship data, the button is hidden.
                _gameObject.SetActive(false);
            }
        }

    }
}
