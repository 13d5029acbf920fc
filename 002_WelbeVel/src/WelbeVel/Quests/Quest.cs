/*
 * Wraps a QuestData record with progress-change and removal callbacks and fills in its localized
 * description. A constructor either adopts a given record, builds one field by field, or takes
 * over another quest's record; the field-wise and taking-over ones generate the description at
 * once. Progress changes go through CurrentAmountIncrease or SetCurrentAmount, which write to the
 * record and then raise OnAmountUpdated.
 */
using System;
using WelbeVel.Pirates.Enums;
using WelbeVel.Hub;

namespace WelbeVel.Quests
{
    [Serializable]
    public class Quest
    {
        /// <summary>
        /// The record this quest reads and writes; progress changes land here directly.
        /// </summary>
        protected QuestData _questData;

        public Quest(QuestData questData)
        {
            // The record is stored as given, and its description is not regenerated here, unlike
            // in the other constructors.
            _questData = questData;
        }

        public Quest(QuestType questType, uint amount, Factions factionType, ItemType itemType, LocationID locationID, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount = 0)
        {
            _questData = new QuestData();
            _questData.QuestType = questType;
            _questData.Amount = amount;
            _questData.FactionType = factionType;
            _questData.ItemType = itemType;
            _questData.LocationID = locationID;
            _questData.Reward = reward;
            _questData.RewardType = rewardType;
            _questData.Experience = experience;
            _questData.CurrentAmount = currentAmount;
            _questData.RewardInventory = rewardInventory;
            // The description is generated once the fields are set, because it reads Amount,
            // FactionType, ItemType and LocationID.
            GetLocalisedDescription();
        }

        public Quest(QuestType questType, uint amount, Factions factionType, ItemType itemType, LocationID locationID, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount, int questID)
        {
            _questData = new QuestData();
            _questData.QuestType = questType;
            _questData.Amount = amount;
            _questData.FactionType = factionType;
            _questData.ItemType = itemType;
            _questData.LocationID = locationID;
            _questData.Reward = reward;
            _questData.RewardType = rewardType;
            _questData.Experience = experience;
            _questData.CurrentAmount = currentAmount;
            _questData.RewardInventory = rewardInventory;
            GetLocalisedDescription();
        }

        public Quest(Quest quest, bool generateNewID = true)
        {
            // The other quest's record is shared, not copied, so progress on either quest shows in
            // both.
            _questData = quest.QuestData;
            GetLocalisedDescription();
        }

        public QuestData QuestData { get { return _questData; } }

        #region onChange events

        public EventManager.Event OnAmountUpdated;
        public EventManager.Event OnQuestRemoved;

        public bool RewardClaimed = false;

        public void RemoveQuest()
        {
            // Raised only when a handler is attached; the quest keeps no removed state of its own.
            if (OnQuestRemoved != null)
            {
                OnQuestRemoved();
            }
        }
        #endregion
        #region param changes
        // delta changes
        public void CurrentAmountIncrease(uint amount)
        {
            // The record is updated before listeners run, so handlers see the new amount.
            _questData.CurrentAmount += amount;
            if (OnAmountUpdated != null)
            {
                OnAmountUpdated();
            }
        }
        public void SetCurrentAmount(uint amount)
        {
            // Overwrites rather than adds; listeners are notified just as for an increase.
            _questData.CurrentAmount = amount;
            if (OnAmountUpdated != null)
            {
                OnAmountUpdated();
            }
        }
        #endregion

        #region text update
        public string GetLocalisedDescription()
        {
            // Only Kill, Collect and Deliver rebuild the description from a template; any other
            // type leaves the stored description unchanged.
            switch (_questData.QuestType)
            {
                case QuestType.Kill:
                    // Placeholders in the fetched template are replaced in turn, and an Amount
                    // above 1 selects plural keys. Amount 3 against a faction named X looks up
                    // Quests/Faction_X_plural, while Amount 1 or 0 uses the _singular key.
                    _questData.Description = I2.Loc.ScriptLocalization.Get("Quests/Defeat Description Structure")
                        .Replace("%{SHIP_AMOUNT}", _questData.Amount.ToString())
                        .Replace("%{SHIPS_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Ship_" + (_questData.Amount > 1 ? "plural" : "singular")))
                        .Replace("%{FACTION_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Faction_" + _questData.FactionType + (_questData.Amount > 1 ? "_plural" : "_singular")));
                    break;
                case QuestType.Collect:
                    _questData.Description = I2.Loc.ScriptLocalization.Get("Quests/Collect Description Structure")
                        .Replace("%{ITEM_AMOUNT}", _questData.Amount.ToString())
                        .Replace("%{ITEM_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Resources/Item_" + _questData.ItemType + (_questData.Amount > 1 ? "_plural" : "_singular")));
                    break;
                case QuestType.Deliver:
                    // Works like Collect, with the location name for LocationID filling the extra
                    // placeholder.
                    _questData.Description = I2.Loc.ScriptLocalization.Get("Quests/Deliver Description Structure")
                        .Replace("%{ITEM_AMOUNT}", _questData.Amount.ToString())
                        .Replace("%{ITEM_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Resources/Item_" + _questData.ItemType + (_questData.Amount > 1 ? "_plural" : "_singular")))
                        .Replace("%{LOCATION_NAME}", GetGameplayNames.GetLocationName(_questData.LocationID));
                    break;
                default:
                    break;
            }
            // The text is stored on the record first; the returned value comes from the record's
            // GetDescription.
            return _questData.GetDescription();
        }
        #endregion
    }
}
