/*
 * Runs a timed equipment shop in which each slot object holds one generated item. Items are saved
 * as strings in secure prefs under SaveID plus the slot index, and the whole stock is regenerated
 * once the resupply interval has passed since the saved resupply time. OpenShop spawns any missing
 * slots, then either resupplies or reloads saved items. While the page is enabled, a one-second
 * coroutine updates the countdown and resupplies when due. Buying spends hard currency, saves the
 * item and opens the treasure scene with it as the only reward. Gems or a rewarded ad can
 * reshuffle the stock without restarting the timer.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Ads;
using WelbeVel.Equipment;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The unit in which TimeToResupply is read.
    /// </summary>
    public enum TimeType
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }

    public class EquipsPage : BuySelectListPage<string>
    {
        public bool BypassInheritenceBool = true;
        public EquipListItem ListItem;

        public TimeType TimeType;
        public int TimeToResupply = 30;
        public List<ShopEquipmentSlot> slots = new List<ShopEquipmentSlot>();
        public int amount = 1;
        public GameObject SlotPrefab;
        public GameObject EquipmentCardPrefab;
        public Text ResupplyTimerText;
        public RectTransform ShuffleWithGemsPos;
        protected List<string> currentSeed = new List<string>();
        private DateTime lastResupplyTime;
        private IEnumerator updateResupply;
        protected override BuySelectListItem ListItemPrefab => ListItem;
        protected override List<string> ShopList => GetAllShopItemSeeds();
        public override string SaveID => "EquipmentShopUnlocks";
        private bool init;

        /// <summary>
        /// BypassInheritenceBool picks the entry point. When true, Init does nothing and Start
        /// opens the shop; when false, Init opens the shop before the base initialization and Start
        /// returns.
        /// </summary>
        protected override void Init()
        {
            if (BypassInheritenceBool)
                return;
            OpenShop();
            base.Init();
        }

        protected override void Awake()
        {
            base.Awake();
            // The saved resupply time is loaded before any check so that CheckForShopResupply can
            // compare against it.
            lastResupplyTime = LoadLastResupplyTime();
        }

        private IEnumerator UpdateResupply()
        {
            // Each pass waits one real-time second, updates the countdown, resupplies if due, and
            // starts a fresh copy of itself. Storing the newest handle lets OnDisable stop the
            // running one.
            yield return new WaitForSecondsRealtime (1f);

        if (CheckForShopResupply())
                ResupplyAllShopItems();

            StartCoroutine(updateResupply = UpdateResupply());
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(updateResupply = UpdateResupply());
        }

        protected override void OnDisable()
        {
            if (updateResupply != null)
                StopCoroutine(updateResupply);
            base.OnDisable();
        }


        public void Start()
        {
            if (!BypassInheritenceBool)
                return;
            OpenShop();
        }

        protected void SpawnSlots()
        {
            // Existing child slots count toward amount, and only the shortfall is instantiated
            // under Content. Only the new slots get the purchase callback. Example: amount 4 with
            // 1 child slot spawns 3, after which slots holds all 4 and amount becomes the list
            // count.
            var prevSlots = GetComponentsInChildren<ShopEquipmentSlot>();
            var prevSlotCount = prevSlots.Length;
            if (amount > prevSlotCount)
            {
                if (SlotPrefab == null)
                {
                    Debug.LogError("No prefab assigned.");
                    return;
                }

                var spawnAmount = amount - prevSlotCount;
                Debug.Log("Difference: " + spawnAmount);

                if (spawnAmount > 0)
                {
                    var newSlots = new ShopEquipmentSlot[spawnAmount];
                    for (var i = 0; i < spawnAmount; i++)
                    {
                        newSlots[i] = Instantiate(SlotPrefab, Content).GetComponent<ShopEquipmentSlot>();
                        newSlots[i].OnPurchaseClickedCallback += OnBuyItem;
                    }

                    slots.AddRange(prevSlots);
                    slots.AddRange(newSlots);
                    amount = slots.Count;
                }
            }

            // Index mirrors each slot's position in the list.
            for (var i = 0; i < amount; i++) slots[i].Index = i;
        }

        public void OnBuyItem(ShopEquipmentSlot shopEquipmentSlot)
        {
            // Items that are already purchased are ignored.
            if (shopEquipmentSlot.EquipmentData.Purchased)
                return;

            var index = slots.FindIndex(x => x == shopEquipmentSlot);

            if (index == -1)
            {
                Debug.LogError("ShopEquipmentSlot not found!");
                return;
            }

            var equipData = slots[index].EquipmentData;

            // The purchase is tagged with the item's type, rarity and tier, joined by underscores,
            // with "Tier" placed before the tier number.
            var purchaseSucess = Account.Instance.HardCurrencyProperty.PurchaseItem(equipData.GetPurchasePrice(),
                slots[index].PurchaseButtonPos.position, equipData.Type + "_" + equipData.Rarity + "_Tier" + equipData.Tier);

            if (!purchaseSucess)
                return;

            // The purchased flag is set and the slot is saved before the reward scene opens.
            equipData.Purchased = true;
            SaveSlot(index);
            slots[index].SetPurchased();

            var reward = new MiniGames.Treasury.TreasureReward();

            reward.TreasureInfo = new TreasureInfoSaveData();

            var sRar = string.Empty;
            // The chest id merges rarities: Rare and Epic both become "EquipmentRare", and any
            // rarity not listed leaves the suffix empty.
            switch (equipData.Rarity)
            {
                case EquipmentRarity.Common:
                    sRar = "Normal";
                    break;
                case EquipmentRarity.Rare:
                case EquipmentRarity.Epic:
                    sRar = "Rare";
                    break;
                case EquipmentRarity.Legendary:
                    sRar = "Legendary";
                    break;
            }

            reward.TreasureInfo.TreasureChestId = "Equipment" + sRar;
            reward.Rewards = new List<TreasureItem>();
            // The reward carries a single EquipmentTreasure built from the bought item and the
            // card prefab.
            var treasure = ScriptableObject.CreateInstance<EquipmentTreasure>();
            treasure.SetEquipmentData(equipData, EquipmentCardPrefab);
            reward.Rewards.Add(treasure);

            treasure.GetTreasury();
            TreasureSceneLoaderUI.OpenTreasure(reward, null);
        }

        public void OpenShop()
        {
            SpawnSlots();

            if (CheckForShopResupply())
                ResupplyAllShopItems();
            else
                LoadAllShopItems();
        }

        /// <summary>
        /// Regenerates every slot. With both flags true, the resupply time is saved, which restarts
        /// the countdown. Passing restartTimer as false, as the shuffle methods do, keeps the old
        /// schedule. The final check refreshes the timer text.
        /// </summary>
        public void ResupplyAllShopItems(bool p_forceOverwrite = true, bool restartTimer = true)
        {
            for (var i = 0; i < amount; i++)
            {
                ResupplyShopItem(i, p_forceOverwrite);

                if (p_forceOverwrite && restartTimer)
                    SaveLastResupplyTime();
            }

            CheckForShopResupply();
        }

        protected void ResupplyShopItem(int p_index, bool p_forceOverwrite = true)
        {
            var slot = slots[p_index];

            // A slot is replaced only when it is empty or the replacement is forced, and the new
            // item is saved at once so it survives a reload.
            if (slot.CurItem == null || p_forceOverwrite)
            {
                var level = MenuData.GetLevel();
                var seed = EquipmentData.Generate(0, level + 1);
                var newEquip = new EquipmentData(seed, true);
                slot.UpdateItem(newEquip);
                SaveSlot(p_index);
            }
        }

        protected void ResupplyShopItem(ShopEquipmentSlot p_slot, bool p_forceOverwrite = true)
        {
            var index = slots.FindIndex(x => x == p_slot);
            ResupplyShopItem(index, p_forceOverwrite);
        }

        protected void SaveAllShopItems()
        {
            SecurePlayerPrefs.SetInt(SaveID, amount);

            for (var i = 0; i < amount; i++) SaveSlot(i);
        }

        protected void SaveSlot(int p_index)
        {
            // The key is SaveID followed by the index, for example "EquipmentShopUnlocks2" for the
            // third slot.
            var adjustedID = SaveID + p_index;
            var data = slots[p_index].CurItem.Save();
            SecurePlayerPrefs.SetString(adjustedID, data);
        }

        protected void SaveSlot(ShopEquipmentSlot p_slot)
        {
            var index = slots.FindIndex(x => x == p_slot);
            SaveSlot(index);
        }

        /// <summary>
        /// Converts the interval to seconds for the countdown and writes the remaining time as
        /// hours:minutes:seconds, or "..." once due. It returns whether the elapsed time has
        /// reached the interval in the chosen unit. Example: Minutes with 30 gives 1800 seconds, so
        /// 600 seconds after the last resupply the text reads 00:20:00 and the result is false.
        /// </summary>
        public bool CheckForShopResupply()
        {
            var protectedTime = ProtectedTime.GetUTCTime();

            var allTime = 0d;

            switch (TimeType)
            {
                case TimeType.Seconds:
                    allTime = TimeToResupply;
                    break;
                case TimeType.Minutes:
                    allTime = TimeToResupply * 60;
                    break;
                case TimeType.Hours:
                    allTime = TimeToResupply * 60 * 60;
                    break;
                case TimeType.Days:
                    allTime = TimeToResupply * 60 * 60 * 24;
                    break;
            }

            // Both times come from ProtectedTime in UTC, matching what SaveLastResupplyTime
            // stores.
            var timeSinceLastUpdate = protectedTime.Subtract(lastResupplyTime);

            var timeTillUpdateSpan = TimeSpan.FromSeconds(allTime - timeSinceLastUpdate.TotalSeconds);

            if (timeTillUpdateSpan.TotalSeconds <= 0)
                ResupplyTimerText.text = "...";
            else
                ResupplyTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeTillUpdateSpan.Hours,
                    timeTillUpdateSpan.Minutes, timeTillUpdateSpan.Seconds);

            switch (TimeType)
            {
                case TimeType.Seconds:
                    return timeSinceLastUpdate.TotalSeconds >= TimeToResupply;
                case TimeType.Minutes:
                    return timeSinceLastUpdate.TotalMinutes >= TimeToResupply;
                case TimeType.Hours:
                    return timeSinceLastUpdate.TotalHours >= TimeToResupply;
                case TimeType.Days:
                    return timeSinceLastUpdate.TotalDays >= TimeToResupply;
            }

            return false;
        }

        protected void SaveLastResupplyTime()
        {
            lastResupplyTime = ProtectedTime.GetUTCTime();
            // Stored in DateTime's binary form so that LoadLastResupplyTime can restore it
            // exactly.
            SecurePlayerPrefs.SetString(SaveID + "LastResupplyTime", lastResupplyTime.ToBinary().ToString());
        }

        protected DateTime LoadLastResupplyTime()
        {
            var loadString = SecurePlayerPrefs.GetString(SaveID + "LastResupplyTime", "NoTime");
            // With nothing saved, the time is set one year back, so any interval shorter than a
            // year is already due and the first open fills the shop.
            if (loadString == "NoTime")
                return ProtectedTime.GetUTCTime().AddYears(-1);
            var loadLong = Convert.ToInt64(loadString);
            return DateTime.FromBinary(loadLong);
        }

        protected void LoadAllShopItems()
        {
            currentSeed.Clear();

            for (var i = 0; i < amount; i++) currentSeed.Add(LoadShopItem(i));
        }

        /// <summary>
        /// Reloads every slot from prefs as a side effect and returns the shared currentSeed list,
        /// which the next call clears and refills.
        /// </summary>
        protected List<string> GetAllShopItemSeeds()
        {
            currentSeed.Clear();

            for (var i = 0; i < amount; i++) currentSeed.Add(LoadShopItem(i));

            return currentSeed;
        }

        /// <summary>
        /// A missing key gives an empty seed. The item is pushed only into a slot that exists, and
        /// the seed string is returned either way.
        /// </summary>
        protected string LoadShopItem(int p_index, bool p_setImmediately = true)
        {
            var adjustedID = SaveID + p_index;
            var seed = SecurePlayerPrefs.GetString(adjustedID, string.Empty);
            var newEquip = new EquipmentData(seed, true);
            var loadedSlots = slots.Count;
            if (p_setImmediately && loadedSlots > p_index) slots[p_index].UpdateItem(newEquip);

            return seed;
        }

        protected string LoadShopItem(ShopEquipmentSlot p_slot)
        {
            var index = slots.FindIndex(x => x == p_slot);
            return LoadShopItem(index);
        }

        public void ShuffleGems()
        {
            // Costs one unit of IAP currency; if the purchase fails, nothing changes.
            if (!Account.Instance.IapCurrencyProperty.PurchaseItem(1, ShuffleWithGemsPos.position, "Resupply Upgrade Shop"))
            return;

            ResupplyAllShopItems(true, false);
           
        }

        public void ShuffleAd()
        {
            // The reshuffle runs from the ad callback, again without restarting the timer.
            VideoAdHandler.ShowRewardVideo(ShuffleAdCallback);
        }

        public void ShuffleAdCallback()
        {
            ResupplyAllShopItems(true, false);
        }
    }
}
