/*
 * Asset data for the merchant shop: a fallback card prefab and a list of deal sets, each an id
 * with item entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Tools;
using WelbeVel.TimeTools;

namespace MissionMap.TravelingMerchant
{
    [Serializable]
    [CreateAssetMenu(fileName = "TravellingMerchantData", menuName = "Warships/TravellingMerchant/TravellingMerchantData", order = 1)]
    public class TravellingMerchantData : ScriptableObject
    {
        /// <summary>
        /// Used by the shop when an item entry has no custom card prefab.
        /// </summary>
        public TravellingMerchantCardUI DefaultCardPrefab;
        [Space]
        public List<TravellingMerchantItems> TravellingMerchantItemData = new List<TravellingMerchantItems>();
    }

    [Serializable]
    public class TravellingMerchantItems
    {
        public string Id;
        public List<TravellingMerchantItemData> ItemData = new List<TravellingMerchantItemData>();
    }
}
