/*
 * Runs the hub's ship selection screen on top of ItemSelect<MenuPlayer>. It previews ships, shows
 * their name and class, and equips the chosen ship by sending a PLAYER_EQUIPSHIP GameSparks log
 * event. The starting index comes from NetworkAccount.CurrentShip, and any change to the account
 * data shows that ship again. A successful equip stores the ship data and index on NetworkAccount
 * and raises the static OnShipEquipped event.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.NetworkHub;
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace WelbeVel.NetworkHub
{
    public class Shipyard : ItemSelect<WelbeVel.NetworkHub.MenuPlayer>
    {
        [Space]
        public ShopCamera ShopCamera;

        [Header("UI")]
        public Text ItemName;
        public Text ItemClass;
        public UIButton ShipSelected;
        public UIButton ShipGoldBuy;
        public UIButton ShipGemBuy;

        [Header("Event")]
        public BoolEvent ItemUnlocked;
        public BoolEvent Itemlocked;
        public Action<WelbeVel.NetworkHub.MenuPlayer> OnItemPurchased;

        public static event EventManager.Event OnShipEquipped;

        protected override void Awake()
        {
            base.Awake();

            ShipSelected.onClick.AddListener(() => { ShipButtonClicked(UnlockWays.Select); });
            ShipGoldBuy.onClick.AddListener(() => { ShipButtonClicked(UnlockWays.Gold); });
            ShipGemBuy.onClick.AddListener(() => { ShipButtonClicked(UnlockWays.Gems); });

            // Each button's GameObject is cached so ToggleSelectionAndBuyButtons can switch it on
            // and off.
            ShipSelected.GameObject = ShipSelected.gameObject;
            ShipGoldBuy.GameObject = ShipGoldBuy.gameObject;
            ShipGemBuy.GameObject = ShipGemBuy.gameObject;
        }

        protected override void OnEnable()
        {
            // The index is set before base.OnEnable runs, and an account value of -1 falls back to
            // ship 0.
            _currentItemIndex = NetworkAccount.Instance.CurrentShip;
            if (_currentItemIndex == -1)
            {
                _currentItemIndex = 0;
            }
            base.OnEnable();

            SetUI();
        }

        // Use this for initialization
        void Start () 
        {
            NetworkAccount.Instance.OnChanged += OnDataLoaded;
            // If the account already holds a ship other than the one shown, the view refreshes now
            // instead of waiting for OnChanged.
            if (_currentItemIndex != NetworkAccount.Instance.CurrentShip && NetworkAccount.Instance.CurrentShip != -1)
            {
                OnDataLoaded();
            }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            NetworkAccount.Instance.OnChanged -= OnDataLoaded;
        }

        void OnDataLoaded()
        {
            ShowItem(NetworkAccount.Instance.CurrentShip);
            SetUI();
        }

        protected override void ShowItem(int index)
        {
            base.ShowItem(index);

            // Every shown item offers only the select button, with both buy buttons hidden.
            ToggleSelectionAndBuyButtons(true, false, false);

            if (this.ShopCamera != null)
            {
                // The camera is optional and only refocuses when one is assigned.
                this.ShopCamera.SetCameraSettings(PreviewItem.PlayerShipData.ShopCameraSettings, FocusPoint);
            }

            SetUI();
        }

        void ShipButtonClicked(UnlockWays _unlockWay)
        {
            switch (_unlockWay)
            { 
                case UnlockWays.Gold:
                    PurchaseItem(0);
                    break;
                case UnlockWays.Gems:
                    PurchaseItem(1);
                    break;
                case UnlockWays.Select:
                    NetworkSelect(CurrentItemIndex);
                    break;
                default:
                    break;
            }
        }

        void PurchaseItem(int currencyType)
        {
        }

        void UnlockShip(int index)
        {
            PreviewItem.PlayerShipData.GetShipStats().Unlocked = true;
            ShowItem(index);
        }

        protected override void SelectItem(int index)
        {
            base.SelectItem(index);
        }

        protected void NetworkSelect(int index)
        {
            // When the shown ship is already equipped, no request is sent and the equip event is
            // raised straight away.
            if (_currentItemIndex != NetworkAccount.Instance.CurrentShip)
            {
                SelectItem(index);

                LogEventRequest request = new LogEventRequest();
                request.SetEventKey("PLAYER_EQUIPSHIP");
                request.SetEventAttribute("SHIP_INDEX", index);
                var requestedShipData = PreviewItem.PlayerShipData;
                request.Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        // The ship data is taken when the request is sent, not when the reply
                        // arrives.
                        NetworkAccount.Instance.CurrentPlayerShipData = requestedShipData;
                        NetworkAccount.Instance.CurrentShip = index;

                        // The item is shown again after the reply so the buttons and labels match
                        // the newly equipped ship.
                        ShowItem(CurrentItemIndex);
                        if (OnShipEquipped != null)
                        {
                            OnShipEquipped();
                        }
                    }
                });
            }
            else
            {
                if (OnShipEquipped != null)
                {
                    OnShipEquipped();
                }
            }
        }

        protected void SetUI()
        {
            ItemName.text = PreviewItem.PlayerShipData.UIFriendlyName;
            ItemClass.text = PreviewItem.PlayerShipData.ShipClass.ToString();
        }

        void ToggleSelectionAndBuyButtons(bool _select, bool _gold, bool _gems)
        {
            ShipSelected.GameObject.SetActive(_select);
            ShipGoldBuy.GameObject.SetActive(_gold);
            ShipGemBuy.GameObject.SetActive(_gems);
        }

        protected override int GetItemCount()
        {
            // Reports two fewer ships than the database holds, so the selector offers only that
            // many.
            return Database.Instance.Ships.Count - 2;
        }
    }
}
