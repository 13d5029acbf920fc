/*
 * Keeps the player's quests in static state: a list of up to four side quests loaded from the
 * account, plus one main-line and one story-line quest built from database questline entries.
 * Initialise reloads the list and hooks inventory-change events once. Those events, kill reports
 * and location arrivals feed HandleProgression, which updates quest counters and then rebuilds the
 * item, faction and location requirement flags through HandleRequirements. Creating, claiming or
 * abandoning a side quest changes the list, keeps TotalQuestsCount in step and writes the list
 * back through Save. The create methods and GetQuestsByLocationID call Initialise themselves, with
 * a warning, if it has not run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WelbeVel.SocialPlatforms;
using WelbeVel.Pirates;
using WelbeVel.Analytics;
using WelbeVel.Pirates.Enums;
namespace WelbeVel.Quests
{
    public class QuestManager
    {
		/// <summary>
		/// Counted separately from Quests.Count; HandleRequirements loops up to it and the create
		/// methods index Quests by it, so every add or remove must change both together.
		/// </summary>
		public static int TotalQuestsCount { get; protected set; }
        /// <summary>
        /// Only side quests live here: MainQuest and StoryQuest are held apart, so location lookups
        /// never return them, Save never writes them and HandleRequirements never scans them.
        /// </summary>
        public static List<Quest> Quests = new List<Quest>(QUESTS_MAX);
        public const int QUESTS_MAX = 4;
        /// <summary>
        /// The flag arrays are indexed by the enum value cast to int, so an ItemType at or above 21
        /// or a LocationID at or above 31 would be out of range. Each HandleRequirements call
        /// rebuilds them from scratch.
        /// </summary>
        protected static bool[] itemRequired = new bool[21];
        protected static bool[] factionRequired = new bool[Enum.GetNames(typeof(Factions)).Length];
        protected static bool[] locationRequired = new bool[31];
        /// <summary>
        /// Set after the first Initialise, so the inventory handler is subscribed only once however
        /// many times Initialise runs.
        /// </summary>
        private static bool init = false;
        public static Quest MainQuest { get; protected set; }
        public static Quest StoryQuest { get; protected set; }

        public static System.Action<QuestData> OnQuestClaimed;

        /// <summary>
        /// Returns the first side quest whose data is SettlementQuestMissionData or a subclass of
        /// it, or null if there is none.
        /// </summary>
        public static Quest GetCurrentSettlementQuestData()
        {
            var type = typeof(SettlementQuestMissionData);
            var result = Quests.Find(a => type == a.QuestData.GetType() || a.QuestData.GetType().IsSubclassOf(type));
            return result;
        }


        public static void Initialise()
        {
            // Each call clears the list and rebuilds it from the account's saved quest data, so
            // any in-memory changes that were not saved are replaced.
            TotalQuestsCount = Account.Instance.QuestData.Property.Count;
            Quests.Clear();
            for (int i = 0; i < TotalQuestsCount; i++)
            {
                Quests.Add(new Quest(Account.Instance.QuestData.Property[i]));
            }
            if (!init)
                HubEvents.OnItemAmountChanged += HubEvents_OnItemAmountChanged;
            // Flags are rebuilt after every load so the IsXRequiredByQuest checks match the
            // freshly loaded quests.
            HandleRequirements();
            init = true;
        }

        ~QuestManager()
        {
            HubEvents.OnItemAmountChanged -= HubEvents_OnItemAmountChanged;
        }

        /// <summary>
        /// Collect quests track the item total across hub and ship, while Deliver quests track only
        /// what is on the ship, and only when the ship inventory changed. For example, with 6 in
        /// the hub and 4 on the ship, Collect quests for that item are set to 10, and after a ship
        /// change Deliver quests are set to 4. The uint casts drop any fraction from the float
        /// amounts.
        /// </summary>
        static void HubEvents_OnItemAmountChanged(InventoryType inventory, ItemType item)
        {
            float shipAmount = InventoryBehaviour.GetInventoryAmount(Account.Instance.ShipInventory.Property, item);
            
            uint amount = (uint)(InventoryBehaviour.GetInventoryAmount(Account.Instance.HubInventory.Property, item) + shipAmount);
            HandleProgression(item, amount);

            if (inventory == InventoryType.ShipInventory)
            {
                amount = (uint)shipAmount;
                // Unlike the public Deliver overload, this picks Deliver quests for the item at
                // any destination.
                var deliver = Quests.FindAll(x => x.QuestData.QuestType == QuestType.Deliver && x.QuestData.ItemType == item).ToArray();
                HandleProgression(deliver, amount);
            }
            // Raised only after the counters and flags above have been updated.
            HubEvents.InventoryUpdated();
        }

        /// <summary>
        /// Returns a specified quest type
        /// </summary>
        /// <typeparam name="T">QuestData Type</typeparam>
        /// <returns></returns>
        public static T GetQuest<T>() where T : QuestData
        {
            // A main or story quest is answered from its own slot only when T is exactly that type
            // and the slot is filled. Otherwise the first side quest of type T or a subclass is
            // returned, or null.
            var type = typeof(T);
            if (type == typeof(MainStoryQuestData) && MainQuest != null)
                return MainQuest.QuestData as T;
            if (type == typeof(StoryQuestData) && StoryQuest != null)
                return StoryQuest.QuestData as T;

            var find = Quests.Find(a => type == a.QuestData.GetType() || a.QuestData.GetType().IsSubclassOf(type));
            if (find == null) return null;
            return find.QuestData as T;
        }

        public static Quest[] GetQuestsByLocationID(LocationID locationID)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly? : GetQuestsByLocationID()");
            }

            // At the hub, quests with no location are listed as well; elsewhere only quests tied
            // to that location are. Quests with ShowInActiveQuest false are left out in both
            // cases.
            if (locationID == LocationID.Hub)
                return Quests.FindAll(x => (x.QuestData.LocationID == locationID || x.QuestData.LocationID == LocationID.None) && x.QuestData.ShowInActiveQuest).ToArray();
            else
                return Quests.FindAll(x => x.QuestData.LocationID == locationID && x.QuestData.ShowInActiveQuest).ToArray();
        }

        /// <summary>
        /// Reads the flags built by the latest HandleRequirements call, so the result reflects
        /// quests as of that rebuild.
        /// </summary>
        public static bool IsItemRequiredByQuest(ItemType item)
        {
            return itemRequired[(int)item];
        }

        public static bool IsFactionRequiredByQuest(Factions item)
        {
            return factionRequired[(int)item];
        }

        public static bool IsLocationRequiredByQuest(LocationID item)
        {
            return locationRequired[(int)item];
        }

        public static void AbandonQuest(Quest quest)
        {
            // The quest is matched by reference, and one that is not in the list is ignored
            // without any message. This path does not call HandleRequirements, so the flags change
            // only on the next rebuild.
            var q = Quests.Find(x => x == quest);
            if (q != null)
            {
                q.QuestData.AbandonQuest();
                q.RemoveQuest();
                Quests.Remove(quest);
                TotalQuestsCount--;
                Save();
                HubEvents.QuestListUpdated();
            }

        }

        /// <summary>
        /// Claims a side quest in three steps: it takes the required items, pays the reward unless
        /// the quest is Custom or already paid, then lets the quest data decide whether the quest
        /// is finished. Stats, analytics and OnQuestClaimed fire on every claim, whether or not the
        /// quest was removed.
        /// </summary>
        public static void ClaimQuest(Quest questID, UnityEngine.Vector3 UIPosition, LocationID location = LocationID.None)
        {
            var x = Quests.Find(a => a == questID);

            if (x == null)
            {
                UnityEngine.Debug.LogError("Unable to find specified Quest");
                return;
            }
            var account = Account.Instance;
            // Items are taken only for non-Custom quests that name an item.
            if (x.QuestData.ItemType != ItemType.None && x.QuestData.QuestType != QuestType.Custom)
            {
                if (x.QuestData.QuestType == QuestType.Collect)
                {
                    int amount = account.GetItemCount(InventoryType.HubInventory, x.QuestData.ItemType);
                    if (amount < x.QuestData.Amount)
                    {
                        // Example: Amount 10 with 6 in the hub takes 6 from the hub and the other 4
                        // from the ship.
                        int shipAmount = (int)x.QuestData.Amount - amount;
                        account.RemoveInventoryItem(InventoryType.HubInventory, new InventoryItem(x.QuestData.ItemType, amount));
                        account.RemoveInventoryItem(InventoryType.ShipInventory, new InventoryItem(x.QuestData.ItemType, shipAmount));
                    }
                    else
                    {
                        account.RemoveInventoryItem(x.QuestData.RewardInventory, new InventoryItem(x.QuestData.ItemType, x.QuestData.Amount));
                    }
                }
                else
                    account.RemoveInventoryItem(x.QuestData.RewardInventory, new InventoryItem(x.QuestData.ItemType, x.QuestData.Amount));
            }



            var complete = false;

            // A quest already marked RewardClaimed, or any Custom quest, takes the else branch: no
            // reward is paid, and RewardClaimed is set before QuestData.ClaimQuest runs.
            if (!x.RewardClaimed && x.QuestData.QuestType != QuestType.Custom)
            {
                // Gold coin rewards go to hard currency and are not doubled by the power-up that
                // doubles item rewards.
                if (x.QuestData.RewardType == ItemType.GoldCoins)
                {
                    account.HardCurrencyProperty.AddCurrency((int)x.QuestData.Reward, UIPosition);
                }
                else
                {
                    var powerupManager = PowerUpsManager.Instance;
                    // An active DoubleResources power-up doubles item rewards; for example, a
                    // reward of 5 becomes 10, and the space check also uses 10.
                    bool isActive = powerupManager.HasActivePowerUp(PowerUpType.DoubleResources);

                    InventoryType inventory = x.QuestData.RewardInventory;
                    // A hub reward that would not fit goes to the ship instead; rewards bound for
                    // the ship skip the space check.
                    if (x.QuestData.RewardInventory == InventoryType.HubInventory)
                    {
                        var account_ = Account.Instance;
                        if (!account_.InventoryHasSpace(InventoryType.HubInventory, x.QuestData.RewardType, (int)(x.QuestData.Reward * (isActive ? 2 : 1))))
                        {
                            inventory = InventoryType.ShipInventory;
                        }
                    }
                    account.AddInventoryItem(inventory, new InventoryItem(x.QuestData.RewardType, x.QuestData.Reward * (isActive ? 2 : 1)));
                }
                // The return value of QuestData.ClaimQuest decides whether the quest leaves the
                // list.
                complete = x.QuestData.ClaimQuest(UIPosition, location);

            }
            else
            {
                x.RewardClaimed = true;
                complete = x.QuestData.ClaimQuest(UIPosition, location);
            }

            // Removing the quest and decrementing the counter together keeps TotalQuestsCount
            // equal to the list size.
            if (complete)
            {
                x.RemoveQuest();
                Quests.Remove(x);
                TotalQuestsCount = TotalQuestsCount - 1;
            }
            HandleRequirements();
            Save();
            HubEvents.QuestListUpdated();

            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Quest_Completed, 1);
            SocialStatsManager.Instance.IncrementCollection(PlayerStatsUpdater.Quest_Completed, 1);

            AnalyticsManager.CreateEvent("Quests", "Claimed " + x.QuestData.QuestType + " quest");
            if (OnQuestClaimed != null) OnQuestClaimed(x.QuestData);
        }

        /// <summary>
        /// Resets every flag; HandleRequirements calls this first so flags left by finished or
        /// removed quests do not carry over.
        /// </summary>
        public static void ClearRequirements()
        {
            for (int i = 0; i < itemRequired.Length; i++)
            {
                itemRequired[i] = false;
            }
            for (int i = 0; i < factionRequired.Length; i++)
            {
                factionRequired[i] = false;
            }
            for (int i = 0; i < locationRequired.Length; i++)
            {
                locationRequired[i] = false;
            }
        }
        /// <summary>
        /// Rebuilds the flags from the first TotalQuestsCount side quests. Unfinished Kill quests
        /// flag their faction, and unfinished Collect and Deliver quests flag their item. Finished
        /// Collect quests flag the hub and finished Deliver quests flag their destination, where
        /// they are handed in. ReachLocation quests always flag their location, and ReachLevel
        /// quests flag nothing.
        /// </summary>
        public static void HandleRequirements()
        {
            ClearRequirements();
            for (int i = 0; i < TotalQuestsCount; i++)
            {
                var quest = Quests[i].QuestData;
                switch (quest.QuestType)
                {
                    case QuestType.Kill:
                        if (quest.CurrentAmount < quest.Amount)
                        {
                            factionRequired[(int)quest.FactionType] = true;
                        }
                        break;
                    case QuestType.Collect:
                        if (quest.CurrentAmount < quest.Amount)
                        {
                            itemRequired[(int)quest.ItemType] = true;
                        }
                        else
                        {
                            if (quest.CurrentAmount >= quest.Amount)
                            {
                                locationRequired[(int)LocationID.Hub] = true;
                            }
                        }
                        break;
                    case QuestType.Deliver:
                        if (quest.CurrentAmount < quest.Amount)
                        {
                            itemRequired[(int)quest.ItemType] = true;
                        }
                        else
                        {
                            if (quest.CurrentAmount >= quest.Amount)
                            {
                                locationRequired[(int)quest.LocationID] = true;
                            }
                        }
                        break;
                    case QuestType.ReachLocation:
                        locationRequired[(int)quest.LocationID] = true;
                        break;
                    case QuestType.ReachLevel:
                        break;
                    // A Custom quest can set several flags at once. It flags its location when
                    // complete and any extra locations it reports. It then flags its item while
                    // short or its location once met; a Custom quest with no item flags its
                    // faction instead while short.
                    case QuestType.Custom:

                        if (quest.IsQuestIsComplete(quest.LocationID))
                        {
                            locationRequired[(int)quest.LocationID] = true;
                        }
                        var reqLocations = quest.GetRequiredLocations();
                        if (reqLocations != null)
                        {
                            for (int j = 0; j < reqLocations.Length; j++)
                            {
                                locationRequired[(int)reqLocations[j]] = true;
                            }
                        }
                        if (quest.ItemType != ItemType.None && quest.CurrentAmount < quest.Amount)
                        {
                            itemRequired[(int)quest.ItemType] = true;
                        }
                        else
                        {
                            if (quest.ItemType != ItemType.None && quest.CurrentAmount >= quest.Amount)
                            {
                                locationRequired[(int)quest.LocationID] = true;
                            }
                            else
                            {


                                if (quest.FactionType != Factions.None && quest.CurrentAmount < quest.Amount)
                                {
                                    factionRequired[(int)quest.FactionType] = true;
                                }
                            }
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// When additive is true, each quest's counter is increased by amount; otherwise it is set
        /// to amount. Requirements are rebuilt afterwards in both cases, even when no quest
        /// matched.
        /// </summary>
        private static void HandleProgression(Quest[] _quests, uint amount, bool additive = false)
        {
            int count = _quests.Length;
            if (additive)
            {
                for (int i = 0; i < count; i++)
                {
                    _quests[i].CurrentAmountIncrease(amount);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    _quests[i].SetCurrentAmount(amount);
                }
            }
            HandleRequirements();
        }

        /// <summary>
        /// Kill reports add to the counter, so two reports of 3 raise it by 6. This is the only
        /// progression overload that saves.
        /// </summary>
        public static void HandleProgression(Factions factionType, uint amount)
        {
            QuestType type = QuestType.Kill;
            HandleProgression(Quests.FindAll(x => x.QuestData.QuestType == type && x.QuestData.FactionType == factionType).ToArray(), amount, true);
            Save();
        }

        /// <summary>
        /// Collect counters are set to the absolute amount held, not increased.
        /// </summary>
        public static void HandleProgression(ItemType itemType, uint amount)
        {
            QuestType type = QuestType.Collect;
            HandleProgression(Quests.FindAll(x => x.QuestData.QuestType == type && x.QuestData.ItemType == itemType).ToArray(), amount);
        }

        public static void HandleProgression(ItemType itemType, LocationID location, uint amount)
        {
            QuestType type = QuestType.Deliver;
            HandleProgression(Quests.FindAll(x => x.QuestData.QuestType == type && x.QuestData.LocationID == location && x.QuestData.ItemType == itemType).ToArray(), amount);
        }

        /// <summary>
        /// Setting the counter to 1 completes ReachLocation quests, which are created with an
        /// amount of 1.
        /// </summary>
        public static void HandleProgression(LocationID location)
        {
            QuestType type = QuestType.ReachLocation;
            HandleProgression(Quests.FindAll(x => x.QuestData.QuestType == type && x.QuestData.LocationID == location).ToArray(), 1);
        }

        /// <summary>
        /// Every CreateQuest overload returns null once QUESTS_MAX side quests exist. Otherwise it
        /// appends the quest, rebuilds flags, saves and returns the new quest, which is the last
        /// entry because TotalQuestsCount matches the list size.
        /// </summary>
        public static Quest CreateQuest(QuestType questType, Factions factionType, uint amount, uint reward, ItemType rewardType, uint experience)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
            }
            if (TotalQuestsCount == QUESTS_MAX)
            {
                return null;
            }

            // Builds a faction-target quest with no item or location; its reward goes to the hub
            // and its counter starts at zero.
            Quests.Add(new Quest(questType, amount, factionType, ItemType.None, LocationID.None, reward, rewardType, experience, InventoryType.HubInventory, 0));
            TotalQuestsCount++;
            HandleRequirements();
            Save();
            return Quests[TotalQuestsCount - 1];
        }

        public static Quest CreateQuest(Quest quest)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
            }
            if (TotalQuestsCount == QUESTS_MAX)
            {
                return null;
            }

            // The list stores a new Quest built from the given one, not the instance passed in.
            // Only this overload raises QuestListUpdated.
            Quests.Add(new Quest(quest, false));
            TotalQuestsCount++;
            HandleRequirements();
            Save();

            HubEvents.QuestListUpdated();

            return Quests[TotalQuestsCount - 1];
        }

        public static Quest CreateQuest(QuestType questType, ItemType itemType, uint amount, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
            }
            if (TotalQuestsCount == QUESTS_MAX)
            {
                return null;
            }
            // The counter starts at zero, so inventory already held only counts after the next
            // item-amount change sets it.
            uint amountCollected = 0;
            UnityEngine.Debug.Log("<color=yellow>Todo:</color> Set amount from the inventory");


            Quests.Add(new Quest(questType, amount, Factions.None, itemType, LocationID.None, reward, rewardType, experience, rewardInventory, amountCollected));
            TotalQuestsCount++;
            HandleRequirements();
            Save();
            return Quests[TotalQuestsCount - 1];
        }
        public static Quest CreateQuest(QuestType questType, ItemType itemType, LocationID endLocation, uint amount, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
            }
            if (TotalQuestsCount == QUESTS_MAX)
            {
                return null;
            }

            Quests.Add(new Quest(questType, amount, Factions.None, itemType, endLocation, reward, rewardType, experience, rewardInventory, 0));
            TotalQuestsCount++;
            HandleRequirements();
            Save();
            return Quests[TotalQuestsCount - 1];
        }
        public static Quest CreateQuest(QuestType questType, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?");
            }
            if (TotalQuestsCount == QUESTS_MAX)
            {
                return null;
            }

            // The amount is fixed at 1 so that a single arrival completes the quest.
            Quests.Add(new Quest(questType, 1, Factions.None, ItemType.None, endLocation, reward, rewardType, experience, rewardInventory, 0));
            TotalQuestsCount++;
            HandleRequirements();
            Save();
            return Quests[TotalQuestsCount - 1];
        }

        /// <summary>
        /// Brings MainQuest in line with the account's position in the main questline. It returns
        /// true only when the player has reached the required level but has not yet accepted the
        /// quest, and in that case it sets up a ReachLevel placeholder.
        /// </summary>
        public static bool CheckMainQuest()
        {
            // Past the last questline entry there is no main quest.
            if (Account.Instance.CurrentMainQuestIndex >= Database.Instance.MainQuestline.MainQuestLineProperties.Length)
            {
                MainQuest = default(Quest);
                HubEvents.MainQuestUpdated();
                return false;
            }
            var mainQuestProperties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];

            MainStoryQuestData data = QuestManager.GetQuest<MainStoryQuestData>();
            MainQuestID storyQuestID = data != null ? data.MainQuestID : MainQuestID.None;
            // If the current entry is already held, it is kept, unless it is a ReachLevel
            // placeholder whose level has now been reached; that case falls through and the quest
            // is rebuilt.
            if (QuestManager.MainQuest != null && storyQuestID == mainQuestProperties.ID)

                if (QuestManager.MainQuest.QuestData.QuestType != QuestType.ReachLevel || Account.Instance.Level < mainQuestProperties.LevelRequired)
                {
                    HubEvents.MainQuestUpdated();
                    return false;
                }

            // Below the required level, the acceptance flag is cleared and a ReachLevel quest is
            // shown whose amount is the required level, so a required level of 8 gives an amount
            // of 8.
            if (Account.Instance.Level < mainQuestProperties.LevelRequired)
            {
                UnityEngine.PlayerPrefs.SetInt("AcceptedMainQuest", 0);
                UnityEngine.PlayerPrefs.Save();
                NotificationLogUI.RemoveNotification("startMainQuest");
                CreateMainQuest(QuestType.ReachLevel, (uint)mainQuestProperties.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, MainQuestID.LevelUp);
                HubEvents.MainQuestUpdated();
                return false;
            }

            // The level is met but the quest is not yet accepted: the placeholder is shown and
            // true is returned to the caller.
            if (UnityEngine.PlayerPrefs.GetInt("AcceptedMainQuest", 0) == 0)
            {
                CreateMainQuest(QuestType.ReachLevel, (uint)mainQuestProperties.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, MainQuestID.LevelUp);
                return true;
            }


            // RewardManager gives the reward and experience from the required level. The reward is
            // written back into the questline entry before the ReachLocation quest at its mission
            // location is created.
            int expReward = RewardManager.GetExperienceFromMainQuestLevel(mainQuestProperties.LevelRequired);
            var complete_ = RewardManager.GetMainQuestReward(mainQuestProperties.LevelRequired);

            mainQuestProperties.Reward = (int)complete_;

            CreateMainQuest(QuestType.ReachLocation, (uint)mainQuestProperties.LevelRequired, mainQuestProperties.MissionLocation, (uint)complete_, ItemType.None, (uint)expReward, InventoryType.HubInventory, mainQuestProperties.ID);
            HubEvents.MainQuestUpdated();
            return false;
        }

        /// <summary>
        /// Creates the main quest
        /// </summary>
        public static Quest CreateMainQuest(QuestType questType, uint amount, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, MainQuestID mainQuestID)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?: CreateMainQuest()");
            }
            // Replaces the previous main quest outright; it is not added to the side quest list,
            // so it does not count toward QUESTS_MAX.
            MainQuest = new Quest(new MainStoryQuestData()
            {
                QuestType = questType,
                Amount = amount,
                LocationID = endLocation,
                Reward = reward,
                RewardType = rewardType,
                Experience = experience,
                RewardInventory = rewardInventory,
                MainQuestID = mainQuestID
            });
            HandleRequirements();
            Save();
            return MainQuest;
        }

        /// <summary>
        /// Clears the slot without saving; Save does not write the main quest in any case.
        /// </summary>
        public static void ClearMainQuest()
        {
            MainQuest = default(Quest);
        }

        /// <summary>
        /// Follows the same flow as CheckMainQuest for the story questline, with two differences:
        /// StoryQuest1 and StoryQuest2 skip the acceptance check, and the final quest is a Deliver
        /// quest with no location.
        /// </summary>
        public static bool CheckStoryQuest()
        {
            if (Account.Instance.CurrentStoryQuestIndex >= Database.Instance.StoryQuestline.StoryQuestLineProperties.Length)
            {
                StoryQuest = default(Quest);
                HubEvents.StoryQuestUpdated();
                return false;
            }
            var storyQuestProperties = Database.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex];

            StoryQuestData data = QuestManager.GetQuest<StoryQuestData>();

            // Matching the current entry keeps the quest, unless it is a ReachLevel placeholder
            // whose required level has now been reached.
            if (data != null && data.StoryQuestID == storyQuestProperties.ID)
                if (QuestManager.StoryQuest.QuestData.QuestType != QuestType.ReachLevel || Account.Instance.Level < storyQuestProperties.LevelRequired)
                {
                    HubEvents.StoryQuestUpdated();
                    return false;
                }


            if (Account.Instance.Level < storyQuestProperties.LevelRequired)
            {
                UnityEngine.PlayerPrefs.SetInt("AcceptedStoryQuest", 0);
                UnityEngine.PlayerPrefs.Save();
                NotificationLogUI.RemoveNotification("startStoryQuest");
                CreateStoryQuest(QuestType.ReachLevel, (uint)storyQuestProperties.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, StoryQuestID.LevelUp);
                HubEvents.StoryQuestUpdated();
                return false;
            }

            if (storyQuestProperties.ID != StoryQuestID.StoryQuest1 && storyQuestProperties.ID != StoryQuestID.StoryQuest2)
            {
                if (UnityEngine.PlayerPrefs.GetInt("AcceptedStoryQuest", 0) == 0)
                {
                    CreateStoryQuest(QuestType.ReachLevel, (uint)storyQuestProperties.LevelRequired, LocationID.None, 0, ItemType.None, 0, InventoryType.HubInventory, StoryQuestID.LevelUp);
                    return true;
                }
            }

            // Uses the main questline's reward and experience formulas, keyed by the story entry's
            // required level.
            int expReward = RewardManager.GetExperienceFromMainQuestLevel(storyQuestProperties.LevelRequired);
            var complete_ = RewardManager.GetMainQuestReward(storyQuestProperties.LevelRequired);

            storyQuestProperties.Reward = (int)complete_;

            CreateStoryQuest(QuestType.Deliver, (uint)storyQuestProperties.LevelRequired, LocationID.None, (uint)complete_, ItemType.None, (uint)expReward, InventoryType.HubInventory, storyQuestProperties.ID);
            HubEvents.StoryQuestUpdated();
            return false;
        }

        /// <summary>
        /// Creates the story quest
        /// </summary>
        public static Quest CreateStoryQuest(QuestType questType, uint amount, LocationID endLocation, uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, StoryQuestID storyQuestID)
        {
            if (!init)
            {
                Initialise();
                UnityEngine.Debug.LogWarning("QuestManager has not been initialised! has QuestManager.Initialise() been called correctly?: CreateStoryQuest()");
            }
            // Replaces the previous story quest, which, like the main quest, stays outside the
            // side quest list.
            StoryQuest = new Quest(new StoryQuestData()
            {
                QuestType = questType,
                Amount = amount,
                LocationID = endLocation,
                Reward = reward,
                RewardType = rewardType,
                Experience = experience,
                RewardInventory = rewardInventory,
                StoryQuestID = storyQuestID
            });
            HandleRequirements();
            Save();
            return StoryQuest;
        }

        public static void ClearStoryQuest()
        {
            StoryQuest = default(Quest);
        }

        /// <summary>
        /// Writes only the side quest list to the account.
        /// </summary>
        private static void Save()
        {
            Account.Instance.SetQuestData(Quests);
        }

    }
}
