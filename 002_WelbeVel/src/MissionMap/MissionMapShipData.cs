/*
 * Builds the enemy ship records for mission map battles: level, faction, name, main ship type with
 * extra ships, crew, cargo, gold reward and experience. The general constructor rolls a level
 * around the player's level and derives the rest from it. The mission and quest constructors take
 * the level from the account or the quest data and always end with an empty cargo. After a won
 * fight, ResolveSuccessfulCombat pays cargo, gold and experience into the account. CalcShipStats
 * turns level, item level and dynamic difficulty into combat values.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

namespace MissionMap
{
    /// <summary>
    /// Holds the values CalcShipStats returns; Reload starts at 1 and CalcShipStats never changes
    /// it.
    /// </summary>
    public class ShipInfoStats
    {
        public float Damage;
        public float Health;
        public float Speed;
        public float Reload = 1;
        public float MortarDamage;
        public float ExplosiveCrateDamage;
    }

    public class EnemyShipData
    {
        /// <summary>
        /// Crew formula: CREW_BASE plus a random 0..19 (the int Random.Range excludes its max) plus
        /// CREW_LEVEL_FACTOR times a level term floored at 0.
        /// </summary>
        protected const int PIRATE_SPAWN_CHANCE = 1, CREW_LEVEL_FACTOR = 5, CREW_RANDOM_FACTOR = 20, CREW_BASE = 10;
        public const int LEVEL_RANGE = 3;
        public int Experience;
        protected bool UseLowerTierShips;
        public bool MainQuestEnemy;
        public bool StoryQuestEnemy;
        public bool IsMainQuest;
        public bool IsStoryQuest;
        protected System.Collections.ICollection quests;

        public bool IgnoreDeath;

        public EnemyShipData(int playerLevel, bool singleSpawn = false)
        {
            playerLevel = Mathf.Max(0, playerLevel);
            // Player levels 0..2 roll Range(0, playerLevel + 4), so level 2 gives 0..5. Higher
            // levels roll playerLevel-3 up to playerLevel+2, because the max is exclusive; level
            // 10 gives 7..12.
            if (playerLevel <= LEVEL_RANGE - 1)
            {
                Level = UnityEngine.Random.Range(0, playerLevel + LEVEL_RANGE + 1);
            }
            else
            {
                Level = UnityEngine.Random.Range(playerLevel - LEVEL_RANGE, playerLevel + LEVEL_RANGE);
            }

            int factionLength = System.Enum.GetNames(typeof(Factions)).Length;
            // The float Range(0, factionLength) returns a value below 1 with a chance of about 1
            // in factionLength, and that picks faction 1. Otherwise the int Range picks
            // 1..factionLength-1, so value 0 is never rolled here.
            Faction = (Factions)(UnityEngine.Random.Range(0, (float)factionLength / PIRATE_SPAWN_CHANCE) < PIRATE_SPAWN_CHANCE ? 1 : UnityEngine.Random.Range(1, factionLength));

            Name = GetGameplayNames.GetRandomShipName(Faction);
            LocalisedName = false;

            // From player level 20, unless singleSpawn is set, Range(0, 2) returns 0 or 1 as a
            // coin flip that chooses whether GetEnemies uses lower tier ships.
            if (playerLevel >= 20 && !singleSpawn)
            {
                int num = UnityEngine.Random.Range(0, 2);
                UseLowerTierShips = (num == 1 ? true : false);
            }

            var enemies = QuestGenerator.GetEnemies(Level, UseLowerTierShips);

            // GetEnemies must return at least one entry. The first becomes the main ship and the
            // rest become Adds, which stays null for a lone ship.
            ShipType = enemies[0];
            enemies.RemoveAt(0);

            if (enemies.Count > 0)
            {
                Adds = enemies.ToArray();
            }

            // Example: playerLevel 10 and Level 8 give 10 + (0..19) + 5 * 15, so 85..104 crew.
            CrewAmount = CREW_BASE + UnityEngine.Random.Range(0, CREW_RANDOM_FACTOR) + Mathf.Max(0, CREW_LEVEL_FACTOR * (playerLevel - LEVEL_RANGE + Level)); ;

            float minLevel = (playerLevel - LEVEL_RANGE), maxLevel = (playerLevel + LEVEL_RANGE);
            // The bar spans six levels: playerLevel 10 and Level 12 give (12 - 7) / 6 ≈ 0.83. With
            // player level 0 the range starts at -3, so Level 0 gives 0.5.
            LevelBarAmount = (Level - minLevel) / (maxLevel - minLevel);

            Experience = RewardManager.GetExperienceFromCombatLevel(Level);
            // Integer division truncates toward zero. Experience 500 gives 3 + 2 = 5 rewards, 50
            // gives 3, and 1500 gives 10, which is clamped to 6.
            int numberOfRewardsBonus =Mathf.Clamp(3 + (Experience - 100) / 200, 2, 6);
            Cargo = RewardManager.GetReward(Experience, numberOfRewardsBonus);
            CargoAmount = Mathf.Max(0, Cargo.Length - 1);

            // The double resources power-up doubles every cargo amount except ItemType.None
            // entries, so the gold reward is not doubled.
            if (WelbeVel.Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleResources))
            {
                for (int i = 0; i < Cargo.Length; i++)
                {
                    if (Cargo[i].Type == ItemType.None)
                    {
                        continue;
                    }
                    Cargo[i].Amount *= 2;
                }
            }

            // The first ItemType.None entry becomes GoldReward, and all None entries are then
            // removed from Cargo. If there is none, GoldReward stays null and Cargo is unchanged.
            GoldReward = System.Array.Find(Cargo, x => x.Type == ItemType.None);
            if (GoldReward != null)
            {
                Cargo = System.Array.FindAll(Cargo, x => x.Type != ItemType.None);
            }
        }

        /// <summary>
        /// The full random roll runs first. Only the faction and name are replaced afterwards, and
        /// the name is re-rolled for the given faction.
        /// </summary>
        public EnemyShipData(int playerLevel, Factions faction, bool singleSpawn = false) : this(playerLevel, singleSpawn)
        {
            Faction = faction;
            Name = GetGameplayNames.GetRandomShipName(faction);
        }

        public EnemyShipData(int playerLevel, Factions faction, string nameKey, bool localisedName = false, bool singleSpawn = false) : this(playerLevel, singleSpawn)
        {
            Faction = faction;
            Name = nameKey;
            LocalisedName = localisedName;
        }

        /// <summary>
        /// Also replaces the main ship type, but Adds keep what the random roll produced.
        /// </summary>
        public EnemyShipData(int playerLevel, Factions faction, string nameKey, ShipType shipType, bool localisedName = false, bool singleSpawn = false) : this(playerLevel, singleSpawn)
        {
            Faction = faction;
            Name = nameKey;
            LocalisedName = localisedName;
            ShipType = shipType;
        }

        /// <summary>
        /// Uses the account level and only the first enemy type, so there are no Adds. Name,
        /// faction and crew keep their defaults. The gold reward is kept, but the cargo is emptied,
        /// so only gold and experience are paid.
        /// </summary>
        public EnemyShipData(DynamicMission mission, bool ignoreDeath = false)
        {
            IgnoreDeath = ignoreDeath;

            Level = WelbeVel.Singleton<Account>.Instance.Level;
            var enemies = QuestGenerator.GetEnemies(Level, UseLowerTierShips);

            ShipType = enemies[0];
            Experience = RewardManager.GetExperienceFromCombatLevel(Level);
            int numberOfRewardsBonus = Mathf.Clamp(3 + (Experience - 100) / 200, 2, 6);
            Cargo = RewardManager.GetReward(Experience, numberOfRewardsBonus);
            GoldReward = System.Array.Find(Cargo, x => x.Type == ItemType.None);
            Cargo = new InventoryItem[0];
        }

        /// <summary>
        /// Experience is multiplied by the battle count: 100 per level times 5 gives 500, and so 5
        /// rewards are rolled. Of that roll only the gold is kept.
        /// </summary>
        public EnemyShipData(SettlementFortDefenceQuestData fortDefence, int battleCount = 5)
        {
            Level = WelbeVel.Singleton<Account>.Instance.Level;
            Faction = fortDefence.EnemyFaction;
            Experience = RewardManager.GetExperienceFromCombatLevel(Level) * battleCount;

            int numberOfRewardsBonus = Mathf.Clamp(3 + (Experience - 100) / 200, 2, 6);
            Cargo = RewardManager.GetReward(Experience, numberOfRewardsBonus);
            GoldReward = System.Array.Find(Cargo, x => x.Type == ItemType.None);
            Cargo = new InventoryItem[0];
        }

        public EnemyShipData(SettlementCanyonQuestData Canyon, int enemies = 5)
        {
            Level = WelbeVel.Singleton<Account>.Instance.Level;
            Faction = Canyon.EnemyFaction;
            Experience = RewardManager.GetExperienceFromCombatLevel(Level) * Mathf.CeilToInt(enemies);

            int numberOfRewardsBonus = Mathf.Clamp(3 + (Experience - 100) / 200, 2, 6);
            Cargo = RewardManager.GetReward(Experience, numberOfRewardsBonus);
            GoldReward = System.Array.Find(Cargo, x => x.Type == ItemType.None);
            Cargo = new InventoryItem[0];
        }

        /// <summary>
        /// Level is added twice in the crew term: LevelRequired 10 gives 5 * (10 - 3 + 10) = 85 on
        /// top of the base and random part. Gold comes straight from the quest reward, without a
        /// reward roll.
        /// </summary>
        public EnemyShipData(MainQuestProperties mainQuest)
        {
            var mainQuestLine = WelbeVel.Singleton<Database>.Instance.MainQuestline;

            Level = mainQuest.LevelRequired;
            Faction = Factions.None;

            Name = mainQuestLine.GetEnemyName(mainQuest.ID);

            ShipType = mainQuest.Enemy;

            CrewAmount = CREW_BASE + UnityEngine.Random.Range(0, CREW_RANDOM_FACTOR) + Mathf.Max(0, CREW_LEVEL_FACTOR * (Level - LEVEL_RANGE + Level));

            Experience = mainQuest.Experience;
            GoldReward = new InventoryItem(ItemType.None, mainQuest.Reward);
            Cargo = new InventoryItem[0];

            IsMainQuest = true;
        }

        /// <summary>
        /// ShipType and Experience keep their defaults, so Experience is 0. Building this record
        /// also resets the player's health as a side effect.
        /// </summary>
        public EnemyShipData(StoryQuestProperties storyQuest)
        {
            var StoryQuestline = WelbeVel.Singleton<Database>.Instance.StoryQuestline;

            Level = storyQuest.LevelRequired;
            Faction = Factions.None;

            Name = StoryQuestline.GetEnemyName(storyQuest.ID);
            CrewAmount = CREW_BASE + UnityEngine.Random.Range(0, CREW_RANDOM_FACTOR) + Mathf.Max(0, CREW_LEVEL_FACTOR * (Level - LEVEL_RANGE + Level));
            GoldReward = new InventoryItem(ItemType.None, storyQuest.Reward);
            Cargo = new InventoryItem[0];

            PlayerData.ResetHealth();
            IsStoryQuest = true;
        }

        public string Name
        {
            get;
            protected set;
        }

        public bool LocalisedName
        {
            get;
            protected set;
        }

        public int Level
        {
            get;
            protected set;
        }

        public Factions Faction
        {
            get;
            protected set;
        }

        public InventoryItem[] Cargo
        {
            get;
            protected set;
        }

        public int CargoAmount
        {
            get;
            protected set;
        }

        public InventoryItem GoldReward
        {
            get;
            protected set;
        }

        public ShipType ShipType
        {
            get;
            protected set;
        }

        public ShipType[] Adds
        {
            get;
            protected set;
        }

        public int CrewAmount
        {
            get;
            protected set;
        }

        public float LevelBarAmount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Virtual, so a subclass can return another menu name for the win and fail screens.
        /// </summary>
        public virtual string MissionCompleteMenu
        {
            get
            {
                return "MissionComplete";
            }
        }

        public virtual string MissionFail
        {
            get
            {
                return "MissionFail";
            }
        }

        /// <summary>
        /// Merges the items by type: it adds the amount to an existing entry or appends a new one.
        /// Because the list is searched again for each item, duplicate types in the input are
        /// merged as well.
        /// </summary>
        public void AddCargo(InventoryItem[] items)
        {
            var cargoList = System.Linq.Enumerable.ToList(Cargo);

            foreach (InventoryItem i in items)
            {
                InventoryItem cargoItem = cargoList.Find(x => x.Type == i.Type);
                if (cargoItem == null)
                {
                    cargoItem = new InventoryItem(i);
                    cargoList.Add(cargoItem);
                }
                else
                {
                    cargoItem.Amount += i.Amount;
                }
            }

            Cargo = cargoList.ToArray();
        }

        /// <summary>
        /// Replaces the whole cargo with 5 lumber and leaves GoldReward as it was.
        /// </summary>
        public void SetTutorial()
        {
            Cargo = new InventoryItem[] {
                new InventoryItem (ItemType.Lumber, 5)
            };
        }

        public void SetCrewAmount(int newAmount)
        {
            CrewAmount = newAmount;
        }

        /// <summary>
        /// Returns true at the first cargo item that a quest needs, and false for empty cargo.
        /// </summary>
        public bool HasQuestItem()
        {
            for (int i = 0; i < Cargo.Length; i++)
            {
                if (WelbeVel.Quests.QuestManager.IsItemRequiredByQuest(Cargo[i].Type))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasQuestFaction()
        {
            return WelbeVel.Quests.QuestManager.IsFactionRequiredByQuest(Faction);
        }

        /// <summary>
        /// Boarding pays each non-gold item in full; without boarding, a new item with half the
        /// amount is paid instead. Quest progression counts one ship of this faction.
        /// </summary>
        public void ResolveSuccessfulCombat(bool hasBoarded)
        {
            Account account = WelbeVel.Singleton<Account>.Instance;
            for (int i = 0, length = Cargo.Length; i < length; i++)
            {
                InventoryItem item = Cargo[i];
                if (item.Type == ItemType.None)
                {
                    continue;
                }

                account.AddInventoryItem(InventoryType.ShipInventory, hasBoarded ? item : new InventoryItem(item.Type, item.Amount / 2));
            }

            // Handle quest progression.
            WelbeVel.Quests.QuestManager.HandleProgression(Faction, 1);

            if (GoldReward != null)
            {
                // Premium accounts get 1.5 times the gold, truncated by the int cast: 15 becomes
                // 22.
                account.HardCurrencyProperty.AddCurrency((int)(GoldReward.Amount * (account.IsPremium ? 1.5f : 1)));
            }
            account.GainExperience(Experience);
        }

        /// <summary>
        /// Example: Level 20 with Adds gives 15. An item level of 100 makes the multiplier 1 - 0.5
        /// * 0.85 = 0.575, so the level becomes 9. Item level 0 cuts the level to 15%, and 200 or
        /// more leaves it unchanged. With a difficulty of 9, Damage is 24, Health is 15 + 7.9 * 9 =
        /// 86.1 and Speed is 21.8; Speed is capped at 50.
        /// </summary>
        public virtual ShipInfoStats CalcShipStats(float dynamicDifficultyModifier)
        {
            ShipInfoStats shipInfoStats = new ShipInfoStats();

            float enemyLVLModifier = Adds != null && Adds.Length > 0 ? 0.75f : 1;
            float enemyLVL = Mathf.Clamp(Level * enemyLVLModifier, 1, 100);

            int totalItemLevel = WelbeVel.Singleton<Account>.Instance.GetItemLevel();

            float itemReductionMod = 1.0f - Mathf.Clamp01(totalItemLevel / (200.0f));

            float preIItemDifficultyReduction = (1 - (itemReductionMod * 0.85f));
            enemyLVL = Mathf.RoundToInt(enemyLVL * preIItemDifficultyReduction);

            float dynamicDifficulty = GetDynamicDifficulty(enemyLVL, dynamicDifficultyModifier);

            shipInfoStats.Damage = 1.5f * (dynamicDifficulty + 1) + dynamicDifficulty;

            shipInfoStats.Health = 1.5f * (dynamicDifficulty + 1) + (7 + (0.1f * enemyLVL)) * enemyLVL;

            shipInfoStats.Speed = Mathf.Min(20f + (0.2f * dynamicDifficulty), 50);

            shipInfoStats.MortarDamage = 2f * (dynamicDifficulty + 1) + dynamicDifficulty;
            shipInfoStats.ExplosiveCrateDamage = 2f * (dynamicDifficulty + 1) + dynamicDifficulty;

            return shipInfoStats;
        }

        /// <summary>
        /// Takes the smaller of the level plus the floored account difficulty and the level scaled
        /// by (1 + modifier), and never goes below 1. Level 9, difficulty 2.7 and modifier 0.1 give
        /// min(11, 9.9) = 9.9.
        /// </summary>
        public virtual float GetDynamicDifficulty(float level, float dynamicDifficultyModifier)
        {
            return Mathf.Max(Mathf.Min(level + Mathf.FloorToInt(WelbeVel.Singleton<Account>.Instance.DynamicDifficulty), level + level * dynamicDifficultyModifier), 1);
        }
    }

    /// <summary>
    /// Static shortcuts that build a random enemy for the current account level, with either a
    /// random faction or a given one.
    /// </summary>
    public class MissionMapShipData
    {
        public MissionMapShipData()
        {

        }

        public static EnemyShipData GenerateShip()
        {
            return new EnemyShipData(WelbeVel.Singleton<Account>.Instance.Level);
        }
        public static EnemyShipData GenerateShip(Factions factionType)
        {
            return new EnemyShipData(WelbeVel.Singleton<Account>.Instance.Level, factionType);
        }
    }
}
