/*
 * Shop screen that lists every entry of PowerUpManager.PowerUpData.PowerUpItem as a PowerUpItemUI
 * button showing its stored amount. A click records the index, fills the shared BuyPowerUpPopupUI
 * with that item's data and opens the popup. When the popup reports a purchase, the selected
 * item's stored Amount grows and is saved. The popup's buy buttons are then disabled and the list
 * is refreshed.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.PowerUp
{
    public class BuyPowerUpUI : MonoBehaviour
    {
        public PowerUpItemUI BoosterItemPrefab;
        public Transform BoosterSpawnParent;

        [SerializeField, MenuName]
        protected string _equipMenu;
        [SerializeField, TermsPopup]
        protected string _equipInventoryIsFull;

        protected int _currentSelected;
        protected BuyPowerUpPopupUI _equipPowerUpUI;
        protected MenuInfo _equipMenuInfo;
        protected PowerUpItemUI[] _powerUpItems;

        protected virtual void Awake()
        {
            CreateButtons();

            // The popup component is looked up once here and reused for every item.
            _equipMenuInfo = MenuManager.Instance.GetMenuInfo(_equipMenu, true);
            _equipPowerUpUI = _equipMenuInfo.MenuRect.GetComponent<BuyPowerUpPopupUI>();

            _equipPowerUpUI.OnPurchased += OnPurchased;

            UpdateMenu();
        }

        protected virtual void CreateButtons()
        {
            var powerUpItemList = PowerUpManager.PowerUpData.PowerUpItem;
            _powerUpItems = new PowerUpItemUI[powerUpItemList.Length];
            for (int i = 0; i < powerUpItemList.Length; i++)
            {
                var itemObject = Instantiate(BoosterItemPrefab.gameObject, BoosterSpawnParent);

                var powerUpItem = powerUpItemList[i];
                var button = itemObject.GetComponent<PowerUpItemUI>();
                button.SetIcon(powerUpItem.Icon);

                // The loop variable is copied so that each closure keeps its own index instead of
                // sharing i.
                var temp = i;
                button.OnClick += () => OnClick(temp);

                _powerUpItems[i] = button;
            }
        }

        protected virtual void UpdateMenu()
        {
            var powerUpItemList = PowerUpManager.PowerUpData.PowerUpItem;
            // Data entries are indexed by button position, which matches because CreateButtons
            // built one button per entry in the same order.
            for (int i = 0; i < _powerUpItems.Length; i++)
            {
                var boosterItem = PowerUpManager.GetPowerUpInfo(powerUpItemList[i]);
                _powerUpItems[i].SetAmount(boosterItem.Amount, PowerUpManager.MaxSlots);
            }
        }

        protected virtual void OnPurchased()
        {
            var item = PowerUpManager.GetPowerUpInfo(PowerUpManager.PowerUpData.PowerUpItem[_currentSelected]);
            // Each purchase adds a full MaxSlots (3). For example, a stored amount of 1 becomes 4.
            item.Amount += PowerUpManager.MaxSlots;
            PowerUpManager.SetPowerUpItem(item);

            _equipPowerUpUI.SetBuyButtonsInteractable(false);
            // The popup now shows 0 missing, which matches the disabled buttons.
            _equipPowerUpUI.SetAmount(0, PowerUpManager.MaxSlots);

            UpdateMenu();
        }

        protected virtual void OnClick(int index)
        {
            _currentSelected = index;
            var powerUp = PowerUpManager.PowerUpData.PowerUpItem[index];
            var item = PowerUpManager.GetPowerUpInfo(powerUp);

            // Missing count up to MaxSlots. An amount of 1 gives 3 - 1 = 2. An amount of 5 gives
            // max(-2, 0) = 0, which disables buying.
            var count = Mathf.Max(PowerUpManager.MaxSlots - item.Amount, 0);

            _equipPowerUpUI.SetTitle(powerUp.Name);
            _equipPowerUpUI.SetBuyButtonsInteractable(count != 0);
            _equipPowerUpUI.SetAmount(count, PowerUpManager.MaxSlots);
            _equipPowerUpUI.SetSoftCurrencyCost(powerUp.MoneyCost);
            _equipPowerUpUI.SetHardCurrencyCost(powerUp.GemsCost);
            _equipPowerUpUI.SetIcon(powerUp.Icon);

            MenuManager.Instance.OpenMenu(_equipMenuInfo, false, true);
        }
    }
}
