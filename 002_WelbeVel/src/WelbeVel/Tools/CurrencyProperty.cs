/*
 * Wraps an integer currency balance in an observable property, clamping it at zero after every add
 * or subtract and notifying listeners through add and remove effect callbacks. Purchases go
 * through CanPurchaseItem, which on a shortfall raises OutOfCurrency or, for the gem currency when
 * SkipShopPage is set, first asks IAPGemsShortageHelper to cover the gap. With an analytics ID
 * set, adds log earn events and failed purchases log spend events.
 */
using System;
using UnityEngine;
using WelbeVel.Analytics;

namespace WelbeVel.Tools
{
    public class CurrencyProperty : ObservableProperty<int>
    {
        public Action<int, bool, Vector3> OnAddCurrencyFx;
        public Action<int, bool, Vector3> OnRemoveCurrencyFx;
        public Action OutOfCurrency;
        public CurrencyType CurrencyType;
        private string AnalyticsID;

        /// <summary>
        /// An empty analyticsID turns off every analytics event from this instance.
        /// </summary>
        public CurrencyProperty(int initialValue, bool _changedOnGet = false, string analyticsID = "", CurrencyType type = global::CurrencyType.HardCurrency) : base(initialValue, _changedOnGet)
        {
            AnalyticsID = analyticsID;
            CurrencyType = type;
        }

        public virtual void AddCurrency(int value)
        {
            // A negative value acts as a withdrawal and the clamp stops the balance below zero;
            // e.g. balance 5 plus -8 gives 0. The effect callback still receives the requested
            // value, not the applied change.
            Property += value;
            Property = Mathf.Max(Property, 0);
            if(OnAddCurrencyFx != null)
                OnAddCurrencyFx(value, false, Vector3.zero);

            if (!string.IsNullOrEmpty(AnalyticsID))
                AnalyticsManager.CreateEvent(AnalyticsEventType.EarnCurrency, AnalyticsID, value);
        }

        /// <summary>
        /// Same as above, but flags the effect to play at the given UI world position.
        /// </summary>
        public virtual void AddCurrency(int value, Vector3 UIWorldPos)
        {
            Property += value;
            Property = Mathf.Max(Property, 0);
            if(OnAddCurrencyFx != null)
                OnAddCurrencyFx(value, true, UIWorldPos);

            if (!string.IsNullOrEmpty(AnalyticsID))
                AnalyticsManager.CreateEvent(AnalyticsEventType.EarnCurrency, AnalyticsID, value);
        }

        public virtual bool PurchaseItem(int value, string itemName = "", bool SkipShopPage = false)
        {
			
            // On success only the subtraction happens; no analytics event is created on this path.
            if (CanPurchaseItem(value, SkipShopPage))
            {
                SubtractCurrency(value);
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(AnalyticsID)) {
                    AnalyticsManager.CreateEvent(AnalyticsEventType.SpendCurrency, itemName, AnalyticsID, value);
                    // Also records the last bought pack amount from PlayerPrefs, 0 when unset, for
                    // hard and IAP currencies only.
                    switch (CurrencyType) {
                    case global::CurrencyType.HardCurrency:
                        int goldBalance = PlayerPrefs.GetInt("LastBoughtGoldPack", 0);
                        AnalyticsManager.CreateEvent ("GoldPacks", "Purchased " + itemName + " with " + goldBalance + " Gold purchase");
                        break;
                    case global::CurrencyType.IAPCurrency:
                        int gemsBalance = PlayerPrefs.GetInt("LastBoughtGemPack", 0);
                        AnalyticsManager.CreateEvent ("GemsPacks", "Purchased " + itemName + " with " + gemsBalance + " Gem purchase");
                        break;
                    }
                }
                
                return false;
            }
        }


        public virtual bool PurchaseItem(int value, Vector3 UIWorldPos, string itemName = "", bool SkipShopPage = false)
        {
            if (CanPurchaseItem(value, SkipShopPage))
            {
                SubtractCurrency(value, UIWorldPos);
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(AnalyticsID))
                    AnalyticsManager.CreateEvent(AnalyticsEventType.SpendCurrency, itemName, AnalyticsID, value);
                return false;
            }

        }

        public virtual bool CanPurchaseItem(int value, bool SkipShopPage = false)
        {
            // Reads the backing field directly; e.g. balance 30 and cost 50 gives -20, the amount
            // passed to the gem shortage helper.
            if (_property - value < 0)
            {
                if (!SkipShopPage)
                {
                    if (OutOfCurrency != null)
                        OutOfCurrency();
                }
                else
                {
                    // Even when the gem helper succeeds this returns false, so the purchase does
                    // not go through in this call.
                    if (AnalyticsID == "Gems")
                    {
                        if (!IAPGemsShortageHelper.BuyGemsShortage(_property - value))
                        {
                            if (OutOfCurrency != null)
                                OutOfCurrency();
                        }
                    }
                    else
                    {
                        if (OutOfCurrency != null)
                            OutOfCurrency();
                    }
                }
                
                return false;
            }

            return true;
        }

        /// <summary>
        /// Plays the add effect at a UI position without changing the balance.
        /// </summary>
        public virtual void PlayCurrencyFx(int value, Vector3 UIWorldPos)
        {
            if (OnAddCurrencyFx != null)
                OnAddCurrencyFx(value, true, UIWorldPos);
        }

        public virtual void SubtractCurrency(int value)
        {
            Property -= value;
            Property = Mathf.Max(Property, 0);
			
            // The remove effect fires only for positive amounts, though the balance changes for
            // any value.
            if (OnRemoveCurrencyFx != null && value > 0)
                OnRemoveCurrencyFx(value, false, Vector3.zero);
        }

        public virtual void SubtractCurrency(int value, Vector3 UIWorldPos)
        {
            Property -= value;
            Property = Mathf.Max(Property, 0);
			
            if (OnRemoveCurrencyFx != null && value > 0)
                OnRemoveCurrencyFx(value, true, UIWorldPos);
        }


    }
}
