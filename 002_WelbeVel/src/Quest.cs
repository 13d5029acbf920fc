/*
 * Defines quest state: QuestData is a flat serializable record of quest fields, while Quest fixes
 * its goal fields at construction, tracks progress and raises callbacks when progress changes or
 * the quest is removed. Every Quest constructor builds the localized Description from the goal
 * fields and then assigns QuestID, either drawn from Account.Instance.NewQuestID or passed in.
 * Progress lives in CurrentAmount and changes only through CurrentAmountIncrease or
 * SetCurrentAmount, which both notify OnAmountUpdated listeners.
 */
using System;
using UnityEngine;
using WelbeVel.Quests;

/// <summary>
/// Mutable mirror of Quest's fields as public fields, including Description and CurrentAmount,
/// which Quest keeps protected.
/// </summary>
[Serializable]
public class QuestData
{
    public QuestType QuestType;
    public MainQuestID MainQuestID;
    public StoryQuestID StoryQuestID;
    public uint Amount;
    public FactionType FactionType;
    public ItemType ItemType;
    public LocationID LocationID;

    public string Description;
    public int QuestID;
    public InventoryType RewardInventory;
    public uint CurrentAmount;
    public uint Experience;
    public uint Reward;
    public ItemType RewardType;
    public bool Actived;
    public int location;
}

[Serializable]
public class Quest
{
    /// <summary>
    /// These are readonly and set only by the constructors, so the Description computed there stays
    /// consistent with them.
    /// </summary>
    public readonly QuestType QuestType;
    public readonly MainQuestID MainQuestID;
    public readonly StoryQuestID StoryQuestID;
    public readonly uint Amount;
    public readonly FactionType FactionType;
    public readonly ItemType ItemType;
    public readonly LocationID LocationID;
    public readonly int QuestID;
    public readonly InventoryType RewardInventory;

    /// <summary>
    /// Invoked with no arguments after CurrentAmount changes; null when nobody subscribed, which
    /// the raisers check.
    /// </summary>
    public EventManager.Event OnAmountUpdated;
    public EventManager.Event OnQuestRemoved;

    public string Description { get; protected set; }
    public uint CurrentAmount { get; protected set; }

    public int location;

    public bool Actived;
    public uint Experience;
    public uint Reward;
    public ItemType RewardType;
    public bool RewardClaimed;

    /// <summary>
    /// Creates a fresh quest: the description is built before the ID is assigned, and the ID comes
    /// from Account.Instance, so that singleton must already exist.
    /// </summary>
    public Quest(QuestType questType, uint amount, FactionType factionType, ItemType itemType, LocationID locationID, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount = 0, MainQuestID mainQuestID = MainQuestID.None, StoryQuestID storyQuestId = StoryQuestID.None)
    {
        QuestType = questType;
        Amount = amount;
        FactionType = factionType;
        ItemType = itemType;
        LocationID = locationID;
        Reward = reward;
        RewardType = rewardType;
        Experience = experience;
        CurrentAmount = currentAmount;
        RewardInventory = rewardInventory;
        MainQuestID = mainQuestID;
        StoryQuestID = storyQuestId;

        GetLocalisedDescription();

        QuestID = Account.Instance.NewQuestID;
    }

    /// <summary>
    /// Same as the first constructor but keeps the given questID instead of drawing a new one, and
    /// has no defaulted parameters.
    /// </summary>
    public Quest(QuestType questType, uint amount, FactionType factionType, ItemType itemType, LocationID locationID, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount, int questID, MainQuestID mainQuestID, StoryQuestID storyQuestId)
    {
        QuestType = questType;
        Amount = amount;
        FactionType = factionType;
        ItemType = itemType;
        LocationID = locationID;
        Reward = reward;
        RewardType = rewardType;
        Experience = experience;
        CurrentAmount = currentAmount;
        RewardInventory = rewardInventory;
        MainQuestID = mainQuestID;
        StoryQuestID = storyQuestId;

        GetLocalisedDescription();

        QuestID = questID;
    }

    /// <summary>
    /// Copies goal, reward and progress fields from another quest; location, Actived, RewardClaimed
    /// and event subscribers are not copied and start at their defaults. With generateNewID false
    /// the copy shares the source QuestID.
    /// </summary>
    public Quest(Quest quest, bool generateNewID = true)
    {
        QuestType = quest.QuestType;
        Amount = quest.Amount;
        FactionType = quest.FactionType;
        ItemType = quest.ItemType;
        LocationID = quest.LocationID;
        Reward = quest.Reward;
        RewardType = quest.RewardType;
        Experience = quest.Experience;
        CurrentAmount = quest.CurrentAmount;
        RewardInventory = quest.RewardInventory;
        MainQuestID = quest.MainQuestID;
        StoryQuestID = quest.StoryQuestID;

        GetLocalisedDescription();

        QuestID = generateNewID ? Account.Instance.NewQuestID : quest.QuestID;
    }

    public void RemoveQuest()
    {
        // Raises OnQuestRemoved if anyone subscribed; nothing else changes here.
        if (OnQuestRemoved != null)
        {
            OnQuestRemoved();
        }
    }

    /// <summary>
    /// Adds to progress without capping at Amount; uint addition in the default unchecked context
    /// wraps past uint.MaxValue.
    /// </summary>
    public void CurrentAmountIncrease(uint amount)
    {
        CurrentAmount += amount;

        if (OnAmountUpdated != null)
        {
            OnAmountUpdated();
        }
    }

    /// <summary>
    /// Overwrites progress outright; listeners fire even when the value is unchanged.
    /// </summary>
    public void SetCurrentAmount(uint amount)
    {
        CurrentAmount = amount;

        if (OnAmountUpdated != null)
        {
            OnAmountUpdated();
        }
    }

    /// <summary>
    /// Fills Description from a localized template by replacing its placeholders, then returns it.
    /// Plural wording is chosen only when Amount &gt; 1, so Amount 0 and 1 both use singular keys.
    /// For a Kill quest with Amount 3, %{SHIP_AMOUNT} becomes 3 and the faction key becomes
    /// Quests/Faction_&lt;FactionType&gt;_plural. Quest types other than Kill, Collect and Deliver
    /// leave Description as it was.
    /// </summary>
    public string GetLocalisedDescription()
    {
        switch (QuestType)
        {
            case QuestType.Kill:
                Description =
                    I2.Loc.ScriptLocalization.Get("Quests/Defeat Description Structure")
                        .Replace("%{SHIP_AMOUNT}", Amount.ToString())
                        .Replace(
                            "%{SHIPS_SINGULAR_PLURAL}",
                            I2.Loc.ScriptLocalization.Get("Quests/Ship_" + (Amount > 1 ? "plural" : "singular"))
                        )
                        .Replace(
                            "%{FACTION_TYPE_SINGULAR_PLURAL}",
                            I2.Loc.ScriptLocalization.Get(
                                "Quests/Faction_" + FactionType.ToString() + (Amount > 1 ? "_plural" : "_singular"))
                        );
                break;
            case QuestType.Collect:
                Description =
                    I2.Loc.ScriptLocalization.Get("Quests/Collect Description Structure")
                        .Replace("%{ITEM_AMOUNT}", Amount.ToString())
                        .Replace(
                            "%{ITEM_TYPE_SINGULAR_PLURAL}",
                            I2.Loc.ScriptLocalization.Get(
                                "Resources/Item_" + ItemType.ToString() + (Amount > 1 ? "_plural" : "_singular"))
                        );
                break;
            // Deliver uses the Collect placeholders plus the target location's name.
            case QuestType.Deliver:
                Description =
                    I2.Loc.ScriptLocalization.Get("Quests/Deliver Description Structure")
                        .Replace("%{ITEM_AMOUNT}", Amount.ToString())
                        .Replace(
                            "%{ITEM_TYPE_SINGULAR_PLURAL}",
                            I2.Loc.ScriptLocalization.Get(
                                "Resources/Item_" + ItemType.ToString() + (Amount > 1 ? "_plural" : "_singular"))
                        )
                        .Replace(
                            "%{LOCATION_NAME}",
                            GetGameplayNames.GetLocationName(LocationID)
                        );
                break;
        }

        return Description;
    }
}
