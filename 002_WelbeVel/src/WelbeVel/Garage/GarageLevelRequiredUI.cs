/*
 * Shows or hides a tier-required badge for the garage item currently selected in GarageMenu. Start
 * subscribes to the menu's item-changed and purchased events and to language changes, then runs
 * the check once. OnDestroy removes the same handlers. Buying an item hides the badge, and
 * changing the item or language rebuilds the text and decides whether the badge is visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Garage
{
    public class GarageLevelRequiredUI : MonoBehaviour
    {
        public Text LevelRequiredText;

        public GarageMenu GarageMenu;

        protected virtual void Start()
        {
            GarageMenu.OnItemChanged += OnItemChanged;
            GarageMenu.OnItemPurchased += OnItemPurchased;
            OnItemChanged();

            EventManager.OnLanguageChanged += OnItemChanged;
        }

        protected virtual void OnDestroy()
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
            GarageMenu.OnItemPurchased -= OnItemPurchased;
            EventManager.OnLanguageChanged -= OnItemChanged;
        }

        protected virtual void OnItemPurchased(GaragePlayer garagePlayer)
        {
            this.gameObject.SetActive(false);
        }

        protected virtual void OnItemChanged()
        {
            // With no current item or ship data, the badge keeps its previous text and visibility.
            if (GarageMenu.CurrentItem != null && GarageMenu.CurrentItem.PlayerShipData != null)
            {
                PlayerShipData playerShipData = GarageMenu.CurrentItem.PlayerShipData;
                var levelRequired = playerShipData.LevelRequired;

                var iapProduct = Singleton<WelbeVel.IAP.IAPManager>.Instance.GetProduct(GarageMenu.CurrentItem.PlayerShipData.IAPId);
                var isPurchased = iapProduct != null ? iapProduct.IsPurchased : false;

                if(LevelRequiredText != null)
                {
                    // The zero-based requirement is shown one higher, so LevelRequired 2 reads
                    // "Tier 3".
                    LevelRequiredText.text = I2.Loc.ScriptLocalization.Get("General/Tier") + " " + (levelRequired + 1);
                }

                if (playerShipData.UnlockType == UnlockType.LevelRequired)
                {
                    // The badge stays visible only if the ship has not been bought through IAP, is
                    // not unlocked, and the menu level is below the requirement. For example, with
                    // level 1 against a requirement of 2, the badge is shown.
                    gameObject.SetActive(!isPurchased && !GarageMenu.CurrentItem.ShipSaveStats.Unlocked && GarageMenu.MenuData.GetLevel() < levelRequired);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void OnOpenUpgradePage()
        {
            HubEvents.OpenUpgradePage();
        }
    }
}
