/*
 * Builds random side quests scaled to the player's level, picks enemy fleets for a combat level,
 * and snapshots quest lists into the account. GenerateQuest reads Account.Instance.Level and
 * RewardManager values and returns a Quest object; it does not add it to QuestManager itself.
 * SaveActiveQuestData copies QuestManager's hub quests into Account.generatedQuests, and
 * SaveCurrentQuestData copies QuestPage's quests into Account.CurrentQuests. Both replace their
 * list on each call. GetEnemies spends a point budget, derived from the combat level, on ships
 * from the enemyIDs table.
 */
using WelbeVel;
using WelbeVel.Utility;
using WelbeVel.Quests;
using UnityEngine;
using System.Collections.Generic;

public class QuestGenerator
{
    /// <summary>
    /// Destinations for generated Deliver quests; GenerateQuest picks one uniformly.
    /// </summary>
    private static LocationID[] locationIDs = new LocationID[]
    {
        LocationID.Settlement_Havanna,
        LocationID.Settlement_Trinidad,
        LocationID.Settlement_FloridaKeys,
        LocationID.Settlement_Nassau,
        LocationID.Settlement_Jeremie,
        LocationID.Settlement_ClarenceTown,
        LocationID.Settlement_PortAuPrince,
        LocationID.Settlement_Tortuga,
        LocationID.Settlement_SantaClara,
        LocationID.Settlement_TurkIslands,
        LocationID.Settlement_SanJuan,        
        LocationID.Settlement_CaymanIslands,
        LocationID.Settlement_Batabano,
    };

    /// <summary>
    /// Ordered weakest to strongest. In GetEnemies, index i is worth 2^i points.
    /// </summary>
    private static ShipType[] enemyIDs = new ShipType[]
    {
        ShipType.HMS_Draver,
        ShipType.La_Créole,
        ShipType.Santa_Sereia,
        ShipType.La_Estagón,
        ShipType.HMS_Victory
    };

    /// <summary>
    /// Wrapper holding one QuestData, the element type of the account's generatedQuests and
    /// CurrentQuests lists.
    /// </summary>
    public class generatedQuests
    {
        public QuestData quests;
    }

    /// <summary>
    /// GetHubQuests returns only Collect and Kill quests, so Deliver and other quest types are not
    /// part of this snapshot. Each Quest is copied field by field into a new QuestData.
    /// </summary>
    public static void SaveActiveQuestData()
	{
            List<QuestData> activeQuests = new List<QuestData>();
            Quest[] hubQuests = QuestManager.GetHubQuests();
            for (int i = 0; i < hubQuests.Length; i++)
            {
            QuestData quests = new QuestData();
            quests.Amount = hubQuests[i].Amount;
            quests.CurrentAmount = hubQuests[i].CurrentAmount;
            quests.Description = hubQuests[i].Description;
            quests.Experience = hubQuests[i].Experience;
            quests.FactionType = hubQuests[i].FactionType;
            quests.ItemType = hubQuests[i].ItemType;
            quests.LocationID = hubQuests[i].LocationID;
            quests.MainQuestID = hubQuests[i].MainQuestID;
            quests.StoryQuestID = hubQuests[i].StoryQuestID;
            quests.QuestID = hubQuests[i].QuestID;
            quests.QuestType = hubQuests[i].QuestType;
            quests.Reward = hubQuests[i].Reward;
            quests.RewardInventory = hubQuests[i].RewardInventory;
            quests.RewardType = hubQuests[i].RewardType;
            quests.Actived = hubQuests[i].Actived;
            quests.location = hubQuests[i].location;
            activeQuests.Add(quests);
            }

            generatedQuests tempQuests;

            generatedQuests newQuests;
            // A fresh list replaces the stored one, so quests gone since the last save drop out;
            // with no hub quests the saved list ends up empty.
            Account.Instance.generatedQuests.Property = new List<generatedQuests>();
            for (int i = 0; i < activeQuests.Count; i++)
            {
            	newQuests = new generatedQuests();
            	newQuests.quests = activeQuests[i];
            	tempQuests = newQuests;
            	Account.Instance.generatedQuests.Property.Add(tempQuests);
            }
	}


    /// <summary>
    /// Without a QuestPage instance this returns early, leaving Account.CurrentQuests untouched
    /// rather than clearing it.
    /// </summary>
    public static void SaveCurrentQuestData()
    {
        if(QuestPage.instance == null)
        {
            return;
        }
        List<QuestData> activeQuests = new List<QuestData>();
        Quest[] pageQuests = QuestPage.instance.GetQuests();
        for (int i = 0; i < pageQuests.Length; i++)
        {
            QuestData quests = new QuestData();
            quests.Amount = pageQuests[i].Amount;
            quests.CurrentAmount = pageQuests[i].CurrentAmount;
            quests.Description = pageQuests[i].Description;
            quests.Experience = pageQuests[i].Experience;
            quests.FactionType = pageQuests[i].FactionType;
            quests.ItemType = pageQuests[i].ItemType;
            quests.LocationID = pageQuests[i].LocationID;
            quests.MainQuestID = pageQuests[i].MainQuestID;
            quests.StoryQuestID = pageQuests[i].StoryQuestID;
            quests.QuestID = pageQuests[i].QuestID;
            quests.QuestType = pageQuests[i].QuestType;
            quests.Reward = pageQuests[i].Reward;
            quests.RewardInventory = pageQuests[i].RewardInventory;
            quests.RewardType = pageQuests[i].RewardType;
            quests.Actived = pageQuests[i].Actived;
            quests.location = pageQuests[i].location;
            activeQuests.Add(quests);
        }

        generatedQuests tempQuests;

        generatedQuests newQuests;
        // Replaced as a whole, like generatedQuests in SaveActiveQuestData.
        Account.Instance.CurrentQuests.Property = new List<generatedQuests>();
        for (int i = 0; i < activeQuests.Count; i++)
        {
            newQuests = new generatedQuests();
            newQuests.quests = activeQuests[i];
            tempQuests = newQuests;
            Account.Instance.CurrentQuests.Property.Add(tempQuests);
        }
    }

    /// <summary>
    ///     Generates an InstantQuest with values based on the current player's level
    /// </summary>
    /// <returns></returns>
    public static Quest GenerateQuest(bool NoCollect, bool isDaily)
    {
        // Experience, reward and requirement all derive from the player's level through
        // RewardManager; only the first entry of the one-item reward list is used.
        int playerLevel                         = Account.Instance.Level;

        // Calc ideal reward value from level
        int expReward                           = RewardManager.GetExperienceFromQuestLevel(playerLevel);
        InventoryItem reward                    = RewardManager.GetReward(expReward, 1)[0];

        if (isDaily)
        {
            // Daily quests triple the reward before the non-kill multiplier below, so a base
            // reward of 10 becomes 30 for a daily Kill and 45 for a daily Deliver or Collect.
            reward.Amount *= 3;
        }
        // Create the Quest
        int questType                           = NoCollect ? Random.Range(0, 2) : Random.Range(0, 3);
        // 0 is Kill, 1 is Deliver, 2 is Collect. Integer Random.Range excludes its upper bound, so
        // NoCollect yields only 0 or 1.
        if (questType == 0)
        {
            // Integer Random.Range(1, 7) yields faction values 1 to 6; 0 and anything from 7 up
            // are never chosen.
            FactionType factionType             = (FactionType)UnityEngine.Random.Range(1, 7);
            // Kill count is RoundToInt(0.5 + 0.1 × level × 3 for daily, × 1 otherwise), floored at
            // 3 for daily or 1 otherwise. Level 20 normal gives 2.5, which Mathf rounds to the
            // even 2. Level 1 daily gives 0.8, which rounds to 1 and is raised to 3.
            uint amount                         = (uint)Mathf.Max(Mathf.RoundToInt(0.5f + 0.1f * playerLevel * (isDaily ? 3 : 1)), isDaily ? 3 : 1);

            return new Quest(QuestType.Kill, amount, factionType, ItemType.None, LocationID.None, (uint)reward.Amount, (ItemType)reward.Type, (uint)expReward, InventoryType.HubInventory, 0, MainQuestID.None, StoryQuestID.None);
        }
        else
        {            
            // The daily tripling applies to the requirement too, so daily Deliver and Collect ask
            // for three times the items.
            InventoryItem requirement           = RewardManager.GetQuestRequirement(expReward);
            if (isDaily)
            {
                requirement.Amount *= 3;
            }
            // The reward is a float, and the uint casts below truncate it: a reward of 7 becomes
            // 10.5 and is stored as 10.
            reward.Amount                      *= 1.5f;
            if (questType == 1)
            {
                LocationID endLocation          = locationIDs[Random.Range(0, locationIDs.Length)];
                // Deliver progress counts only cargo already on the ship, matching the ship-only
                // count QuestManager sets when ship inventory changes.
                int shipAmount                  = Account.Instance.GetItemCount(InventoryType.ShipInventory, requirement.Type);

                return new Quest(QuestType.Deliver, (uint)requirement.Amount, FactionType.None, (ItemType)requirement.Type, endLocation, (uint)reward.Amount, (ItemType)reward.Type, (uint)expReward, InventoryType.ShipInventory, (uint)shipAmount, MainQuestID.None, StoryQuestID.None);
            }
            else
            {
                // Collect progress counts hub plus ship holdings, the same total QuestManager uses
                // on item changes.
                int amount                      = Account.Instance.GetItemCount(InventoryType.HubInventory, requirement.Type);
                amount                         += Account.Instance.GetItemCount(InventoryType.ShipInventory, requirement.Type);
                return new Quest(QuestType.Collect, (uint)requirement.Amount, FactionType.None, (ItemType)requirement.Type, LocationID.None, (uint)reward.Amount, (ItemType)reward.Type, (uint)expReward, InventoryType.HubInventory, (uint)amount, MainQuestID.None, StoryQuestID.None);
            }
        }
    }

    /// <summary>
    ///     Gets 1 lvl 5 ship and then smaller ships for the rest of the points
    /// </summary>
    /// <param name="combatLevel"></param>
    /// <param name="LowerTier"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<ShipType> GetEnemies(int combatLevel, bool LowerTier)
    {
        // The list returned can be empty if the budget buys nothing.
        List<ShipType> shipTypes = new List<ShipType>();

        // The budget grows by one point per four combat levels, e.g. combatLevel 20 gives
        // RoundToInt(1 + 5) = 6 points.
        int remainingLevel = Mathf.RoundToInt(1 + 0.25f * combatLevel);
        int shipsCount = 0;
        int enemyCount = enemyIDs.Length;
        // Walks from the strongest ship down, buying as many of each tier as the remaining budget
        // affords, so strong ships are taken before weak ones.
        for (int i = enemyCount - 1; i >= 0; --i)
        {
            int shipValue = UtilityFunctions.TwoToThePowerOf(i + 1);
            while (shipValue <= remainingLevel)
            {
                // Stops once the budget is spent or three ships are listed, before anything more
                // is bought.
                if (remainingLevel == 0 || shipsCount >= 3)
                    break;

                // With LowerTier, a tier above 1 is replaced by weaker ships. At tier 3 or 4, a
                // coin flip may give three ships two tiers down; otherwise it gives two ships one
                // tier down. At tier 2 this always gives two ships of tier 1.
                if (i > 1 && LowerTier)
                {
                    int rand = Random.Range(0, 2);
                    bool addTwo = (rand == 1 ? true : false);

                    if (addTwo && i >= 3)
                    {
                        for (int j = 0; j < 3; ++j)
                        {
                            shipTypes.Add(enemyIDs[i - 2]);
                            ++shipsCount;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < 2; ++j)
                        {
                            shipTypes.Add(enemyIDs[i - 1]);
                            ++shipsCount;
                        }
                    }
                }
                else
                {
                    shipTypes.Add(enemyIDs[i]);
                    ++shipsCount;
                }
                // The full cost of tier i is deducted even when cheaper substitute ships were
                // added, so LowerTier fleets have more, weaker ships for the same budget.
                remainingLevel -= shipValue;
                // Substitutions add two or three ships at once and can push the count past three.
                // In that case the entry at index 3 is removed. The break leaves only the while
                // loop, but the guard above then blocks further additions on lower tiers.
                if (remainingLevel == 0 || shipsCount >= 3)
                {
                    if (shipTypes.Count > 3)
                    {
                        shipTypes.RemoveAt(3);
                    }
                    break;
                }
            }
        }

        return shipTypes;
    }
}
