/*
 * Shows a select button in the garage only for a ship that can be chosen, and picks that ship when
 * the button is clicked. Visibility is recomputed on each GarageMenu.OnItemChanged.
 */
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.IAP.Products;
using WelbeVel.IAP;

namespace WelbeVel.Garage
{
    [RequireComponent(typeof(UIButton))]
    public class ShopSelectButton : MonoBehaviour
    {
        public GarageMenu GarageMenu;

        protected UIButton button;

        protected virtual void Awake()
        {
            button = GetComponent<UIButton>();
            button.onClick.AddListener(OnClick);
            // The subscription lasts from Awake to OnDestroy, so the button can reactivate itself
            // after being hidden.
            GarageMenu.OnItemChanged += OnItemChanged;
        }

        protected virtual void OnDestroy()
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }

        protected virtual void OnClick()
        {
            GarageMenu.SelectItem(GarageMenu.CurrentItemIndex);
            // The button hides after selecting, because the chosen ship is now the current one.
            gameObject.SetActive(false);
        }

        protected virtual void OnItemChanged()
        {
            // The button is visible only when the current ship has save stats, is not the
            // account's current ship, is released, and is either unlocked or bought through its
            // IAP product.
            if (GarageMenu.CurrentItem != null && GarageMenu.CurrentItem.ShipSaveStats != null
                && Account.Instance.CurrentShipId.Property != GarageMenu.CurrentShipId)
            {
                IAPProduct iapProduct = IAPManager.Instance.GetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);
                bool hasBeenPurchased = iapProduct != null && iapProduct.IsPurchased;
                bool released = GarageMenu.CurrentItem.PlayerShipData.Released;

                ShipStats stats = GarageMenu.CurrentItem.ShipSaveStats;
                gameObject.SetActive((stats.Unlocked || hasBeenPurchased) && released);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
