/*
 * Serializable data-only classes for timed offers, with no logic of their own. DailyOfferInfo is
 * the inspector setup of a weekday's products and timings, and DailyOfferData holds the matching
 * progress values. RemoteConfigOfferData ties a remote-config key to a product, and
 * ProductOrderInfo pairs an index with a product.
 */
using System;
using UnityEngine;
using WelbeVel.RemoteConfig;
using System.Collections.Generic;
using WelbeVel.TimeHelper;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;

namespace WelbeVel.IAP.SpecialOffers
{
    [Serializable]
    public class DailyOfferInfo
    {
        [SpaceAttribute]
        public ProductOrder ProductOrder;

        [IAPProductsName]
        public List<string> ProductIds;

        public System.DayOfWeek Week;
        public bool CustomTime;

        [DisplayTime(true, true, true, false)]
        public TimeHelper.TimeInfo CountDownTime;
        [DisplayTime(true, true, true, false)]
        public TimeHelper.TimeInfo NextOfferDelay;
        /// <summary>
        /// Both fields default to -1 unless set in the inspector.
        /// </summary>
        public int StartDay = -1;
        public int EndDay = -1;
        public bool CountDaysAfterActivate;
    }

    [Serializable]
    public class DailyOfferData
    {
        public int CurrentIndex;
        /// <summary>
        /// Starts at -1, which lies outside any zero-based list index.
        /// </summary>
        public int CurrentProduct = -1;
        public long CountDownTime;
        public long NextOfferDelay;
        public bool Complete;
        /// <summary>
        /// These fields are long, while the same-named fields in DailyOfferInfo are int.
        /// </summary>
        public long StartDay;
        public long EndDay;
    }

    [Serializable]
    public class RemoteConfigOfferData
    {
        [RemoteConfigKey]
        public string RemoteConfigKey;

        [IAPProductsName]
        public string ProductID;
        public IAPProduct IAPProduct;

        public long CountDownTime;
        public bool Complete;
        public int StartDay = -1;
        public int EndDay = -1;
    }

    public class ProductOrderInfo
    {
        public int Index;
        public string ProductId;
        public IAPProduct IAPProduct;
    }
}
