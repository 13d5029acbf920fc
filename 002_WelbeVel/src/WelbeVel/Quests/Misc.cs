/*
 * Two independent parts share this file. PowerUpItem is a UI row that shows one power-up's
 * localized name, owned count, icon and live countdown, and asks PowerUpsManager to activate it
 * when clicked. QuestGenerator rolls random kill, deliver or collect quests scaled to the account
 * level. It keeps them in the static GeneratedQuestData cache, keyed by location and the
 * no-collect and daily flags. GetQuests fills or resizes that cache, OnAcceptQuest removes
 * accepted quests from it, and UpdateQuests tops each list back up to its stored size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Backend.Player;
using WelbeVel.Quests;
using WelbeVel.UI;

public class PowerUpItem : MonoBehaviour
{
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Text Title;
    public UnityEngine.UI.Text Amount;
    public UnityEngine.UI.Text Timer;
    PowerUpType PowerUpType;
    UIButton Button;

    /// <summary>
    /// Refresh retries each lookup that is still null, so a row created before the player owned the
    /// power-up can pick it up later.
    /// </summary>
    PowerUp curPowerUp;
    Database.PowerUp data;

    void OnEnable()
    {
        // Both are null until Initialize runs, so the first enable skips Refresh. On a re-enable,
        // Refresh uses the Button reference kept from the earlier enable, since the fetch below
        // comes after it.
        if (curPowerUp != null || data != null)
        {
            Refresh();
        }
        Button = GetComponent<UIButton>();
    }

    void OnDisable()
    {
        // Refresh starts the countdown again on the next enable if the power-up is still active.
        StopCoroutine("RefreshTime");
    }

    /// <summary>
    /// Must be called after OnEnable has run, because Refresh writes to Button.
    /// </summary>
    public void Initialize(PowerUpType Type)
    {
        PowerUpType = Type;

        curPowerUp = Singleton<PowerUpsManager>.Instance.GetPowerUp(PowerUpType);
        data = Singleton<Database>.Instance.GetPowerUp(PowerUpType);
        Refresh();
    }

    public void Refresh()
    {
        if (curPowerUp == null)
        {
            curPowerUp = Singleton<PowerUpsManager>.Instance.GetPowerUp(PowerUpType);
        }
        if (data == null)
        {
            data = Singleton<Database>.Instance.GetPowerUp(PowerUpType);
        }
        // The key is built from the enum name, e.g. "PowerUps/BetterQuests".
        Title.text = I2.Loc.ScriptLocalization.Get("PowerUps/" + PowerUpType.ToString());
        // With no power-up owned, the row shows 0, uses the alternate Icon2, hides the timer and
        // disables the button; data must already be found here.
        if (curPowerUp == null)
        {
            Amount.text = "0";
            Icon.sprite = data.Icon2;
            Timer.gameObject.SetActive(false);
            Button.Interactable = false;
            return;
        }
        Amount.text = curPowerUp.Amount.ToString();
        if (curPowerUp.Amount > 0)
        {
            // Removing before adding keeps exactly one OnClick listener however often Refresh
            // runs.
            Button.onClick.RemoveListener(OnClick);
            Button.onClick.AddListener(OnClick);
            // A power-up that is already running can't be activated again until it ends.
            Button.Interactable = !curPowerUp.Active;

            Icon.sprite = data.Icon;
        }
        else
        {
            // With none left, the normal icon is still shown while the last one is running.
            Icon.sprite = curPowerUp.Active ? data.Icon : data.Icon2;
            Button.Interactable = false;
        }

        if (curPowerUp.Active)
        {
            // Fills the text at once so the timer doesn't stay blank for the first second.
            SetTime();
            StartCoroutine("RefreshTime");
        }
        else
        {
            StopCoroutine("RefreshTime");
        }
        Timer.gameObject.SetActive(curPowerUp.Active);
    }

    IEnumerator RefreshTime()
    {
        // One wait object is reused for every tick; the loop only ends when stopped by name in
        // Refresh or OnDisable.
        WaitForSeconds wfs = new WaitForSeconds(1);
        while (true)
        {
            yield return wfs;
            SetTime();
        }
    }

    void SetTime()
    {
        Timer.text = WelbeVel.Utility.UtilityFunctions.FormatToTime((float)curPowerUp.RemainingTime, WelbeVel.Utility.TimeFormat.HHMMSS);
    }

    void OnClick()
    {
        Singleton<PowerUpsManager>.Instance.ActivatePowerUp(PowerUpType);
    }
}

namespace WelbeVel.Quests
{
    public class QuestGenerator
    {
        /// <summary>
        /// One cached quest list. GetQuests looks it up by Location, NoCollect and IsDaily only;
        /// Faction is not part of the key.
        /// </summary>
        public class GeneratedQuestsInfo
        {
            public LocationID Location;
            public Pirates.Enums.Factions Faction;
            public bool NoCollect;
            public bool IsDaily;
            public int MaxQuests;
            public List<Quest> Quests;
        }

        public class generatedQuests
        {
            public QuestData quests;
        }

        /// <summary>
        /// Static, so the cache is shared by every caller and survives between GetQuests calls.
        /// </summary>
        public static List<GeneratedQuestsInfo> GeneratedQuestData = new List<GeneratedQuestsInfo>();
        /// <summary>
        /// Ordered weakest to strongest; GetEnemies rates entry i as 2^(i+1), i.e. 2, 4, 8, 16, 32.
        /// </summary>
        static ShipType[] enemyIDs = new ShipType[]{
            ShipType.HMS_Draver,
            ShipType.La_Creole,
            ShipType.Santa_Sereia,
            ShipType.La_Estagon,
            ShipType.HMS_Victory
		};

        public static void SaveActiveQuestData()
        {
        }

        public static void SaveCurrentQuestData()
        {
        }

        /// <summary>
        /// r chooses the kind: 0 kill, 1 deliver, 2 collect. The integer Random.Range excludes its
        /// upper bound, so NoCollect rolls only 0 or 1.
        /// </summary>
        public static Quest GenerateQuest(bool NoCollect, bool isDaily, Pirates.Enums.Factions faction = Pirates.Enums.Factions.None, LocationID location = LocationID.None, Difficulty difficulty = Difficulty.Easy)
        {
            QuestData data = new QuestData();
            data.LocationID = location;
            int r;
            if (NoCollect)
                r = UnityEngine.Random.Range(0, 2);
            else
                r = UnityEngine.Random.Range(0, 3);

            Hub.SettlementAddon enemy = null, friend = null;

            // Only with a faction given are an enemy and a friendly settlement drawn from the
            // nation info; either stays null if its draw returns null.
            if (faction != Pirates.Enums.Factions.None)
            {
                NationsInfo info = NationsManager.GetNationInfo(faction, location);

                Hub.ShopData shop = Tools.ArrayHelper.GetRandom<Hub.ShopData>(info.Enemies);
                if (shop != null)
                    enemy = shop.GetAddon<Hub.SettlementAddon>();

                shop = Tools.ArrayHelper.GetRandom<Hub.ShopData>(info.Friends);
                if (shop != null)
                    friend = shop.GetAddon<Hub.SettlementAddon>();
            }

            // Experience follows the account level, and only the first item of the reward list is
            // used.
            int playerLevel = Singleton<Account>.Instance.Level;
            int experience = RewardManager.GetExperienceFromQuestLevel(playerLevel);
            InventoryItem reward = RewardManager.GetReward(experience, 1)[0];

            // An active BetterQuests power-up makes every quest daily, tripling its reward and its
            // target.
            if (Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.BetterQuests))
            {
                isDaily = true;
            }

            if (isDaily)
            {
                reward.Amount *= 3;
            }

            if (r == 0)//Kill quest
            {
                // Kills = max(round(0.5 + 0.1·level·m), m), with m = 3 for daily and 1 otherwise.
                // Level 10 non-daily gives round(1.5) = 2 kills. Level 1 daily gives round(0.8) =
                // 1, which is raised to the floor of 3.
                uint amount = (uint)Mathf.Max(Mathf.RoundToInt(0.5f + 0.1f * playerLevel * (isDaily ? 3 : 1)), (isDaily ? 3 : 1));

                data.QuestType = QuestType.Kill;
                data.Amount = amount;
                // With no enemy settlement, a random underlying value from 1 up to one less than
                // the member count is cast to the enum, so value 0 is never picked.
                data.FactionType = enemy != null ? enemy.Faction : (Pirates.Enums.Factions)UnityEngine.Random.Range(1, Enum.GetNames(typeof(Pirates.Enums.Factions)).Length);
                data.ItemType = ItemType.None;
                data.Reward = (uint)reward.Amount;
                data.RewardType = reward.Type;
                data.Experience = (uint)experience;
                data.RewardInventory = InventoryType.HubInventory;
                data.FactionRewards = NationsManager.GetRelationRewards(faction, true);

                return new Quest(data);
            }

            // Deliver and collect share one item requirement. It is tripled for dailies and capped
            // at 1000, e.g. 400 daily becomes min(1200, 1000) = 1000. Their reward is also 1.5×
            // the kill reward, so a daily one pays 4.5× the base.
            InventoryItem container = RewardManager.GetQuestRequirement(experience);
            int maxCount = 1000;
            if (isDaily)
            {
                container.Amount = Mathf.Min(container.Amount * 3, maxCount);
            }
            else
            {
                container.Amount = Mathf.Min(container.Amount, maxCount);
            }
            reward.Amount *= 1.5f;

            if (r == 1)//Deliver quest
            {
                data.QuestType = QuestType.Deliver;
                data.Amount = (uint)container.Amount;
                data.FactionType = Pirates.Enums.Factions.None;
                data.ItemType = container.Type;

                // The drop-off point is the friendly settlement when one was drawn, otherwise a
                // random settlement from the database.
                if (friend != null)
                {
                    data.LocationID = friend.Location;
                }
                else
                {
                    Hub.SettlementAddon address = Singleton<Database>.Instance.GetRandomSettlement().GetAddon<Hub.SettlementAddon>();
                    data.LocationID = address.Location;
                }

                data.Reward = (uint)reward.Amount;
                data.RewardType = reward.Type;
                data.Experience = (uint)experience;
                data.RewardInventory = InventoryType.ShipInventory;
                // Progress starts at what the ship already carries, since this quest is tracked
                // against ship inventory.
                data.CurrentAmount = (uint)Singleton<Account>.Instance.GetItemCount(InventoryType.ShipInventory, container.Type);
                data.FactionRewards = NationsManager.GetRelationRewards(faction, true);

                return new Quest(data);
            }

            // Collect progress counts the item in both hub and ship inventory.
            int currentAmount = Singleton<Account>.Instance.GetItemCount(InventoryType.HubInventory, container.Type);

            currentAmount += Singleton<Account>.Instance.GetItemCount(InventoryType.ShipInventory, container.Type);

            data.QuestType = QuestType.Collect;
            data.Amount = (uint)container.Amount;
            data.FactionType = Pirates.Enums.Factions.None;
            data.ItemType = container.Type;

            data.Reward = (uint)reward.Amount;
            data.RewardType = reward.Type;
            data.Experience = (uint)experience;
            data.RewardInventory = InventoryType.HubInventory;
            data.CurrentAmount = (uint)currentAmount;
            data.FactionRewards = NationsManager.GetRelationRewards(faction, true);

            return new Quest(data);
        }

        /// <summary>
        /// Works greedily from the strongest tier down, spending the target rating on ships. Combat
        /// level 12 gives a target of round(4) = 4. Tiers rated 32, 16 and 8 don't fit, and tier 1
        /// (rating 4) is added, so the result is [La_Creole]. An odd remainder never fits the
        /// lowest rating of 2, so combat level 0 (target 1) returns an empty list.
        /// </summary>
        public static List<ShipType> GetEnemies(int combatLevel, bool LowerTier)
        {
            List<ShipType> result = new List<ShipType>();
            int targetCRating = Mathf.RoundToInt(1 + 0.25f * combatLevel);
            int numShips = 0;
            int count = enemyIDs.Length;

            for (int i = count - 1; i >= 0; i--)
            {
                int TipCRating = Utility.UtilityFunctions.TwoToThePowerOf(i + 1);

                while (TipCRating <= targetCRating)
                {
                    if (targetCRating == 0 || numShips >= 3)
                    {
                        break;
                    }
                    // With LowerTier, a tier above 1 is swapped for two ships of the tier below,
                    // whose combined rating matches. From tier 3 up, a coin flip may instead give
                    // three ships two tiers down. Either way the full rating of tier i is
                    // subtracted.
                    if (i > 1 && LowerTier)
                    {
                        int randomVariant = UnityEngine.Random.Range(0, 2);
                        bool threeOfTier = randomVariant == 1 ? true : false;
                        if (threeOfTier && i >= 3)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                result.Add(enemyIDs[i - 2]);
                                numShips++;
                            }
                        }
                        else
                        {
                            for (int j = 0; j < 2; j++)
                            {
                                result.Add(enemyIDs[i - 1]);
                                numShips++;
                            }
                        }
                    }
                    else
                    {
                        result.Add(enemyIDs[i]);
                        numShips++;
                    }
                    targetCRating -= TipCRating;
                    if (targetCRating == 0 || numShips >= 3)
                    {
                        // Once the target is used up or three ships are reached, the entry at
                        // index 3 is dropped if present.
                        if (result.Count > 3)
                        {
                            result.RemoveAt(3);
                        }
                        break;
                    }
                }
            }
            return result;
        }

        public static void UpdateQuests()
        {
            // Refills lists shortened by OnAcceptQuest back up to MaxQuests, using each entry's
            // stored flags and the default Easy difficulty.
            foreach (var item in GeneratedQuestData)
            {
                for (int i = item.Quests.Count; i < item.MaxQuests; i++)
                {
                    Quest quest = GenerateQuest(item.NoCollect, item.IsDaily, item.Faction, item.Location);
                    item.Quests.Add(quest);
                }
            }
        }

        /// <summary>
        /// The first call for a key generates maxQuests quests. Later calls return the same cached
        /// quests, resizing only when maxQuests differs from the stored value. Trimming 5 to 3
        /// calls RemoveRange(3, 2). A list shortened by accepts but asked for the same size is not
        /// refilled here. Each call returns a new array over the shared Quest objects.
        /// </summary>
        public static Quest[] GetQuests(int maxQuests, bool noCollect, bool isDaily, Pirates.Enums.Factions faction = Pirates.Enums.Factions.None, LocationID location = LocationID.None)
        {
            GeneratedQuestsInfo data = GeneratedQuestData.Find(a => a.Location == location && a.NoCollect == noCollect && a.IsDaily == isDaily);

            if (data == null)
            {
                data = new GeneratedQuestsInfo()
                {
                    Location = location,
                    NoCollect = noCollect,
                    IsDaily = isDaily
                };
                GeneratedQuestData.Add(data);
            }

            if (data.Quests == null)
            {
                data.Quests = new List<Quest>();
                for (int i = 0; i < maxQuests; i++)
                {
                    data.Quests.Add(GenerateQuest(noCollect, isDaily, faction, location));
                }
            }
            else
            {
                if (data.MaxQuests != maxQuests)
                {
                    if (data.Quests.Count < maxQuests)
                    {
                        for (int i = data.Quests.Count; i < maxQuests; i++)
                        {
                            data.Quests.Add(GenerateQuest(noCollect, isDaily, faction, location));
                        }
                    }
                    else
                    {
                        data.Quests.RemoveRange(maxQuests, data.Quests.Count - maxQuests);
                    }
                }
            }
            data.MaxQuests = maxQuests;
            return data.Quests.ToArray();
        }

        public static void OnAcceptQuest(Quest quest, LocationID location)
        {
            // Removes the accepted quest from every cached list at that location, whatever its
            // flags, so it isn't offered again. HubEvents is then notified that the lists changed.
            List<GeneratedQuestsInfo> data = GeneratedQuestData.FindAll(a => a.Location == location);

            if (data == null)
            {
                return;
            }

            foreach (var item in data)
            {
                item.Quests.Remove(quest);
            }

            HubEvents.QuestListUpdated();
        }
    }
}
