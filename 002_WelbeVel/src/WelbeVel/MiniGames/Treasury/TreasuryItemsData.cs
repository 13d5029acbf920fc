/*
 * ScriptableObject that holds chest definitions, the pool of possible reward items and the
 * player's saved chests. GetNewRandom and GetNewFixed create chests and price each one in gold
 * from a level and the chest's rarity. The saved list lives in TreasureSaveData and is persisted
 * as XML through SecurePlayerPrefs by Load and Save, each of which raises OnChanged.
 * UnlockTreasure starts a chest's timer, and OpenTreasure draws random rewards for the chest,
 * spends its gold across them, merges duplicates and grants each one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using WelbeVel.Serialize;
using WelbeVel.Utility;
using WelbeVel.TimeTools;

namespace WelbeVel.MiniGames.Treasury
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Treasury Item", menuName = "WelbeVel/Treasury Item", order = 1)]
    public class TreasuryItemsData : ScriptableObject
    {
        public const float GemPerSecondRatio = 7200f;
        /// <summary>
        /// Raised after every Load and Save; BaseTreasureUI subscribes to it to refresh its slot
        /// indexes.
        /// </summary>
        public Action OnChanged;
        public string SaveId = "TreasureChestData";
        public int MaxSlots = 4;
        [Space]
        public List<TreasureChest> TreasureChest = new List<TreasureChest>();
        public List<TreasureItem> TreasuryItems = new List<TreasureItem>();
        /// <summary>
        /// Null until Load runs; OnEnable and the lazy checks below fill it, and it becomes an
        /// empty list when nothing usable is stored.
        /// </summary>
        public List<TreasureInfoSaveData> TreasureSaveData { get; set; }

        public TreasureInfoSaveData GetNewRandom(bool slotOnly, bool save, float multiplier = 1f)
        {
            // Picks a chest by weighted rarity, and the multiplier is passed through to the
            // helper.
            int index = RarityListHelper.GetMultipliedRandomTreasuryItemsIndex<TreasureChest>(TreasureChest, multiplier);
            TreasureInfoSaveData treasureInfo = GetNewFixed(TreasureChest[index].Id, slotOnly);
            // Loads the saved list lazily, but only while a GameManager instance exists.
            if (GameManager.Instance && TreasureSaveData == null)
            {
                Load();
            }
            // With save false the chest is returned without being stored, so the caller decides
            // whether to add it.
            if (save)
            {
                TreasureSaveData.Add(treasureInfo);
                if (save)
                {
                    Save();
                }
            }
            return treasureInfo;
        }

        public TreasureInfoSaveData GetNewFixed(string id, bool slotOnly, int customLevel = -1)
        {
            TreasureInfoSaveData treasureInfo = new TreasureInfoSaveData();
            treasureInfo.TreasureChestId = id;
            TreasureChest chest = GetTreasureChest(id);
            treasureInfo.SlotOnly = slotOnly;

            // A customLevel of -1 means the current enemy's level and experience are used; any
            // other value is taken as the level, with the experience needed for that level-up.
            int playerLevel = customLevel;
            int experience = 0;
            if (customLevel == -1)
            {
                if (PlayerData.CurrentEnemy == null)
                {
                    // Creates an enemy at the account's level when none is set, which also changes
                    // the shared PlayerData state.
                    PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(Singleton<Account>.Instance.Level);
                }
                playerLevel = PlayerData.CurrentEnemy.Level;
                experience = PlayerData.CurrentEnemy.Experience;
            }
            else
            {
                experience = RewardManager.GetExperienceForLevelUp(playerLevel);
            }
            int gold = RewardManager.RandomizeGoldAmount(RewardManager.GetGoldForLevel(playerLevel), playerLevel, experience);

            // Gold is scaled by 100 divided by the chest's Rarity and floored at 25 times that
            // factor; with rarity 50, a base of 300 gives factor 2 and 600 gold, while a base of
            // 10 gives the larger of 20 and 50, which is 50.
            float chestValue = chest.Rarity * 1f;
            float relativeValue = 100f / chestValue;

            gold = (int)Mathf.Max((gold * relativeValue), 25f * relativeValue);

            treasureInfo.Value = gold;

            return treasureInfo;
        }

        /// <summary>
        /// Spends the chest's gold across the drawn rewards in two stages and returns the accepted
        /// ones with duplicates merged. First, each reward with a fixed value is accepted and its
        /// value subtracted, stopping once gold reaches zero or below; for example, 1000 gold and a
        /// power-up at 250 leave 750. Second, if gold remains, each other reward gets a random
        /// amount and the last one gets the rest, and the cost that AssignValue reports is
        /// subtracted.
        /// </summary>
        private List<TreasureItem> AssignValuesToRewardTypes(List<TreasureItem> rewards, int gold)
        {
            int rewardsCount = rewards.Count;
            bool goldSpent = false;
            List<TreasureItem> acceptedRewards = new List<TreasureItem>();
            for (int i = 0; i < rewardsCount; i++)
            {
                if (rewards[i].GetFixedValue() > 0)
                {
                    acceptedRewards.Add(rewards[i]);
                    gold -= rewards[i].GetFixedValue();
                    // The argument is 0 because the cost was already deducted on the line above.
                    rewards[i].AssignValue(0);
                    if (gold <= 0)
                    {
                        goldSpent = true;
                        break;
                    }
                }
            }
            if (goldSpent == false)
            {
                List<TreasureItem> temp = rewards.FindAll(x => !acceptedRewards.Contains(x));
                rewardsCount = temp.Count;
                int goldAmount;
                for (int i = 0; i < rewardsCount; i++)
                {
                    if (i + 1 < rewardsCount)
                    {
                        // A random amount from 2 up to the item's Cap share of the remaining gold;
                        // 600 gold and a Cap of 0.5 give 2 to 300.
                        goldAmount = Mathf.RoundToInt(UnityEngine.Random.Range(2f, gold * temp[i].Cap));
                        if (gold <= 0)
                        {
                            goldSpent = true;
                            break;
                        }
                    }
                    else
                    {
                        // The last remaining reward takes whatever gold is left, so the budget is
                        // used up.
                        goldAmount = gold;
                    }
                    gold -= temp[i].AssignValue(goldAmount);
                    acceptedRewards.Add(temp[i]);
                }
            }
            rewardsCount = acceptedRewards.Count;
            TreasureItem t, t0;
            // Pairwise duplicate pass: when two items share a class and Duplicate returns true,
            // the later one is removed and j steps back so the item shifted into its place is
            // still checked.
            for (int i = 0; i < rewardsCount; i++)
            {
                t = acceptedRewards[i];
                for (int j = i + 1; j < rewardsCount; j++)
                {
                    t0 = acceptedRewards[j];
                    if (t.GetType() == t0.GetType() && t.Duplicate(t0))
                    {
                        acceptedRewards.RemoveAt(j);
                        rewardsCount = acceptedRewards.Count;
                        j--;
                    }
                }
            }

            return acceptedRewards;
        }

        public TreasureChest GetTreasureChest(string id)
        {
            // Matches Id without regard to case and returns null when no chest has the id.
            id = id.ToLower();
            return TreasureChest.Find(a => a.Id.ToLower() == id);
        }

        public TreasureChest GetTreasureChest(TreasureInfoSaveData treasureInfo)
        {
            return treasureInfo != null ? GetTreasureChest(treasureInfo.TreasureChestId) : null;
        }

        public TreasureChest GetTreasureChest(int index)
        {
            if (TreasureChest.Count == 0)
            {
                return null;
            }
            // Out-of-range indexes are clamped to the ends instead of failing; an index of 9 with
            // three chests returns the last one.
            index = Mathf.Clamp(index, 0, TreasureChest.Count - 1);
            return TreasureChest[index];
        }

        public TreasureItem GetTreasuryItem(int index)
        {
            if (TreasuryItems.Count == 0)
            {
                return null;
            }
            index = Mathf.Clamp(index, 0, TreasuryItems.Count - 1);
            return TreasuryItems[index];
        }

        public virtual List<TreasureInfoSaveData> GetSavedSlotOnlyTreasureSlots()
        {
            if(TreasureSaveData == null)
            {
                Load();
            }
            // FindAll builds a new list, so adding or removing entries in it does not change the
            // saved list, although the entries are the same objects.
            return TreasureSaveData.FindAll(a => a.SlotOnly);
        }

        public virtual List<int> GetSavedSlotOnlyTreasureIndex()
        {
            if (TreasureSaveData == null)
            {
                Load();
            }
            // These are positions in TreasureSaveData, not counts among slot-only entries, so they
            // index the saved list directly.
            List<int> index = new List<int>();
            for (int i = 0; i < TreasureSaveData.Count; i++)
            {
                if (TreasureSaveData[i].SlotOnly)
                {
                    index.Add(i);
                }
            }
            return index;
        }

        public virtual void UnlockTreasure(TreasureInfoSaveData treasureInfo, bool disableTimeLimit = false)
        {
            treasureInfo.Unlocking = true;
            // With the limit disabled the chest is only flagged as unlocking, with no timer and no
            // notification.
            if (!disableTimeLimit)
            {
                //Get time to wait for the chest then save it to the time
                TreasureChest chest = GetTreasureChest(treasureInfo.TreasureChestId);
                // Stores the finish moment as UTC ticks from ProtectedTime plus the chest's
                // WaitTime seconds, and a local notification is scheduled for the same delay.
                treasureInfo.RemainingTime = ProtectedTime.GetUTCTime().AddSeconds(chest.WaitTime).Ticks;
                
                Debug.Log("Wait time for: " + treasureInfo.TreasureChestId + " is: " + treasureInfo.RemainingTime);
                WelbeVel.Notification.PushNotification.ScheduleLocalNotification(I2.Loc.ScriptLocalization.Get("TreasureChest/NotificationTitle"), I2.Loc.ScriptLocalization.Get("TreasureChest/NotificationBody"), TimeSpan.FromSeconds(chest.WaitTime));
            }
            Save();
        }

        public virtual List<TreasureItem> OpenTreasure(string id)
        {
            // Prefers a chest with this id that is already unlocking and falls back to any chest
            // with the id; null is returned when nothing matches.
            int index = TreasureSaveData.FindIndex(a => a.TreasureChestId == id && a.Unlocking);
            if (index == -1)
            {
                index = TreasureSaveData.FindIndex(a => a.TreasureChestId == id);
            }
            if (index != -1)
            {
                TreasureInfoSaveData treasureInfo = TreasureSaveData[index];
                // The entry is removed before opening, and the Save inside the overload below
                // persists that removal.
                TreasureSaveData.RemoveAt(index);
                return OpenTreasure(treasureInfo);
            }
            return null;
        }

        public virtual List<TreasureItem> OpenTreasure(TreasureInfoSaveData treasureInfo)
        {
            TreasureChest chest = GetTreasureChest(treasureInfo.TreasureChestId);
            Type[] supportedTypes = chest.GetSupportedTypes();
            // Draws reward items of the chest's supported types from TreasuryItems, using the
            // chest's rarity bounds and item total.
            List<TreasureItem> rewards = RarityListHelper.GetRandomTreasuryItems<TreasureItem>(TreasuryItems, supportedTypes, chest.RarityMinItems, chest.RarityMaxItems, chest.TotalTreasureItems) as List<TreasureItem>;
            rewards = AssignValuesToRewardTypes(rewards, treasureInfo.Value);
            int rewardsCount = rewards.Count;
            for (int i = 0; i < rewardsCount; i++)
            {
                // Each accepted reward is set up from the chest, granted to the player, then
                // logged.
                rewards[i].SetDataBasedOnChest(chest);
                rewards[i].GetTreasury();
                rewards[i].DebugContent();
            }
            Save();
            return rewards;
        }

        public virtual bool SlotsFull()
        {
            // With no data loaded this returns false without loading.
            if (TreasureSaveData == null)
            {
                return false;
            }
            int count = 0;
            for (int i = 0; i < TreasureSaveData.Count; i++)
            {
                if (TreasureSaveData[i].SlotOnly)
                {
                    count++;
                }
            }
            return count < MaxSlots;
        }

        [ContextMenu("Get Random Treasure")]
        TreasureInfoSaveData GetRandomTreasure()
        {
            // Editor context-menu entries that add a chest and save it; the fixed-id ones need
            // TreasureSaveData to be loaded already.
            return GetNewRandom(true, true);
        }

        [ContextMenu("Get Normal Treasure")]
        TreasureInfoSaveData GetNormalTreasure()
        {
            TreasureInfoSaveData treasureInfo = GetNewFixed("Normal", true);
            TreasureSaveData.Add(treasureInfo);
            Save();
            return treasureInfo;
        }

        [ContextMenu("Get Epic Treasure")]
        TreasureInfoSaveData GetEpicTreasure()
        {
            TreasureInfoSaveData treasureInfo = GetNewFixed("Epic", true);
            TreasureSaveData.Add(treasureInfo);
            Save();
            return treasureInfo;
        }

        [ContextMenu("Get Legendary Treasure")]
        TreasureInfoSaveData GetLegendaryTreasure()
        {
            TreasureInfoSaveData treasureInfo = GetNewFixed("Legendary", true);
            TreasureSaveData.Add(treasureInfo);
            Save();
            return treasureInfo;
        }

        protected virtual void OnEnable()
        {
            Load();
        }

        public List<TreasureInfoSaveData> Load()
        {
            // When deserializing yields null, an empty list is used instead, so later Add calls
            // work.
            TreasureSaveData = SerializeToString.XmlDeserializeFromString<List<TreasureInfoSaveData>>(SecurePlayerPrefs.GetString(SaveId, string.Empty)) ?? new List<TreasureInfoSaveData>();

            if (OnChanged != null)
            {
                OnChanged();
            }
            return TreasureSaveData;
        }

        public void Save()
        {
            // Writes the whole list as XML under SaveId and flushes it, then notifies listeners.
            SecurePlayerPrefs.SetString(SaveId, SerializeToString.XmlSerializeToString(TreasureSaveData));
            SecurePlayerPrefs.Save();
            if (OnChanged != null)
            {
                OnChanged();
            }
        }
    }
}
