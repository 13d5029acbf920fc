/*
 * Keeps the player's side quests in one static list, loaded from Account.QuestData by Initialise
 * and written back by Save, and holds one main quest and one story quest outside that list. Most
 * public lookups and creators call Initialise lazily and log a warning. Initialise also subscribes
 * to hub item changes, so Collect and Deliver progress follows inventory totals. Creating,
 * claiming and progressing quests rerun HandleRequirements, which rebuilds the flag arrays behind
 * the Is...RequiredByQuest queries. CheckMainQuest and CheckStoryQuest step through the database
 * questlines by account index and replace MainQuest or StoryQuest as the player's level allows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.SocialPlatforms;
using WelbeVel.Quests;

public class QuestManager
{
    /// <summary>
    /// Every CreateQuest overload returns null once TotalQuestsCount equals this. Initialise does
    /// not apply the cap to loaded data.
    /// </summary>
    public const int QUESTS_MAX = 5;

    /// <summary>
    /// Indexed by casting the enum value to int. Each length must exceed the largest value of its
    /// enum, or HandleRequirements and the Is...RequiredByQuest lookups throw
    /// IndexOutOfRangeException.
    /// </summary>
    private static bool[] itemRequired              = new bool[21];
    private static bool[] factionRequired           = new bool[7];
    private static bool[] locationRequired          = new bool[23];

    /// <summary>
    /// Only side quests live here. MainQuest and StoryQuest are not in this list, so Save,
    /// HandleRequirements and GetQuestByID never see them.
    /// </summary>
    private static List<Quest> quests = new List<Quest>(QUESTS_MAX);
    private static bool init = false;

    public QuestManager()
    {
    }



    /// <summary>
    /// Exposes the live list, so callers see later additions and removals.
    /// </summary>
    public static System.Collections.ICollection Quests
    {
        get { return quests; }
    }

    /// <summary>
    /// Maintained by hand rather than read from quests.Count. It is incremented or decremented next
    /// to each Add and Remove. HandleRequirements loops to it, and the creators index
    /// quests[TotalQuestsCount - 1], so it must match the list's length.
    /// </summary>
    public static int TotalQuestsCount { get; protected set; }




    public static Quest MainQuest { get; protected set; }
    public static Quest StoryQuest { get; protected set; }

    // Functions
    public static void Initialise()
    {
        // Later calls return here, so the list is loaded and the event handler subscribed at most
        // once.
        if (init == true)
            return;

        TotalQuestsCount = Account.Instance.QuestData.Property.Count;

        // Cleared before reloading so entries added before this first initialisation do not
        // linger.
        quests.Clear();
        for (int i = 0; i < TotalQuestsCount; ++i)
        {
            QuestData data = Account.Instance.QuestData.Property[i];
            Quest quest = new Quest(
                data.QuestType,
                data.Amount,
                data.FactionType,
                data.ItemType,
                data.LocationID,
                data.Reward,
                data.RewardType,
                data.Experience,
                data.RewardInventory,
                data.CurrentAmount,
                data.QuestID,
                data.MainQuestID,
                data.StoryQuestID);

            quests.Add(quest);
        }

        HubEvents.OnItemAmountChanged += HubEvents_OnItemAmountChanged;

        HandleRequirements();

        init = true;
    }


    // Make sure to unsubscribe to any events!
    ~QuestManager()
    {
        // Runs when a QuestManager instance is garbage collected and removes the static handler
        // added in Initialise, which belongs to no instance.
        HubEvents.OnItemAmountChanged -= HubEvents_OnItemAmountChanged;
    }


    /// <summary>
    /// Collect quests for the item are set to the hub plus ship total, truncated to uint. If the
    /// change was in the ship inventory, Deliver quests for that item are also set to the ship
    /// amount alone. For example, with 4 in the hub and 3 on the ship, Collect shows 7 and Deliver
    /// shows 3. InventoryUpdated fires on both paths.
    /// </summary>
    private static void HubEvents_OnItemAmountChanged(InventoryType inventory, ItemType item)
    {
        float shipCount = InventoryBehaviour.GetInventoryAmount(Account.Instance.ShipInventory.Property, item);
        uint totalCount = (uint)(InventoryBehaviour.GetInventoryAmount(Account.Instance.HubInventory.Property, item) + shipCount);

        HandleProgression(item, totalCount);

        if (inventory != InventoryType.ShipInventory)
        {
            HubEvents.InventoryUpdated();
            return;
        }

        totalCount = (uint)shipCount;

        // Filters only by type and item, not by destination, unlike the public Deliver overload of
        // HandleProgression.
        Quest[] quests_ = (from x in quests where ((x.QuestType == QuestType.Deliver) && x.ItemType == item) select x).ToArray();

        HandleProgression(quests_, totalCount, false);

        HubEvents.InventoryUpdated();
    }



    /// <summary>
    /// Searches the side-quest list for any quest with a MainQuestID and returns null when none
    /// matches; it does not read the MainQuest property.
    /// </summary>
    public static Quest GetMainQuest()
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        return quests.Find(x => x.MainQuestID != MainQuestID.None);
    }



    public static Quest[] GetQuestsByLocationID(LocationID locationID)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        // Returns an empty array when no quest targets the location.
        return (from x in quests where (x.LocationID == locationID) select x).ToArray();
    }

    public static Quest[] GetHubQuests()
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }
        return (from x in quests where (x.QuestType == QuestType.Collect || x.QuestType == QuestType.Kill) select x).ToArray();
    }




    /// <summary>
    ///     Fetches Quest from quests list returning null is not present
    /// </summary>
    /// <param name="questID"></param>
    /// <returns></returns>
    public static Quest GetQuestByID(int questID)
    {
        // Unlike the other lookups this does not call Initialise, so before initialisation it
        // finds nothing and returns null.
        Quest quest = quests.Find(x => x.QuestID == questID);

        return quest;
    }

    public static bool IsItemRequiredByQuest(ItemType item)
    {
        // Reflects the flags from the last HandleRequirements run.
        return itemRequired[(int)item];
    }

    public static bool IsFactionRequiredByQuest(FactionType item)
    {
        return factionRequired[(int)item];
    }

    public static bool IsLocationRequiredByQuest(LocationID item)
    {
        return locationRequired[(int)item];
    }

    /// <summary>
    /// Removes Quest from quests list
    /// </summary>
    /// <param name="questID"></param>
    public static void AbandonQuest(int questID)
    {
        // An unknown ID does nothing. A match is removed, counted down and saved, but
        // HandleRequirements is not run, so the flags keep the abandoned quest until the next
        // recompute.
        Quest selectedQuest = quests.Find(x => x.QuestID == questID);

        if (selectedQuest != null)
        {
            selectedQuest.RemoveQuest();
            quests.Remove(selectedQuest);
            TotalQuestsCount -= 1;

            Save();
            HubEvents.QuestListUpdated();
        }
    }
    /// <summary>
    /// Hands out the quest rewards and removes the quest from quests list
    /// </summary>
    /// <param name="questID"></param>
    public static void ClaimQuest(int questID)
    {
        // Order matters: required items are taken first, then the reward is paid once, guarded by
        // RewardClaimed. The quest is then removed, the flags rebuilt and the list saved, so the
        // save no longer contains it.
        Quest quest = quests.Find(x => x.QuestID == questID);
        if (quest == null)
        {
            Debug.LogError("Unable to find specified Quest");
            return;
        }
        Account account = Account.Instance;

        // Remove items from defined inventory
        if (quest.ItemType != ItemType.None)
        {
            // Collect quests draw from the hub first. For example, needing 10 with 4 in the hub
            // removes those 4 and 6 from the ship. With 12 in the hub, it removes 10 from
            // RewardInventory, which GenerateQuest sets to the hub for Collect quests.
            if (quest.QuestType == QuestType.Collect) // They exist in two inventories
            {
                int totalItemCount = account.GetItemCount(InventoryType.HubInventory, quest.ItemType);
                if (totalItemCount < quest.Amount)
                {
                    // Up to whatever amount we have in the hub inventory + Whatever is left of the targeted amount on the ship
                    int totalToDump = (int)quest.Amount - totalItemCount;
                    account.RemoveInventoryItem(InventoryType.HubInventory, new InventoryItem(quest.ItemType, totalItemCount));
                    account.RemoveInventoryItem(InventoryType.ShipInventory, new InventoryItem(quest.ItemType, totalToDump));
                }
                else
                {
                    // There's a lot of something, whee let's just remove some of it
                    account.RemoveInventoryItem(quest.RewardInventory, new InventoryItem(quest.ItemType, (float)quest.Amount));
                }
            }
            else
            {
                // Other quest types take items from RewardInventory, which generated Deliver
                // quests set to the ship inventory.
                account.RemoveInventoryItem(quest.RewardInventory, new InventoryItem(quest.ItemType, (float)quest.Amount));
            }
        }

        // Add the rewards to the defined inventory
        if (quest.RewardClaimed == false)
        {
            if (quest.RewardType == ItemType.None)
            {
                // A reward with no item type is paid as hard currency, truncated to int.
                account.HardCurrency += (int)quest.Reward;
            }
            else
            {
                account.AddInventoryItem(quest.RewardInventory, new InventoryItem(quest.RewardType, (float)quest.Reward));
            }

            account.GainExperience((int)quest.Experience);

            quest.RewardClaimed = true;
        }

        quest.RemoveQuest();
        quests.Remove(quest);
        TotalQuestsCount -= 1;
        HandleRequirements();


        // Let other systems know or react
        Save();
        HubEvents.QuestListUpdated();


        // Increment Player Stats
        PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Quest_Completed, 1);
        SocialStatsManager.Instance.IncrementCollection(PlayerStatsUpdater.Quest_Completed, 1);


        // Analytics
        AnalyticsManager.CreateEvent("Quests", "Claimed " + quest.QuestType + " quest");
    }

    private static void ClearRequirements()
    {
        for (int i = 0; i < itemRequired.Length; ++i)
        {
            itemRequired[i] = false;
        }
        for (int i = 0; i < factionRequired.Length; ++i)
        {
            factionRequired[i] = false;
        }
        for (int i = 0; i < locationRequired.Length; ++i)
        {
            locationRequired[i] = false;
        }
    }

    // This needs to come along with all required data changes!
    private static void HandleRequirements()
    {
        // Rebuilds all flags from scratch on each call, so a flag stays set only while some quest
        // in the list still needs it.
        ClearRequirements();

        for (int i = 0; i < TotalQuestsCount; ++i)
        {
            switch (quests[i].QuestType)
            {
                case QuestType.Kill:
                    {
                        // Unfinished Kill quests flag their faction; finished ones flag nothing.
                        if (quests[i].CurrentAmount < quests[i].Amount)
                            factionRequired[(int)quests[i].FactionType] = true;
                    }
                    break;
                case QuestType.Collect:
                    {
                        // An unfinished Collect quest flags its item; a finished one sets the
                        // location flag at index 1.
                        if (quests[i].CurrentAmount < quests[i].Amount)
                            itemRequired[(int)quests[i].ItemType] = true;
                        else if (quests[i].CurrentAmount >= quests[i].Amount)
                            locationRequired[1] = true;
                    }
                    break;
                case QuestType.Deliver:
                    {
                        // Deliver flags its item until enough is held, then flags its destination
                        // instead.
                        if (quests[i].CurrentAmount < quests[i].Amount)
                            itemRequired[(int)quests[i].ItemType] = true;
                        else if (quests[i].CurrentAmount >= quests[i].Amount)
                            locationRequired[(int)quests[i].LocationID] = true;
                    }
                    break;
                case QuestType.ReachLocation:
                    {
                        // ReachLocation flags its location regardless of progress, until the quest
                        // leaves the list.
                        locationRequired[(int)quests[i].LocationID] = true;
                    }
                    break;
                case QuestType.ReachLevel:
                    break;
            }
        }
    }

    /// <summary>
    /// Additive mode adds amount to each quest's progress; otherwise amount replaces it as an
    /// absolute count. Either way the flags are rebuilt, but nothing is saved here.
    /// </summary>
    private static void HandleProgression(Quest[] _quests, uint amount, bool additive = false)
    {
        int len = _quests.Length;
        if (additive)
        {
            for (int i = 0; i < len; ++i)
            {
                _quests[i].CurrentAmountIncrease(amount);
            }
        }
        else
        {
            for (int i = 0; i < len; ++i)
            {
                _quests[i].SetCurrentAmount(amount);
            }
        }

        QuestManager.HandleRequirements();
    }

    /// <summary>
    /// Kills accumulate: each call adds amount to every matching Kill quest. This is the only
    /// HandleProgression overload that saves afterwards.
    /// </summary>
    public static void HandleProgression(FactionType factionType, uint amount)
    {
        QuestType type = QuestType.Kill;

        QuestManager.HandleProgression(
            (from x in QuestManager.quests where ((x.QuestType == type) && (x.FactionType == factionType)) select x).ToArray(),
            amount, true);

        Save();
    }

    /// <summary>
    /// Sets, not adds: callers pass the total currently held, as the inventory handler does with
    /// hub plus ship amounts.
    /// </summary>
    public static void HandleProgression(ItemType itemType, uint amount)
    {
        QuestType type = QuestType.Collect;

        QuestManager.HandleProgression(
            (from x in QuestManager.quests where ((x.QuestType == type) && (x.ItemType == itemType)) select x).ToArray(),
            amount);
    }

    /// <summary>
    /// Sets the count only on Deliver quests whose item and destination both match.
    /// </summary>
    public static void HandleProgression(ItemType itemType, LocationID location, uint amount)
    {
        QuestType type = QuestType.Deliver;

        QuestManager.HandleProgression(
            (from x in QuestManager.quests where ((x.QuestType == type) && (x.LocationID == location) && (x.ItemType == itemType)) select x).ToArray(),
            amount);
    }

    /// <summary>
    /// Sets progress to 1, which completes quests created by the location-only CreateQuest
    /// overload, whose Amount is 1.
    /// </summary>
    public static void HandleProgression(LocationID location)
    {
        QuestType type = QuestType.ReachLocation;

        QuestManager.HandleProgression(
            (from x in QuestManager.quests where ((x.QuestType == type) && (x.LocationID == location)) select x).ToArray(),
            1);
    }

    /// <summary>
    /// Starts with zero progress. Of the CreateQuest overloads, only the one taking a Quest raises
    /// QuestListUpdated.
    /// </summary>
    public static Quest CreateQuest(QuestType questType, FactionType factionType, uint amount, uint reward, ItemType rewardType, uint experience)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        if (TotalQuestsCount == QUESTS_MAX)
        {
            return null;
        }

        quests.Add(new Quest(questType, amount, factionType, ItemType.None, LocationID.None, reward, rewardType, experience, InventoryType.HubInventory, (uint)0, MainQuestID.None ,StoryQuestID.None));
        TotalQuestsCount += 1;

        HandleRequirements();
        Save();

        return quests[TotalQuestsCount - 1];
    }

    public static Quest CreateQuest(Quest quest)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        if (TotalQuestsCount == QUESTS_MAX)
        {
            return null;
        }

        // The returned Quest is the new one held in the list, not the argument.
        quests.Add(new Quest(quest, false));
        TotalQuestsCount += 1;

        HandleRequirements();
        Save();
        HubEvents.QuestListUpdated();
        return quests[TotalQuestsCount - 1];
    }

    public static Quest CreateQuest(QuestType questType, ItemType itemType, uint amount, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        if (TotalQuestsCount == QUESTS_MAX)
        {
            return null;
        }

        // Progress starts at 0 here, whatever is already held.
        uint currentCount                       = 0;
        Debug.Log("<color=yellow>Todo:</color> Set amount from the inventory");

        quests.Add(new Quest(questType, amount, FactionType.None, itemType, LocationID.None, reward, rewardType, experience, rewardInventory, currentCount, MainQuestID.None, StoryQuestID.None));
        TotalQuestsCount += 1;

        HandleRequirements();
        Save();

        return quests[TotalQuestsCount - 1];
    }

    public static Quest CreateQuest(QuestType questType, ItemType itemType, LocationID endLocation, uint amount, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        if (TotalQuestsCount == QUESTS_MAX)
        {
            return null;
        }

        quests.Add(new Quest(questType, amount, FactionType.None, itemType, endLocation, reward, rewardType, experience, rewardInventory, 0, MainQuestID.None, StoryQuestID.None));
        TotalQuestsCount += 1;

        HandleRequirements();
        Save();

        return quests[TotalQuestsCount - 1];
    }

    public static Quest CreateQuest(QuestType questType, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        if (TotalQuestsCount == QUESTS_MAX)
        {
            return null;
        }

        // Amount is fixed at 1, so a single arrival report from HandleProgression(LocationID)
        // finishes it.
        quests.Add(new Quest(questType, 1, FactionType.None, ItemType.None, endLocation, reward, rewardType, experience, rewardInventory, 0, MainQuestID.None, StoryQuestID.None));
        TotalQuestsCount += 1;

        HandleRequirements();
        Save();

        return quests[TotalQuestsCount - 1];
    }

    /// <summary>
    /// Returns true only when the current step's level is met and PlayerPrefs "AcceptedMainQuest"
    /// is 0, meaning the caller should offer the step. Every other path returns false. For example,
    /// at level 3 with a step requiring 5, a ReachLevel quest with Amount 5 and ID LevelUp replaces
    /// MainQuest. Once level 5 is reached and the step is accepted, a ReachLocation quest to the
    /// step's MissionLocation replaces it.
    /// </summary>
    public static bool CheckMainQuest()
    {
        // If we have cleared the main quest don't even both
        if (Account.Instance.CurrentMainQuestIndex >= Database.Instance.MainQuestline.MainQuestLineProperties.Length)
        {
            return false;
        }

        // Current main quest from DB
        MainQuestProperties mq = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];

        // If we already have the current main quest, keep it until its required level is reached
        if (MainQuest != null && MainQuest.MainQuestID == mq.ID)
        {
            // An existing quest for this step is kept unless it is a ReachLevel quest whose level
            // has now been reached, which falls through to be replaced.
            switch (MainQuest.QuestType)
            {
                // Level Quest
                case (QuestType.ReachLevel):
                    {
                        if (Account.Instance.Level < mq.LevelRequired)
                            return false;
                    }
                    break;
                default:
                    return false;
            }
        }

        // Every Exit from here should mean we need to add/update a quest
        if (Account.Instance.Level < mq.LevelRequired)
        {
            CreateMainQuest(QuestType.ReachLevel, (uint)mq.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, MainQuestID.LevelUp);
            HubEvents.MainQuestUpdated();
            return false;
        }
        else
        {
            // Check if we have accepted the main quest itself
            if (PlayerPrefs.GetInt("AcceptedMainQuest", 0) == 0)
            {
                return true;
            }
            else
            {
                int experience = RewardManager.GetExperienceFromMainQuestLevel(mq.LevelRequired);
                float reward = RewardManager.GetMainQuestReward(mq.LevelRequired);

                // Not ideal, but a good way to generate properly scaling rewards
                mq.Reward = (int)reward;

                // Reached the required level, we need a new main quest
                CreateMainQuest(QuestType.ReachLocation, (uint)mq.LevelRequired, mq.MissionLocation, (uint)reward, ItemType.None, (uint)experience, InventoryType.HubInventory, mq.ID);
                HubEvents.MainQuestUpdated();
                return false;
            }
        }
    }

    /// <summary>
    /// Replaces MainQuest without a QUESTS_MAX check and without adding it to the list.
    /// HandleRequirements and Save run, but both read only the list.
    /// </summary>
    public static Quest CreateMainQuest(QuestType questType, uint amount, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, MainQuestID mainQuestID)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        MainQuest = new Quest(questType, amount, FactionType.None, ItemType.None, endLocation, reward, rewardType, experience, rewardInventory, 0, mainQuestID, StoryQuestID.None);

        HandleRequirements();
        Save();

        return MainQuest;
    }

    public static void ClearMainQuest()
    {
        MainQuest = null;
    }

    /// <summary>
    /// Follows the same steps as CheckMainQuest but without the acceptance check and without a
    /// return value. The reward and experience use the main-quest formulas with the story step's
    /// level, and the new ReachLocation quest has no target location.
    /// </summary>
    public static void CheckStoryQuest()
    {
        // If we have cleared the story quest don't even both
        if (Account.Instance.CurrentStoryQuestIndex >= Database.Instance.StoryQuestline.StoryQuestLineProperties.Length)
        {
            return;
        }

        // Current Story quest from DB
        StoryQuestProperties sq = Database.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex];

        // If we already have the current story quest, keep it until its required level is reached
        if (StoryQuest != null && StoryQuest.StoryQuestID == sq.ID)
        {
            switch (StoryQuest.QuestType)
            {
                // Level Quest
                case (QuestType.ReachLevel):
                    {
                        if (Account.Instance.Level < sq.LevelRequired)
                            return;
                    }
                    break;
                default:
                    return;
            }
        }

        // Every Exit from here should mean we need to add/update a quest
        if (Account.Instance.Level < sq.LevelRequired)
        {
            CreateStoryQuest(QuestType.ReachLevel, (uint)sq.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, StoryQuestID.LevelUp);
            HubEvents.StoryQuestUpdated();
            return;
        }
        else
        {
            int experience = RewardManager.GetExperienceFromMainQuestLevel(sq.LevelRequired);
            float reward = RewardManager.GetMainQuestReward(sq.LevelRequired);

            // Not ideal, but a good way to generate properly scaling rewards
            sq.Reward = (int)reward;

            // Reached the required level, we need a new story quest
            CreateStoryQuest(QuestType.ReachLocation, (uint)sq.LevelRequired, LocationID.None, (uint)reward, ItemType.None, (uint)experience, InventoryType.HubInventory, sq.ID);
            HubEvents.StoryQuestUpdated();
            return;
        }
    }

    /// <summary>
    /// Like CreateMainQuest, this sets StoryQuest outside the saved list.
    /// </summary>
    public static Quest CreateStoryQuest(QuestType questType, uint amount, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, StoryQuestID storyQuestID)
    {
        if (init == false)
        {
            Initialise();
            Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
        }

        StoryQuest = new Quest(questType, amount, FactionType.None, ItemType.None, endLocation, reward, rewardType, experience, rewardInventory, 0, MainQuestID.None, storyQuestID);

        HandleRequirements();
        Save();

        return StoryQuest;
    }

    public static void ClearStoryQuest()
    {
        StoryQuest = null;
    }

    private static void Save()
    {
        // Writes the whole side-quest list, so each call replaces what the account held.
        Account.Instance.SetQuestData(quests);
    }
}
