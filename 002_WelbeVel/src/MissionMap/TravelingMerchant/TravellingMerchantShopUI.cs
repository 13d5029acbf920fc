/*
 * Drives the merchant's shop panel for one map ship. Setting Target binds the ship and its save
 * data. MenuOpen then picks one deal set, switches premium mode by whether any subscription
 * product is owned, and fills pooled cards through UpdateCards. A card click goes through
 * OnCardClick to TravellingMerchantDialogues, which either asks for a subscription or opens the
 * buy dialogue; its buy callback hands delivery to the item's GetItem. Buying a subscription
 * product reopens the menu, and Update shows the ship's remaining time each frame.
 */
using MissionMap.TravelingMerchant;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Audio;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.TimeTools;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    public class TravellingMerchantShopUI : MonoBehaviour, IWorldUITarget, IMenuOpen
    {
        protected TravelingMerchantMapShip _mapShip;
        protected Transform _target;
        /// <summary>
        /// Must be set before MenuOpen for the save data to choose the deal; without it the first
        /// deal set is used.
        /// </summary>
        public Transform Target
        {
            get { return _target; }
            set
            {
                _target = value;
                _mapShip = _target.GetComponent<TravelingMerchantMapShip>();
                _saveData = _mapShip.SaveData;
            }
        }

        public TravellingMerchantData TravellingMerchantData;

        public TravellingMerchantDialogues TravellingMerchantDialogues;

        [Space]
        public Text Timer;
        [Space]
        public Transform CardsContainer;
        [Space]
        public UIButton NormalShopButton;
        public UIButton PremiumShopButton;
        public UIButton[] PremiumButtons;

        protected List<TravellingMerchantCardUI> _cards = new List<TravellingMerchantCardUI>();

        protected TravelingMerchantSaveData _saveData;

        /// <summary>
        /// Set while an item's GetItem is pending and cleared by either of its callbacks, so card
        /// clicks are ignored during a purchase.
        /// </summary>
        protected bool _diableCardButtonClick;

        [SerializeField]
        [Space]
        [IAPProductsName]
        public string[] ProductIDs;
    
        protected IAPProduct[] _products;
        private int _productCount;
    
        [Space]
        public GameObject[] PremiumActive;
        [Space]
        public GameObject[] PremiumInActive;

        protected List <TravellingMerchantItemData> _currentItemsData;

        protected bool _premiumActive;

        protected virtual void Awake()
        {
            _productCount = ProductIDs.Length;
            _products = new IAPProduct[_productCount];
            for (int i = 0; i < _productCount; i++)
            {
                _products[i] = IAPManager.Instance.GetProduct(ProductIDs[i]);
            }
            bool purchased = IsPurchased();
            foreach (UIButton item in PremiumButtons)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(!purchased);
                    item.onClick.AddListener(PurchasePremium);
                }
            }
        }

        protected virtual void OnEnable()
        {
            if (NormalShopButton != null)
            {
                // Each toggle button is visible only in the opposite mode, so the normal-mode
                // button switches premium on and the premium-mode button switches it off.
                NormalShopButton.onClick.AddListener(SetPremiumModeOn);
            }

            if (PremiumShopButton != null)
            {
                PremiumShopButton.onClick.AddListener(SetPremiumModeOff);
            }

            for (int i = 0; i < _productCount; i++)
            {
                // A completed subscription purchase rebuilds the whole menu, so the cards switch
                // to premium prices.
                _products[i].OnPurchase += MenuOpen;
            }
        }

        protected virtual void OnDisable()
        {
            if (NormalShopButton != null)
            {
                NormalShopButton.onClick.RemoveListener(SetPremiumModeOn);
            }

            if (PremiumShopButton != null)
            {
                PremiumShopButton.onClick.RemoveListener(SetPremiumModeOff);
            }
            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase -= MenuOpen;
            }
        }

        protected virtual void PurchasePremium()
        {
            MenuManager.Instance.OpenMenu("Global/SpecialOffer_VIPSubscription", true, true);
        }

        protected TravellingMerchantCardUI GetCard(int index, TravellingMerchantCardUI prefab)
        {
            // A pooled slot is returned as is, so an item's CustomCardPrefab only takes effect
            // when its slot is first created.
            if (index < _cards.Count)
            {
                _cards[index].gameObject.SetActive(true);
                _cards[index].Reset();
                return _cards[index];
            }

            if (prefab == null) prefab = TravellingMerchantData.DefaultCardPrefab;
            GameObject clone = Instantiate(prefab.gameObject, CardsContainer);
            clone.SetActive(true);
            TravellingMerchantCardUI card = clone.GetComponent<TravellingMerchantCardUI>();
            // New cards are added at the end, so index must equal _cards.Count here; UpdateCards
            // meets this by requesting slots 0, 1, 2 in order. tempIndex keeps each click closure
            // bound to its own slot.
            int tempIndex = index;
            card.OnPurchase += () => { OnCardClick(tempIndex); };
            _cards.Add(card);
            _cards[index].Reset();
            return card;
        }

        protected void DisableAllCards()
        {
            foreach(TravellingMerchantCardUI ui in _cards)
            {
                ui.gameObject.SetActive(false);
            }
        }

        public virtual void MenuOpen()
        {
            DisableAllCards();
        
            int dealIndex = 0;
            if (_saveData != null)
            {
                // RandomDeal is scaled by the set count, rounded and clamped to a valid index.
                // Example: 0.8 with 3 sets gives 2.4, rounded to 2; 0.9 gives 2.7, rounded to 3
                // and clamped to 2.
                dealIndex = Mathf.Clamp(Mathf.RoundToInt(_saveData.RandomDeal * TravellingMerchantData.TravellingMerchantItemData.Count), 0, TravellingMerchantData.TravellingMerchantItemData.Count - 1);
            }

            _currentItemsData = TravellingMerchantData.TravellingMerchantItemData[dealIndex].ItemData;
            bool purchased = IsPurchased();
            // Subscribers get premium mode with both toggle buttons hidden; others start in normal
            // mode with the button that switches premium on shown.
            SetPremiumMode(purchased, purchased);

            foreach (UIButton item in PremiumButtons)
            {
                if (item != null) item.gameObject.SetActive(!purchased);
            }
            UpdateCards();
        }

        protected virtual void Update()
        {
            if (Timer != null && _mapShip != null)
            {
                TravelingMerchantShipData shipData = (_mapShip.ShipData as TravelingMerchantShipData);
                // Remaining ticks are floored at zero and put into a DateTime only for formatting.
                // Example: 90 minutes left shows 01:30:00.
                DateTime timspan = new DateTime(Math.Max(shipData.SaveData.EndTime - ProtectedTime.GetUTCTime().Ticks, 0));
                Timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timspan.Hour, timspan.Minute, timspan.Second);
            }
        }

        protected void SetPremiumModeOn()
        {
            SetPremiumMode(true);
        }

        protected void SetPremiumModeOff()
        {
            SetPremiumMode(false);
        }

        protected virtual void SetPremiumMode(bool active, bool disableToggleButtons = false)
        {
            _premiumActive = active;
            if (NormalShopButton != null)
            {
                NormalShopButton.gameObject.SetActive(!active && !disableToggleButtons);
            }

            if (PremiumShopButton != null)
            {
                PremiumShopButton.gameObject.SetActive(active && !disableToggleButtons);
            }

            PremiumActive.SetActive(active);
            PremiumInActive.SetActive(!active);
            UpdateCards();
        }

        protected virtual void UpdateCards()
        {
            for (int i = 0; i < _currentItemsData.Count; i++)
            {
                TravellingMerchantItemData item = _currentItemsData[i];
                // Premium mode shows each item's Premium price; an item whose Normal currency is
                // None is premium-only, which SetPremium uses for the banner and scale.
                PaymentInfo payment = _premiumActive ? item.Premium : item.Normal;
                TravellingMerchantCardUI card = GetCard(i, item.CustomCardPrefab);
                card.SetId(i);
                card.SetPremium(_premiumActive, item.Normal.Currency == Currency.None, true);
                card.SetName(item.GetName());
                card.SetIcon(item.GetIcon());
                card.SetAmount(item.GetAmount());

                // Items failing CanShowItem keep their slot but stay hidden; slots beyond the item
                // count stay disabled from DisableAllCards.
                card.gameObject.SetActive(item.CanShowItem());
            
                // card and payment are declared inside the loop body, so each price callback
                // writes to its own card.
                payment.GetPriceString((price) => { card.SetPrice(price, payment.Currency); });
            }
        }

        protected virtual void OnCardClick(int index)
        {
            if (_diableCardButtonClick) return;
            TravellingMerchantCardUI card = _cards[index];
            TravellingMerchantItemData item = _currentItemsData[index];
            PaymentInfo payment = _premiumActive ? item.Premium : item.Normal;
            // Premium-only items always count as premium; other items follow the current mode.
            // Example: without a subscription, clicking an item that has a normal price opens the
            // subscription dialogue while premium mode is on, and the buy dialogue in normal mode.
            bool premium = item.Normal.Currency == Currency.None ? true : _premiumActive;
            bool purchased = IsPurchased();
            if(premium && !purchased)
            {
                // The subscription dialogue shows the Premium price and refreshes the cards when
                // closed.
                TravellingMerchantDialogues.ShowSubscriptionDialogue(_cards[index], premium, item.Premium, UpdateCards);
            }
            else
            {
                TravellingMerchantDialogues.ShowBuyDialogue(_cards[index], premium, payment, () =>
                {
                    // The delivery starts from the dialogue copy's currency icon when the copy
                    // exists, else from the shop card.
                    Vector3 position = TravellingMerchantDialogues.CurrentCard != null ? TravellingMerchantDialogues.CurrentCard.CurrencyPosition : card.CurrencyPosition;
                    _diableCardButtonClick = true;
                    item.GetItem(position, payment, () =>
                    {
                        _diableCardButtonClick = false;
                        // On success the copy plays its remove effect, prices refresh and the
                        // purchase is reported; on failure the copy is only hidden.
                        TravellingMerchantDialogues.PlayBuyItemEffect();
                        UpdateCards();
                        AnalyticsManager.CreateEvent(AnalyticsEventType.TravellingMerchantPurchase, "Traveling_Merchant_Purchase", payment.Currency.ToString(), item.name);
                        EventManager.TravelingMerchantPurchase();
                    }, () =>
                    {
                        _diableCardButtonClick = false;
                        TravellingMerchantDialogues.HideCard();
                    });
                });
            }
        }

        private bool IsPurchased()
        {
            // True as soon as any one product reports IsPurchased; false when no products are
            // configured.
            bool purchased = false;
            for (int i = 0; i < _productCount; i++)
            {
                if (_products[i].IsPurchased == true)
                {
                    purchased = true;
                    break;
                }
            }
            return purchased;
        }
    }
}
