using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.Tools;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.RemoteConfig;
using WelbeVel.Quests;
using WelbeVel.IAP.UI;
using WelbeVel.UI;
using WelbeVel.Equipment;
using WelbeVel.Analytics;
using WelbeVel.SocialPlatforms;

/// <summary>
/// Handles the account manipulations.
/// </summary>
public class Account : Singleton<Account> {
    #region WELBEVEL STANDARD CORE CODE

    /// <summary>
    /// The account's cannon.
    /// </summary>
    private WelbeVel.Prototyping.EquipmentItem _Cannon;

    /// <summary>
    /// Gets the account's cannon.
    /// </summary>
    /// <value>The cannon.</value>
    public WelbeVel.Prototyping.EquipmentItem Cannon {
        get {
            // The getter never returns null. A missing item, or one with no slot or no rarity, is
            // replaced with a new Old cannon. The setter accepts anything, and the next read
            // repairs it.
            if (_Cannon == null || _Cannon.Slot == WelbeVel.Prototyping.EquipmentSlot.None || _Cannon.Rarity == WelbeVel.Prototyping.ItemRarity.NotSet) {
                _Cannon = new WelbeVel.Prototyping.EquipmentItem();
                _Cannon.Slot = WelbeVel.Prototyping.EquipmentSlot.Cannon;
                _Cannon.Rarity = WelbeVel.Prototyping.ItemRarity.Old;
            }
            return _Cannon;
        }
        set { _Cannon = value; }
    }

    /// <summary>
    /// The account's hull.
    /// </summary>
    private WelbeVel.Prototyping.EquipmentItem _Hull;

    /// <summary>
    /// Gets the account's hull.
    /// </summary>
    /// <value>The account's hull.</value>
    public WelbeVel.Prototyping.EquipmentItem Hull {
        get {
            // Same default rule as Cannon, with the Hull slot.
            if (_Hull == null || _Hull.Slot == WelbeVel.Prototyping.EquipmentSlot.None || _Hull.Rarity == WelbeVel.Prototyping.ItemRarity.NotSet) {
                _Hull = new WelbeVel.Prototyping.EquipmentItem();
                _Hull.Slot = WelbeVel.Prototyping.EquipmentSlot.Hull;
                _Hull.Rarity = WelbeVel.Prototyping.ItemRarity.Old;
            }
            return _Hull;
        }
        set { _Hull = value; }
    }

    /// <summary>
    /// The account's Sail.
    /// </summary>
    private WelbeVel.Prototyping.EquipmentItem _Sail;

    /// <summary>
    /// Gets the account's Sail.
    /// </summary>
    /// <value>The account's Sail.</value>
    public WelbeVel.Prototyping.EquipmentItem Sail {
        get {
            // Same default rule as Cannon, with the Sail slot.
            if (_Sail == null || _Sail.Slot == WelbeVel.Prototyping.EquipmentSlot.None || _Sail.Rarity == WelbeVel.Prototyping.ItemRarity.NotSet) {
                _Sail = new WelbeVel.Prototyping.EquipmentItem();
                _Sail.Slot = WelbeVel.Prototyping.EquipmentSlot.Sail;
                _Sail.Rarity = WelbeVel.Prototyping.ItemRarity.Old;
            }
            return _Sail;
        }
        set { _Sail = value; }
    }

    
    public WelbeVel.Prototyping.EquipmentItem[] Equipment
    {
        // A new array is built on every read, always in the order Cannon, Hull, Sail. The setter
        // reads indices 0 to 2 in the same order, so it needs at least three elements.
        get { return new WelbeVel.Prototyping.EquipmentItem[3] { Cannon, Hull, Sail }; }
        set {
            Cannon = value[0];
            Hull = value[1];
            Sail = value[2];
        }
    }
	/// <summary>
	/// Convenience property to return the hard coin value for this Account
	/// </summary>
	[Obsolete("Use Account.Instance.HardCurrencyProperty.AddCurrency(MyAmount)")] 
	public int HardCurrency { get { return HardCurrencyProperty.Property; } set { HardCurrencyProperty.Property = value; AccountChanged(); } }

	/// <summary>
	/// Convenience property to return the IAP coin value for this Account
	/// </summary>
	[Obsolete("Use Account.Instance.IapCurrencyProperty.AddCurrency(MyAmount)")] 
	public int IAPCurrency { get { return IapCurrencyProperty.Property;}  set {IapCurrencyProperty.Property = value; AccountChanged();}  }

    /// <summary>
    /// Is an active ad-free-sub? 
    /// </summary>
    [HeaderAttribute("SubscriptionID")]
    [IAPProductsName]
    public string[] PremiumProductIds;
    private int premiumProductCount;

    public bool IsPremium
    {
        get
        {
            bool isPremium = false;
            // Premium if any of the listed products is purchased. The first match ends the search.
            for (int i = 0; i < premiumProductCount; i++)
            {
                if (IAPManager.Instance.GetProduct(PremiumProductIds[i]).IsPurchased)
                {
                    isPremium = true;
                    break;
                }
            }

            return isPremium;
        }
    }

    /// <summary>
    /// XP Multiplier
    /// </summary>
    public const float PREMIUM_MODIFIER = 1.5f;

	[Header ("Menus")] 
	[MenuName]
	public string ShopMenu = "Global/IAP";

    /// <summary>
    /// Fires when the account values get changed.
    /// </summary>
    public System.Action OnChanged;
	public System.Action<int> OnXpGain;

	/// <summary>
	/// The current hard currency property.
	/// </summary>
	public CurrencyProperty HardCurrencyProperty =  new CurrencyProperty( 0, false, "Gold", CurrencyType.HardCurrency);

	/// <summary>
	/// The current IAP currency property.
	/// </summary>
	public CurrencyProperty IapCurrencyProperty = new CurrencyProperty( 0, false, "Gems", CurrencyType.IAPCurrency);

    /// <summary>
    /// The  quest data property.
    /// </summary>
    public ObservableProperty<List<QuestData>> QuestData = new ObservableProperty<List<QuestData>>(new List<QuestData>(), false);

    /// <summary>
    /// The  dynamically genratd quest data property.
    /// </summary>
    public ObservableProperty<List<QuestGenerator.generatedQuests>> generatedQuests = new ObservableProperty<List<QuestGenerator.generatedQuests>>(new List<QuestGenerator.generatedQuests>(), false);
    /// <summary>
    /// Collected treasures
    /// </summary>
    public ObservableProperty<List<TreasureID>> CollectedTreasures = new ObservableProperty<List<TreasureID>>(new List<TreasureID>(), false);

    /// <summary>
    /// The active treasure maps.
    /// </summary>
    public ObservableProperty<List<TreasureID>> ActiveTreasureMaps = new ObservableProperty<List<TreasureID>>(new List<TreasureID>(), false);


    /// <summary>
    /// A list of stored items available in the current cargo hold.
    /// </summary>
    public ObservableProperty<List<InventoryItem>> ShipInventory = new ObservableProperty<List<InventoryItem>>(new List<InventoryItem>(), false);
	/// <summary>
	/// A list of stored items available in the backup inventory, stored in the warehouse. These items can be brought into a cargo hold before heading out.
	/// This list cannot be changed within the scope of a level.
	/// </summary>
	public ObservableProperty<List<InventoryItem>> HubInventory = new ObservableProperty<List<InventoryItem>>(new List<InventoryItem>(), false);

    private List<DeathInventoryPile> deathInventoryPiles = new List<DeathInventoryPile>(3);
    /// <summary>
    /// The number of active DeathPiles present
    /// </summary>
    public int DeathInventoryPileCount {  get { return deathInventoryPiles.Count; } }
    /// <summary>
    /// Retrieve a death pile by position.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public DeathInventoryPile DeathPilePosition(int index) { return deathInventoryPiles[index]; }
    /// <summary>
    /// A serializable object to hold one player ship death inventory.
    /// </summary>
    /// <remarks>
    /// Represents a pile of loot on the Map Scene.
    /// </remarks>
    [Serializable]
    public class DeathInventoryPile {
        /// <summary>
        /// Fired when the player picks up the item.
        /// </summary>
        public Action OnCollect;
        /// <summary>
        /// The collected list of items to be updated when the object is picked up by a player.
        /// </summary>
        public List<InventoryItem> Inventory;

        /// <summary>
        /// The position on the map of the pile.
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// Create a new Death Inventory Pile.
        /// </summary>
        /// <param name="inventory"></param>
        /// <param name="position"></param>
        public DeathInventoryPile(List<InventoryItem> inventory, Vector3 position) {
            this.Inventory = inventory;
            this.Position = position;
            Collected = false;
        }

        /// <summary>
        /// has the objet been collected or is pending collection
        /// </summary>
        public bool Collected { get; protected set; }/// <summary>
        /// Mark the object as collected.
        /// </summary>
        public void Collect() {
            Collected = true;
            if(OnCollect!=null) {
                OnCollect();
            }
        }
    }
    /// <summary>
    /// A sadistic class to hide the existance of a cache of ex-Inventory
    /// </summary>
    private class StoredInventory {
        /// <summary>
        /// A storage of items as cached from the death inventory
        /// </summary>
        public List<InventoryItem> Inventory = new List<InventoryItem>();
    }
    /// <summary>
    /// A storing container that holds player default inventories
    /// </summary>
    private List<StoredInventory> cachedInventories = new List<StoredInventory>(3);

    /// <summary>
    /// Drop the players entire cargo hold inventory.
    /// </summary>
    public void DropInventoryOnDeath() {
        DropInventoryOnDeath(ShipInventory.Property, true);
    }
    /// <summary>
    /// Drop a copy of the given inventory as a death pile at the player's map location.
    /// </summary>
    /// <param name="inv"></param>
    public void DropInventoryOnDeath(List<InventoryItem> inv, bool shipInventory = false) {
        // At most three death piles exist. The oldest is unhooked and dropped together with its
        // cached copy so that both lists keep the same indices. This eviction happens before the
        // empty check, so dropping an empty inventory at the cap still removes the oldest pile.
        if (deathInventoryPiles.Count >= 3) {
            deathInventoryPiles[0].OnCollect -= RestoreShipInventoryFromDeathPile;
            deathInventoryPiles.RemoveAt(0);
            cachedInventories.RemoveAt(0);
        }
        if (inv.Count > 0) {
            cachedInventories.Add(new StoredInventory());
            // Each item is copied, so removing the originals from the hold below leaves the pile's
            // contents intact.
            List<InventoryItem> damagedInventory = cachedInventories[cachedInventories.Count - 1].Inventory = new List<InventoryItem>(inv.Count);
            inv.ForEach((item) => { damagedInventory.Add(new InventoryItem(item)); });
            deathInventoryPiles.Add(new DeathInventoryPile(damagedInventory, PlayerData.MapLocation));
            deathInventoryPiles[deathInventoryPiles.Count - 1].OnCollect += RestoreShipInventoryFromDeathPile;
            if (shipInventory) {
                // The loop ends only once the removals have emptied inv. So shipInventory should
                // be true only when inv is the ship hold list itself.
                while (inv.Count > 0) {
                    RemoveInventoryItem(InventoryType.ShipInventory, inv[0]);
                }
            }

        }
    }

    public void RestoreShipInventoryFromDeathPile() {
        // Walks backwards so that RemoveAt does not skip the next pile. It restores every
        // collected pile, not only the one whose event fired. Indices stay matched with
        // cachedInventories by removing from both.
        for (int i = deathInventoryPiles.Count - 1; i >= 0; i--) {
            if (deathInventoryPiles[i].Collected) {
                for (int j = 0; j < deathInventoryPiles[i].Inventory.Count; j++) {
                    AddInventoryItem(InventoryType.ShipInventory, deathInventoryPiles[i].Inventory[j]);
                }
                deathInventoryPiles.RemoveAt(i);
                cachedInventories.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The camera zoom distance.
    /// </summary>
    public ObservableProperty<int> CameraZoomDistance = new ObservableProperty<int>(0, false);

    /// <summary>
    /// The max storage space an item can hold in the single inventory node.
    /// </summary>
    public ObservableProperty<int> WarehouseStackSize = new ObservableProperty<int>(0, false);
	/// <summary>
	/// The current ship identifier.
	/// </summary>
	public ObservableProperty<string> CurrentShipId = new ObservableProperty<string>("El_Gigante", false);
	/// <summary>
	/// The current Sail upgrade identifier.
	/// </summary>
	public ObservableProperty<string> CurrentSailUpgradeId = new ObservableProperty<string>(string.Empty, false);
	/// <summary>
	/// The current gun upgrade identifier.
	/// </summary>
	public ObservableProperty<string> CurrentGunUpgradeId = new ObservableProperty<string>(string.Empty, false);
    /// <summary>
	/// A list of the equipment IDs owned by this player account
	/// </summary>
    public ObservableProperty<List<string>> OwnedEquipment = new ObservableProperty<List<string>>(new List<string>(), false);

    /// <summary>
    /// The current main quest index.
    /// </summary>
    protected ObservableProperty<int> _currentMainQuestIndex = new ObservableProperty<int>(0, false);

    /// <summary>
    /// Gets or sets the current main quest index.
    /// </summary>
    /// <value>The index of the current main quest.</value>
    public int CurrentMainQuestIndex {
        get { return _currentMainQuestIndex.Property; }
        set { _currentMainQuestIndex.Property = value; }
  
        }
    /// <summary>
    /// The current story quest index.
    /// </summary>
    protected ObservableProperty<int> _currentStoryQuestIndex = new ObservableProperty<int>(0, false);

    /// <summary>
    /// Gets or sets the current story quest index.
    /// </summary>
    /// <value>The index of the current story quest.</value>
    public int CurrentStoryQuestIndex {
        get { return _currentStoryQuestIndex.Property; }
        set { _currentStoryQuestIndex.Property = value; }
    }

    /// <summary>
    /// A list of quest completion level values for firing of story quest screen popups.
    /// </summary>
    public ObservableProperty<List<int>> ShownStoryLineReachedLevelNarrative = new ObservableProperty<List<int>>(new List<int>(), false);
	/// <summary>
	/// The current commandor index.
	/// </summary>
	public ObservableProperty<int> CurrentCommandorIndex = new ObservableProperty<int>(0, false);
	/// <summary>
	/// A list of commandor IDs unlocked by the player.
	/// </summary>
	protected ObservableProperty<List<int>> _unlockedCommandors = new ObservableProperty<List<int>>(new List<int>(), false);

	/// <summary>
	/// Gets the current commander.
	/// </summary>
	/// <value>The current commander.</value>
	public CommanderDataObject CurrentCommander {
		get {
			Database database = Database.Instance;
			// There are no commanders, so no data.
			if (database.Commanders.Count == 0 || CurrentCommandorIndex.Property < 0) {
				return null;
			}

			return database.Commanders[
				CurrentCommandorIndex.Property
			];
		}
	}



	/// <summary>
	/// The level itself.
	/// </summary>
	public ObservableProperty<int> _level = new ObservableProperty<int>(0, false);
	/// <summary>
	/// The accounts experience.
	/// </summary>
	protected ObservableProperty<int> _experience = new ObservableProperty<int>(0, false);

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    /// <value>The level.</value>
    public int Level {
		get {
			return _level.Property;
		}
		set {
			_level.Property = value;
		}
	}

    int MaxLevel {
        get {
            // Never below 100, and it rises with the level beyond that.
            return Mathf.Max(100, _level.Property);
        }
    }

    /// <summary>
    /// Gets the account's experience.
    /// </summary>
    /// <value>The experience.</value>
    public int Experience {
		get {
			return _experience.Property;
		}
	}

    public const float DynamicDifficultyModifierBase = 2f;
    public const float DynamicDifficultyModifierIncrement = 1f;

    /// <summary>
    /// The dynamic difficulty.
    /// </summary>
    protected ObservableProperty<float> _dynamicDifficulty = new ObservableProperty<float>(0f, false);

    /// <summary>
    /// The dynamic difficulty modifier.
    /// </summary>
    protected ObservableProperty<float> _dynamicDifficultyModifier = new ObservableProperty<float>(0, false);
    public RemoteConfigObject DynamicDifficultyRCO = new RemoteConfigObject() { Key = "dynamic_difficulty_modifier" };
    float dynamicDifficultyModifier = -1;

    /// <summary>
    /// Gets or sets the dynamic difficulty.
    /// </summary>
    /// <value>The dynamic difficulty.</value>
    public float DynamicDifficulty {
        get {
            return _dynamicDifficulty.Property;
        }
        set {
            // -1 marks the modifier as not yet set up. The first assignment sets 0.25 and
            // registers a remote-config callback that may replace it later.
            if (dynamicDifficultyModifier == -1) {
                dynamicDifficultyModifier = 0.25f;
                DynamicDifficultyRCO.OnValidate((val) => dynamicDifficultyModifier = (float)val, null);
            }

            // The range is [-Level, Level × modifier]. At level 8 with 0.25, that is [-8, 2]. At
            // level 0, every value becomes 0.
            _dynamicDifficulty.Property = Mathf.Clamp(value, -Level, Level * dynamicDifficultyModifier);
            Debug.Log("Dynamic Difficulty is now: " + _dynamicDifficulty.Property);
        }
    }

    /// <summary>
    /// Gets or sets the dynamic difficulty modifier.
    /// </summary>
    /// <value>The dynamic difficulty modifier.</value>
    public float DynamicDifficultyModifier {
        get {
            return _dynamicDifficultyModifier.Property;
        }
        set {
            _dynamicDifficultyModifier.Property = value;
        }
    }

    /// <summary>
    /// The amount of power up type's remaining.
    /// </summary>
    public ObservableProperty<System.Collections.Generic.Dictionary<SpecialType, int>> SpecialPowerAmounts = new ObservableProperty<System.Collections.Generic.Dictionary<SpecialType, int>>(new System.Collections.Generic.Dictionary<SpecialType, int>(), false);

    /// <summary>
    /// The amount of special ammo the user owns.
    /// </summary>
    public ObservableProperty<Dictionary<ProjectileType, int>> AmmoAmounts = new ObservableProperty<Dictionary<ProjectileType, int>>(new Dictionary<ProjectileType, int>(), false);

    public ObservableProperty<string> PowerUpsData = new ObservableProperty<string>(string.Empty, false);

    public ThrottleType MovementControls {
        get { return _movementControls.Property; }
    }

    /// <summary>
    /// The cached save data of the current ship.
    /// </summary>
    protected ShipStats _currentShipSaveData;

    /// <summary>
    /// Gets or sets the save data of the current ship.
    /// </summary>
    public ShipStats CurrentShipSaveData {
        get {
            if (_currentShipSaveData == null) {
                // Cached on first read and not refreshed when the ship changes. Assign a new value
                // to refresh it.
                _currentShipSaveData = CurrentPlayerShipData.GetShipStats();
            }
            return _currentShipSaveData;
        }
        set { _currentShipSaveData = value; }
    }

    /// <summary>
    /// The cached data of the current player ship.
    /// </summary>
    public PlayerShipData _PlayerShipData;

    /// <summary>
    /// Gets or sets the data of the current player ship.
    /// </summary>
    public PlayerShipData CurrentPlayerShipData {
        get {
            if (_PlayerShipData == null) {
                // Looked up once by CurrentShipId. Changing the ID later does not clear this
                // cache.
                _PlayerShipData = Database.Instance.GetShipData(CurrentShipId.Property);
            }
            return _PlayerShipData;
        }
        set { _PlayerShipData = value; }
    }

    /// <summary>
    /// The length time after the first time the person played, where ads are still discluded.
    /// </summary>
    private int adCooldown = 36000;

    private int _noAds = -1;
    /// <summary>
    /// <c>false</c> once no purchase was made and enough playing time has elapsed;
    /// check this before attempting to show an ad.
    /// </summary>
    public bool NoAds {
        get {
            if (_noAds == -1) {
                long gameTime = PlayerStatsManager.Instance.GetStat(PlayerStatsUpdater.Game_Time);
                // The result is cached: 0 means ads may show (no purchase and game_time above
                // adCooldown of play time), and 1 means they may not. Only the MadePurchase setter clears the
                // cache, so crossing the time threshold later in the session is not picked up
                // until then.
                _noAds = (!MadePurchase && (gameTime > adCooldown)) ? 0 : 1;
            }
            return _noAds == 0 ? false : true;
        }
    }

    /// <summary>
    /// Determines if the player has made more than <c>zero</c> iap purchases.
    /// </summary>
    /// <remarks>
    /// <para><see cref="SecurePlayerPrefs.GetInt(string)"/>, <see cref="MadePurchaseKey"/> and <see cref="MadePurchase"/></para>
    /// </remarks>
    public bool MadePurchase {
        get {
            if (_madePurchase == -1) {
                // -1 means the value has not been read yet. The stored flag is read once and then
                // served from memory.
                _madePurchase = SecurePlayerPrefs.GetInt(MadePurchaseKey, 0);
            }

            return _madePurchase == 0 ? false : true;
        }
        set {
            _madePurchase = value ? 1 : 0;
            SecurePlayerPrefs.SetInt(MadePurchaseKey, _madePurchase);
            // Forces NoAds to be worked out again on its next read, using the new purchase state.
            _noAds = -1;
        }
    }
    private int _madePurchase = -1;
    
    /// <summary>
    /// The made purchase key
    /// </summary>
    private const string MadePurchaseKey = "MadePurchaseKey";
    private bool sessionStarted = false;

    /// <summary>
    /// Gets a value indicating whether this instance started the session.
    /// </summary>
    /// <value><c>true</c> if this instance is first session since load; otherwise, <c>false</c>.</value>
    public bool SessionStarted { get { 
            // Reading this has a side effect. The first read returns false, and every later read
            // returns true.
            var wasStarted = sessionStarted;
            sessionStarted = true;
            return wasStarted;
        } }

    public ObservableProperty<UnityEngine.Analytics.Gender> QuartermasterGender = new ObservableProperty<Gender>(Gender.Male, false);

    /// <summary>
    /// Property subscriptions are set up before Load. The currency Save hooks are attached only
    /// after Load, so the values Load assigns do not pass through them.
    /// </summary>
    protected override void Ini() {
        SubscribeToSavedProperties();
        Load();
        HardCurrencyProperty.OutOfCurrency += () => OutOfCurrency(CurrencyType.HardCurrency);
        IapCurrencyProperty.OutOfCurrency += () => OutOfCurrency(CurrencyType.IAPCurrency);
        HardCurrencyProperty.OnChanged += Save;
        IapCurrencyProperty.OnChanged += Save;
        // Reloads whenever SecurePlayerPrefs reports new data, then notifies listeners of the new
        // values.
        SecurePlayerPrefs.OnDataLoaded += OnDataLoaded;
    }

    private void OnDataLoaded() {
        Load();
        if(OnChanged != null) {
            OnChanged();
        }
    }

    private void OnEnable() {
        EventManager.OnMovementSetupChanged += EventManager_OnMovementControlsChanged;
        EventManager.OnRequestAmmoAmounts += EventManager_OnRequestAmmoAmounts;
        EventManager.OnRequestAmmoAmount += EventManager_OnRequestAmmoAmount;
        EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
        EventManager.OnLoadScene += UnlockSave;
        QuestGenerator.SaveActiveQuestData();
        QuestGenerator.SaveCurrentQuestData();
        // premiumProductCount is set only here, so IsPremium returns false before OnEnable has
        // run.
        premiumProductCount = PremiumProductIds.Length;
    }

    private void OutOfCurrency(CurrencyType currencyType) {
        MenuInfo menu = MenuManager.Instance.OpenMenu(ShopMenu);
        if (menu != null) {
            UISwitchMenu SwitchMenu = menu.MenuRect.GetComponent<UISwitchMenu>();
            if (SwitchMenu != null) {
                // The shop tab selected is 2 for hard currency and 1 for IAP currency.
                SwitchMenu.SetSelection(currencyType == CurrencyType.HardCurrency ? 2 : 1);

            }
        }
    }

    private void OnDisable() {
        EventManager.OnMovementSetupChanged -= EventManager_OnMovementControlsChanged;
        EventManager.OnRequestAmmoAmounts -= EventManager_OnRequestAmmoAmounts;
        EventManager.OnRequestAmmoAmount -= EventManager_OnRequestAmmoAmount;
        EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
        EventManager.OnLoadScene -= UnlockSave;
    }
    void SubscribeToSaveTriggers() {
        EventManager.OnLoadScene += Save;
        EventManager.OnApplicationQuit += Save;
        EventManager.OnApplicationPaused += Save;
        EventManager.OnApplicationLostFocus += Save;
        IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
        shouldSave = true;
    }
    void UnsubscribeFromSaveTriggers() {
        EventManager.OnLoadScene -= Save;
        EventManager.OnApplicationQuit -= Save;
        EventManager.OnApplicationPaused -= Save;
        EventManager.OnApplicationLostFocus -= Save;
        IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        shouldSave = false;
    }
    void OnProductPurchase(IAPProduct product) {
        Save();
    }

    public int GetItemCount(
        InventoryType inventoryType, ItemType itemType
        ) {
        int AvailableSpace = 0;
        switch (inventoryType) {
            case InventoryType.HubInventory:
                // Only the first hub entry of the type is counted, while the ship branch adds up
                // every matching stack.
                AvailableSpace = (int)HubInventory.Property.Find(x => x.Type == itemType).Amount;
                break;
            case InventoryType.ShipInventory:
                List<InventoryItem> itms = this.ShipInventory.Property.FindAll(x => x.Type == itemType);
                for (int i = 0; i < itms.Count; i++) {
                    AvailableSpace += (int)itms[i].Amount;
                }
                break;
        }
        return AvailableSpace;
    }
    /// <summary>
    /// Check if inventory has enough space at the time of interrogation.
    /// </summary>
    /// <param name="inventoryType"></param>
    /// <param name="itemType"></param>
    /// <param name="amount"></param>
    /// <returns></returns>
    public bool InventoryHasSpace (
        InventoryType inventoryType, ItemType itemType, int amount
        ) {
        int spaceLeft;
        return InventoryHasSpace(inventoryType, itemType, amount, out spaceLeft);
    }
	/// <summary>
	/// Check if inventory has enough space at the time of interrogation. Returns space left as out
	/// </summary>
	/// <param name="inventoryType"></param>
	/// <param name="itemType"></param>
	/// <param name="amount"></param>
	/// <returns></returns>
	public bool InventoryHasSpace (
        InventoryType inventoryType, ItemType itemType, int amount, out int spaceLeft
        ) {
		bool fits = true;
		// For ItemType.None no lookup is made, so spaceLeft equals amount and the check passes.
		spaceLeft = amount;
		if(itemType != ItemType.None) {
			switch (inventoryType) {
				case InventoryType.HubInventory:
					spaceLeft = InventoryBehaviour.GetAvailableSpaceLeft(HubInventory.Property, itemType, false, WarehouseStackSize.Property);
					break;
				case InventoryType.ShipInventory:
                    // The ship hold is limited both per stack (the cargo upgrade, rounded up) and
                    // in total (GetShipInventorySpace).
                    spaceLeft = InventoryBehaviour.GetAvailableSpaceLeft(ShipInventory.Property, itemType, true, Mathf.CeilToInt(CalcUpgrade(UpgradeSlotType.Cargo)), GetShipInventorySpace());
					break;
			}
		}
		fits = spaceLeft >= amount;
		return fits;
	}
    public int GetShipInventorySpace() {
        if (CurrentPlayerShipData == null) {
            return 0;
        }
        // The ship's InventorySpace value is mapped through the global range by Lerp and then
        // rounded to a whole slot count.
        return Mathf.RoundToInt(Database.Instance.GlobalStats.ShipInventorySpace.Lerp(CurrentPlayerShipData.InventorySpace));
    }
    /// <summary>
    /// Adding items to inventories. The user can have a maximum number of object of the same type in a single inventory node.
    /// When there is no more space available, the inventory will ignore the input.
    /// </summary>
    /// <remarks>
    /// <para><see cref="InventoryBehaviour.AddInventoryItem"/></para>
    /// </remarks>
    /// <param name="inventoryType"></param>
    /// <param name="item"></param>
    public void AddInventoryItem(InventoryType inventoryType, InventoryItem item) {
        // ItemType.None is never stored as an item, because it stands for gold.
        if (item.Type == ItemType.None) {
            Debug.LogError("ItemType.None means gold, this should be added directly to the currency");
            return;
        }
		switch (inventoryType) {
			case InventoryType.HubInventory:
				InventoryBehaviour.AddInventoryItem(HubInventory.Property, item.Type, (int)item.Amount, WarehouseStackSize.Property);
				break;
			case InventoryType.ShipInventory:
                InventoryBehaviour.AddInventoryItem(ShipInventory.Property, item.Type, (int)item.Amount, Mathf.CeilToInt(CalcUpgrade(UpgradeSlotType.Cargo)), true, GetShipInventorySpace());
                break;
        }
        // These events fire even when a full inventory ignored the input.
        HubEvents.ItemChanged(inventoryType, item.Type);
        HubEvents.ItemAmountChanged(inventoryType, item);
    }
    /// <summary>
    /// Remove items from the designated inventory. If there is less than the object has, it will be be removed entirely.
    /// </summary>
    /// <param name="inventoryType"></param>
    /// <param name="item"></param>
    public void RemoveInventoryItem(InventoryType inventoryType, InventoryItem item) {
        InventoryBehaviour.DeductInventoryItem(GetInventoryItem(inventoryType), item.Type, (int)item.Amount, inventoryType == InventoryType.ShipInventory);
    }

    /// <summary>
    /// Gets the inventory item.
    /// </summary>
    /// <remarks>
    /// <para><see cref="GetInventoryItem"/></para>
    /// </remarks>
    /// <param name="inventoryType"></param>
    /// <returns></returns>
    public List<InventoryItem> GetInventoryItem(InventoryType inventoryType) {

		switch (inventoryType) {
			case InventoryType.ShipInventory:
				return ShipInventory.Property;
			case InventoryType.HubInventory:
				return HubInventory.Property;
			// Unknown inventory types fall back to the warehouse list.
			default:
				return HubInventory.Property;
		}
	}

    /// <summary>
    /// Purchases the specified item.
    /// </summary>
    /// <remarks>
    /// <para><see cref="PurchaseItem"/></para>
    /// </remarks>
    /// <param name="item">Item.</param>
    /// <param name="value">Value.</param>
    /// <param name="currencyType">Currency type.</param>
    public virtual bool PurchaseItem(int value, CurrencyType currencyType) {
        switch (currencyType) {
            case CurrencyType.HardCurrency:
                return HardCurrencyProperty.PurchaseItem(value, string.Empty);
            case CurrencyType.IAPCurrency:
               return IapCurrencyProperty.PurchaseItem(value, string.Empty);
        }
		// Any other currency type buys nothing and returns false.
		return false;
    }


	/// <summary>
	/// Purchases the specified item.
	/// </summary>
	/// <remarks>
	/// <para><see cref="PurchaseItem"/></para>
	/// </remarks>
	/// <param name="item">Item.</param>
	/// <param name="value">Value.</param>
	/// <param name="currencyType">Currency type.</param>
	public virtual bool PurchaseItem(int value, CurrencyType currencyType, Vector3 UIPosition) {
		switch (currencyType) {
		case CurrencyType.HardCurrency:
			return HardCurrencyProperty.PurchaseItem(value, UIPosition, string.Empty);
		case CurrencyType.IAPCurrency:
			return IapCurrencyProperty.PurchaseItem(value, UIPosition, string.Empty);
		}
		return false;
	}
    /// <summary>
    /// Unlocks the commandor.
    /// </summary>
    /// <remarks>
    /// <para><see cref="UnlockCommandor"/></para>
    /// </remarks>
    /// <param name="index">Index.</param>
    public void UnlockCommandor(int index) {
		// Duplicates are never added. AccountChanged still fires when the index was already
		// unlocked.
		if (!_unlockedCommandors.Property.Contains(index)) {
			_unlockedCommandors.Property.Add(index);
		}
		AccountChanged();
	}

    /// <summary>
    /// Commandors the unlocked.
    /// </summary>
    /// <remarks>
    /// <para><see cref="CommandorUnlocked"/></para>
    /// </remarks>
    /// <returns><c>true</c>, if commandor unlocked was commanded, <c>false</c> otherwise.</returns>
    /// <param name="index">Index.</param>
    public bool CommandorUnlocked(int index) {
		return _unlockedCommandors.Property.Contains(index);
	}

    /// <summary>
    /// Removes an item of amount from the inventory.
    /// </summary>
    /// <remarks>
    /// <para><see cref="EventManager_OnAmmoUsed"/></para>
    /// </remarks>
    /// <param name="type">Type.</param>
    /// <param name="amount">Amount.</param>
    private void EventManager_OnAmmoUsed(ProjectileType type, int amount) {
		// Using any cannonballs resets the count to -1, the unlimited marker. For other types, the
		// count is reduced with a floor of 0. A type already at 0 or -1 is left unchanged.
		if (amount > 0 && type == ProjectileType.Cannonball) {
			AmmoAmounts.Property[type] = -1;
		} else if (amount > 0 && AmmoAmounts.Property[type] > 0) {
			AmmoAmounts.Property[type] = Math.Max(AmmoAmounts.Property[type] - amount, 0);
		}
	}

    /// <summary>
    /// Sets the ammo amounts.
    /// </summary>
    /// <remarks>
    /// <para><see cref="EventManager_OnRequestAmmoAmounts"/></para>
    /// </remarks>
    /// <param name="item">Item.</param>
    private void EventManager_OnRequestAmmoAmounts(Action<ProjectileType, int> item) {
		// This assumes ProjectileType values run from 0 without gaps and that Load has filled
		// every key.
		for (int i = 0; i < Enum.GetValues(typeof(ProjectileType)).Length; i++) {
			item((ProjectileType)i, AmmoAmounts.Property[(ProjectileType)i]);
		}
	}

    /// <summary>
    /// Gets the ammo amounts.
    /// </summary>
    /// <remarks>
    /// <para><see cref="EventManager_OnRequestAmmoAmount"/></para>
    /// </remarks>
    /// <returns>The ammo amounts.</returns>
    /// <param name="item">Item.</param>
    private int EventManager_OnRequestAmmoAmount(ProjectileType item) {
		// A type missing from the dictionary reads as 0 instead of throwing.
		if (AmmoAmounts.Property.ContainsKey(item)) {
			return AmmoAmounts.Property[item];
		}
		return 0;
	
	}

    /// <summary>
    /// Event called when movement controls are requested.
    /// </summary>
    /// <remarks>
    /// <para><see cref="EventManager_OnRequestMovementControls"/></para>
    /// </remarks>
    /// <param name="cb">Cb.</param>
    private void EventManager_OnRequestMovementControls(Action<int> cb) {
        cb((int)_movementControls.Property);
    }

    /// <summary>
    /// Event called when changed.
    /// </summary>
    /// <remarks>
    /// <para><see cref="EventManager_OnMovementControlsChanged"/></para>
    /// </remarks>
    /// <param name="item">Item.</param>
    private void EventManager_OnMovementControlsChanged(int item) {
        _movementControls.Property = (ThrottleType)item;
    }

    /// <summary>
    /// Gets or sets the movement controls.
    /// </summary>
    /// <value>The movement controls.</value>
    [SerializeField]
    public ObservableProperty<ThrottleType> _movementControls = new ObservableProperty<ThrottleType>(ThrottleType.Wheel, false);


    /// <summary>
    /// Adds an ammo amount.
    /// </summary>
    /// <remarks>
    /// <para><see cref="AddAddAmmo"/></para>
    /// </remarks>
    /// <param name="type">Type.</param>
    /// <param name="amount">Amount.</param>
    public void AddAddAmmo(ProjectileType type, int amount) {
		if (AmmoAmounts.Property.ContainsKey(type)) {
			AmmoAmounts.Property[type] += amount;
		} else {
			AmmoAmounts.Property.Add(type, amount);
		}
	}

    /// <summary>
    /// Returns how many level would be gained from a certain amount of xp.
    /// </summary>
    /// <remarks>
    /// <para><see cref="WouldGainXLevelForXP"/></para>
    /// </remarks>
    /// <param name="amount">Amount.</param>
    public int WouldGainXLevelForXP(int amount, bool ignorePremium = false, bool ignorePowerUp = false) {
        
	    // The same boosts as GainExperience are applied here. Stored experience is then added and
	    // whole levels are counted. For example, with 40 xp and 100 xp needed per level, 100 more
	    // xp gives 140 and counts one level.
	    if(PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleExperience) && !ignorePowerUp) {
	        amount *=2;
	    }
		if (IsPremium && !ignorePremium) {
			amount = Mathf.CeilToInt(amount * PREMIUM_MODIFIER);
		}
		int currentLevel = _level.Property;
        int levelGained = 0;
        amount += (int)_experience;

	    while (amount > 0)
	    {
	        int toGainExp = RewardManager.GetExperienceForLevelUp(currentLevel);
	        if (amount > toGainExp)
	        {
                currentLevel++;
                levelGained++;
            }

	        amount -= toGainExp;
	    }

        return levelGained;
	}

	/// <summary>
	/// Gets the final xp after powerups and premium are taken into account.
	/// </summary>
	/// <returns>The xp.</returns>
	/// <param name="baseXp">Base xp.</param>
	/// <param name="forPremium">If set to <c>true</c> for premium.</param>
	public int FinalXp(int baseXp, bool forPremium) {
		// Premium comes from the parameter rather than from IsPremium. This lets a caller show
		// what premium would give.
		if (PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleExperience)) {
			baseXp *= 2;
		}
		if (forPremium) {
			baseXp = Mathf.CeilToInt(baseXp * PREMIUM_MODIFIER);
		}
		return baseXp;
	}



    /// <summary>
    /// Gain a near of experience.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void GainExperience(int amount, bool ignorePremium = false, bool ignorePowerUp = false) {
	    
	    // Double experience is applied first, then the premium factor, rounded up. For example, 7
	    // becomes 14, then ceil(21.0) = 21. Without the power-up, 5 becomes ceil(7.5) = 8.
	    if(PowerUpsManager.Instance.HasActivePowerUp(PowerUpType.DoubleExperience) && !ignorePowerUp) {
	        amount *=2;
	    }
		if (IsPremium && !ignorePremium) {
			amount = Mathf.CeilToInt(amount * PREMIUM_MODIFIER);
		}
		// Listeners receive the boosted amount, before any levels are applied.
		if(OnXpGain!=null) {
		    OnXpGain(amount);
		}
		int requiredExperience = RewardManager.GetExperienceForLevelUp(Level);
        _experience.Property += amount;
        bool levelUp = false;
        // Leftover experience carries into the next level. For example, at level 4 with 80 xp,
        // gaining 50 when 100 is required gives level 5 with 30 xp.
        while (_experience.Property >= requiredExperience) {
            Level ++;
            _experience.Property -= requiredExperience;
            requiredExperience = RewardManager.GetExperienceForLevelUp(Level);
            levelUp = true;
            // Level is zero-based (the header shows Level+1). One gem is granted whenever the new
            // displayed level is a multiple of 5, such as 5, 10 and 15. A single gain that crosses
            // several of these grants one gem for each.
            if ((Level+1) % 5 == 0)
            {
                Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(1);
            }
        }
        if(levelUp)
        {
            AnalyticsManager.CreateEvent(AnalyticsEventType.LevelUp);
            HeaderUI.UpdateLevel(_level.Property+1);
            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Leveled_Up, 1);
             SocialStatsManager.Instance.IncrementCollection(PlayerStatsUpdater.Leveled_Up, 1);
            QuestManager.CheckMainQuest();
            QuestManager.CheckStoryQuest();
        }

        AccountChanged();
		HeaderUI.UpdateExp();
	}

    /// <summary>
    /// Levels up.
    /// </summary>
    /// <param name="exp">Exp.</param>
    /// <param name="NewLevel">New level.</param>
    /// <param name="reqExp">Req exp.</param>
    void LevelUp(int exp, int NewLevel, int reqExp)
    {
        if (LevelUpHandler.instance != null)
        {
            LevelUpHandler.instance.LevelUp(exp, NewLevel, reqExp);
        }
    }
    /// <summary>
    /// Load the account.
    /// </summary>
    public void Load() {
		CurrentGunUpgradeId.Property = SecurePlayerPrefs.GetString("GunUpgradeId", string.Empty);
		CurrentSailUpgradeId.Property = SecurePlayerPrefs.GetString("SailUpgradeId", string.Empty);
		HardCurrencyProperty.HardSetProperty = SecurePlayerPrefs.GetInt("HardCurrency", 0);
		// A new account starts with 5 IAP currency and 0 hard currency.
		IapCurrencyProperty.HardSetProperty = SecurePlayerPrefs.GetInt("IAPCurrency", 5);
		CurrentCommandorIndex.Property = SecurePlayerPrefs.GetInt("CurrentCommandorIndex", 0);

		_unlockedCommandors.Property = SerializeToString
			.XmlDeserializeFromString<List<int>>(
				SecurePlayerPrefs.GetString("UnlockedCommandors", string.Empty)
			) ??
			new List<int>();


		ShipInventory.Property = SerializeToString
			.XmlDeserializeFromString<List<InventoryItem>>(
				SecurePlayerPrefs.GetString("ShipInventory", string.Empty)
			) ?? new List<InventoryItem>();

		// There is no null fallback here. A missing hub inventory is replaced below by
		// EmptyHubInventory rather than by an empty list.
		HubInventory.Property = SerializeToString
			.XmlDeserializeFromString<List<InventoryItem>>(
				SecurePlayerPrefs.GetString("HubInventory", string.Empty)
			);

        OwnedEquipment.Property = SerializeToString
            .XmlDeserializeFromString<List<string>>(
                SecurePlayerPrefs.GetString("OwnedEquipment", string.Empty)
            ) ?? new List<string>();

 
        if (HubInventory.Property != null) {
			InventoryBehaviour.RepairWarehouseInventory(HubInventory.Property);
			// Check existing inventory, see if there are too many items piled on a single stack.
		} else {
			HubInventory.Property = InventoryBehaviour.EmptyHubInventory();
		}		
        // JSON is tried first, with full type names, matching Save. XML is tried next, for data
        // saved in that form. An empty list is used if neither parses.
        string questDataString = SecurePlayerPrefs.GetString("CurrentQuests", string.Empty);
        QuestData.Property = SerializeToString
            .JsonDeserializeFromString<List<QuestData>>(questDataString, Newtonsoft.Json.TypeNameHandling.All) ??// json
            SerializeToString.XmlDeserializeFromString<List<QuestData>>(questDataString) ??// xml
            new List<WelbeVel.Quests.QuestData>(); // none


        // There is no fallback, so generatedQuests can be null after loading.
        generatedQuests.Property = SerializeToString.
            XmlDeserializeFromString<List<WelbeVel.Quests.QuestGenerator.generatedQuests>>(
            SecurePlayerPrefs.GetString("generatedQuests", string.Empty)
        );
        _currentMainQuestIndex.Property = SecurePlayerPrefs.GetInt("CurrentMainQuestIndex", 0);
        _currentStoryQuestIndex.Property = SecurePlayerPrefs.GetInt("CurrentStoryQuestIndex", 0);
        ShownStoryLineReachedLevelNarrative.Property = SerializeToString
            .XmlDeserializeFromString<List<int>>(
                SecurePlayerPrefs.GetString("ShownStoryLineReachedLevelNarrative", string.Empty)
            ) ?? new List<int>();

        // Treasures are stored as plain int lists and cast back to TreasureID here.
        List<int> serializedTreasureIntList = SerializeToString
            .XmlDeserializeFromString<List<int>>(
                SecurePlayerPrefs.GetString("CollectedTreasureMaps", string.Empty)
            );
        if (serializedTreasureIntList != null) {
            CollectedTreasures.Property = serializedTreasureIntList
            .Select((treasureIndex) => (TreasureID)treasureIndex).ToList();
        }
        else{ 
            CollectedTreasures.Property = new List<TreasureID>();
        }

		serializedTreasureIntList = SerializeToString
            .XmlDeserializeFromString<List<int>>(
                SecurePlayerPrefs.GetString("ActiveTreasureMaps", string.Empty)
            );
        if (serializedTreasureIntList != null) {
            ActiveTreasureMaps.Property = serializedTreasureIntList
            .Select((treasureIndex) => (TreasureID)treasureIndex).ToList();
        }
        else{ 
            ActiveTreasureMaps.Property = new List<TreasureID>();
        }

		// This must run after the main quest index and both treasure lists have been loaded,
		// because it reads all three.
		RepairTreasureQuestsForOldSaveData();

        _level.Property = SecurePlayerPrefs.GetInt("Level", 0);
		_experience.Property = SecurePlayerPrefs.GetInt("Experience", 0);

		CurrentShipId.Property = SecurePlayerPrefs.GetString("CurrentShipId", "El_Gigante");

		_dynamicDifficulty.Property = SecurePlayerPrefs.GetFloat("DynamicDifficulty", 0);
		_dynamicDifficultyModifier.Property = SecurePlayerPrefs.GetFloat("DynamicDifficultyModifier", DynamicDifficultyModifierBase);

		// Without a saved value, the stack size starts at the minimum of the global warehouse
		// range.
		WarehouseStackSize.Property = SecurePlayerPrefs.GetInt(
            "WarehouseStackSize", 
            Mathf.RoundToInt(Database.Instance.GlobalStats.WarehouseMaxStackSize.Min)
        );

        QuartermasterGender.Property = (Gender)SecurePlayerPrefs.GetInt("QuartermasterGender", (int)Gender.Male);

        // The default is six '%'-separated values, position then rotation, in the same layout Save
        // writes.
        PlayerData.SetMapLocation(
			SecurePlayerPrefs.GetString("PlayerMapPosition", "0.00%0.00%0.00%0.00%0.00%0.00")
		);

        PlayerData.SetHealthModifiers(SecurePlayerPrefs.GetString("PlayerMapHealth", string.Empty));

        CameraZoomDistance.Property = SecurePlayerPrefs.GetInt("CameraZoomDistance", 0);

        PowerUpsData.Property = SecurePlayerPrefs.GetString("PowerUps", string.Empty);

        // Load ammo data
        if (AmmoAmounts.Property.Count != 0) {
			AmmoAmounts.Property.Clear();
		}

		// Every ProjectileType value from 0 to Length-1 gets a key. The ammo request handler
		// indexes the dictionary directly and depends on this.
		for (int i = 0; i < Enum.GetValues(typeof(ProjectileType)).Length; i++) {
			ProjectileData projectile = Database.Instance.GetProjectile((ProjectileType)i);
			// Unlimited projectiles always get -1, whatever value was saved.
			if (projectile != null && projectile.IsUnlimitedAmmo) {
				AmmoAmounts.Property.Add((ProjectileType)i, -1);
			}
			else {
				// Ammo is stored under the enum member's name, so renaming a member leaves its
				// saved amount unread.
				AmmoAmounts.Property.Add((ProjectileType)i, SecurePlayerPrefs.GetInt(((ProjectileType)i).ToString(), 0));
			}
		}

		_movementControls.Property = (ThrottleType)SecurePlayerPrefs.GetInt("MovementControls", 0);

    }

    /// <summary>
    /// Save the account data.
    /// </summary>
    public void Save() {
		SecurePlayerPrefs.SetString("GunUpgradeId", CurrentGunUpgradeId.Property);
		SecurePlayerPrefs.SetString("SailUpgradeId", CurrentSailUpgradeId.Property);
		SecurePlayerPrefs.SetInt("HardCurrency", HardCurrencyProperty.Property);
		SecurePlayerPrefs.SetInt("IAPCurrency", IapCurrencyProperty.Property);
		
		SecurePlayerPrefs.SetInt("CurrentCommandorIndex", CurrentCommandorIndex.Property);
		SecurePlayerPrefs.SetString("UnlockedCommandors", SerializeToString.XmlSerializeToString(_unlockedCommandors.Property));
		

		SecurePlayerPrefs.SetString("ShipInventory", SerializeToString.XmlSerializeToString(ShipInventory.Property));
		SecurePlayerPrefs.SetString("HubInventory", SerializeToString.XmlSerializeToString(HubInventory.Property));
        SecurePlayerPrefs.SetString("OwnedEquipment", SerializeToString.XmlSerializeToString(OwnedEquipment.Property));

        SecurePlayerPrefs.SetInt("CurrentMainQuestIndex", _currentMainQuestIndex.Property);
        SecurePlayerPrefs.SetInt("CurrentStoryQuestIndex", _currentStoryQuestIndex.Property);
        SecurePlayerPrefs.SetString("ShownStoryLineReachedLevelNarrative", SerializeToString.XmlSerializeToString(ShownStoryLineReachedLevelNarrative.Property));

        // Full type names are written so that quest data subtypes can be restored by the JSON path
        // in Load.
        SecurePlayerPrefs.SetString("CurrentQuests", SerializeToString.JsonSerializeToString(QuestData.Property, Newtonsoft.Json.TypeNameHandling.All));
        SecurePlayerPrefs.SetString("generatedQuests", SerializeToString.XmlSerializeToString(generatedQuests.Property));

        SecurePlayerPrefs.SetString("CollectedTreasureMaps", SerializeToString.XmlSerializeToString(
            CollectedTreasures.Property
            .Select((treasureID) => (int)treasureID)
            .ToList()));

        SecurePlayerPrefs.SetString("ActiveTreasureMaps", SerializeToString.XmlSerializeToString(
            ActiveTreasureMaps.Property
            .Select((treasureID) => (int)treasureID)
            .ToList()));


		SecurePlayerPrefs.SetInt("Level", _level.Property);
		SecurePlayerPrefs.SetInt("Experience", _experience.Property);
		SecurePlayerPrefs.SetFloat("DynamicDifficulty", _dynamicDifficulty.Property);
		SecurePlayerPrefs.SetFloat("DynamicDifficultyModifier", _dynamicDifficultyModifier.Property);

		SecurePlayerPrefs.SetString("CurrentShipId", CurrentShipId.Property);

		SecurePlayerPrefs.SetInt("WarehouseStackSize", WarehouseStackSize.Property);
        SecurePlayerPrefs.SetInt("QuartermasterGender", (int)QuartermasterGender.Property);
        // Writes position x, y, z, then rotation x, y, z, joined by '%'. This must stay in the
        // layout SetMapLocation reads.
        SecurePlayerPrefs.SetString(
			"PlayerMapPosition", 
			PlayerData.MapLocation.x + "%" + PlayerData.MapLocation.y + "%" + PlayerData.MapLocation.z + "%" +
			PlayerData.MapRotation.x + "%" + PlayerData.MapRotation.y + "%" + PlayerData.MapRotation.z
		);
        SecurePlayerPrefs.SetString("PlayerMapHealth", PlayerData.GetHealthString());
        SecurePlayerPrefs.SetString("PowerUps", PowerUpsData.Property);
        SaveAmmo();

        SecurePlayerPrefs.SetInt("MovementControls", (int)_movementControls.Property);
        SecurePlayerPrefs.SetInt("CameraZoomDistance", CameraZoomDistance.Property);
        SecurePlayerPrefs.Save();
        // The first Save also arms the scene-load, quit, pause, focus-loss and purchase save
        // triggers, because shouldSave starts false.
        OnSavedPropertyChanged();

    }

/// <summary>
/// Saves player's ammo data
/// </summary>
	private void SaveAmmo() {
		for (int i = 0; i < Enum.GetValues(typeof(ProjectileType)).Length; i++) {
			ProjectileData data = Database.Instance.GetProjectile((ProjectileType)i);
			if (data != null && data.IsUnlimitedAmmo) {
				// -1 marks unlimited ammo, matching Load.
				SecurePlayerPrefs.SetInt(((ProjectileType)i).ToString(), -1);
			}
			else {
				int value = 0;
                // A type missing from the dictionary is saved as 0.
                AmmoAmounts.Property.TryGetValue((ProjectileType)i, out value);
				SecurePlayerPrefs.SetInt(((ProjectileType)i).ToString(), value);
			}
		}
	}
	bool shouldSave = false;
    /// <summary>
    /// Delayed Save, subscribes to the save triggers the first time a saved property changes.
    /// </summary>
    public void OnSavedPropertyChanged() {
        // Triggers are subscribed only once. After that, shouldSave stays true for the life of the
        // object.
        if(!shouldSave) {
            SubscribeToSaveTriggers();
        }
    }
    void SubscribeToSavedProperties() {       
        HardCurrencyProperty.OnChanged += OnSavedPropertyChanged;
        IapCurrencyProperty.OnChanged += OnSavedPropertyChanged;
        _unlockedCommandors.OnChanged += OnSavedPropertyChanged;
        QuestData.OnChanged += OnSavedPropertyChanged;
        ShipInventory.OnChanged += OnSavedPropertyChanged;
        HubInventory.OnChanged += OnSavedPropertyChanged;
        WarehouseStackSize.OnChanged += OnSavedPropertyChanged;
        CurrentShipId.OnChanged += OnSavedPropertyChanged;
        CurrentSailUpgradeId.OnChanged += OnSavedPropertyChanged;
        CurrentGunUpgradeId.OnChanged += OnSavedPropertyChanged;
        _currentMainQuestIndex.OnChanged += OnSavedPropertyChanged;
        CurrentCommandorIndex.OnChanged += OnSavedPropertyChanged;
        _unlockedCommandors.OnChanged += OnSavedPropertyChanged;
        _level.OnChanged += OnSavedPropertyChanged;
        SpecialPowerAmounts.OnChanged += OnSavedPropertyChanged;
        AmmoAmounts.OnChanged += OnSavedPropertyChanged;
        _movementControls.OnChanged += OnSavedPropertyChanged;
        _experience.OnChanged += OnSavedPropertyChanged;
        generatedQuests.OnChanged += OnSavedPropertyChanged;
        CameraZoomDistance.OnChanged += OnSavedPropertyChanged;
        CollectedTreasures.OnChanged += OnSavedPropertyChanged;
        ActiveTreasureMaps.OnChanged += OnSavedPropertyChanged;
        PlayerData.LocationSet.OnChanged += OnSavedPropertyChanged;
        QuartermasterGender.OnChanged += OnSavedPropertyChanged;
        PowerUpsData.OnChanged += OnSavedPropertyChanged;
    }
    /// <summary>
    /// Repairs the treasures for old save data on build update.
    /// </summary>
    private void RepairTreasureQuestsForOldSaveData() {
        // Every main quest index below the current one counts as completed, and the treasure with
        // the same integer value is treated as that quest's map. Each such treasure that is
        // neither active nor collected gets added back as active. With an index of 3, treasures 0,
        // 1 and 2 each end up either active or collected.
        for (int i = 0; i < _currentMainQuestIndex.Property; i++) {
            /*Check the quest ID of completed quests. If quest offers maps, check if either one is in the persistent data
			If not, add it.*/
            if (ActiveTreasureMaps.Property.FindIndex((TreasureID x) => (int)x == i) == -1 &&
            CollectedTreasures.Property.FindIndex((TreasureID x) => (int)x == i) == -1) {
                ActiveTreasureMaps.Property.Add((TreasureID)i);
            }
        }
    }
    /// <summary>
    /// Fires the onChange event.
    /// </summary>
    public void AccountChanged() {
		if (OnChanged != null) {
			OnChanged();
		}
    }

    /// <summary>
    /// Gets the quest data.
    /// </summary>
    /// <returns>The quest data.</returns>
    public QuestData[] GetQuestData() {
        return QuestData.Property.ToArray();
    }

    /// <summary>
    /// Sets the quest data.
    /// </summary>
    /// <remarks>
    /// <para><see cref="QuestManager.TotalQuestsCount"/></para>
    /// </remarks>
    /// <param name="data">Data.</param>
    public void SetQuestData(List<Quest> quests) {
        // quests must hold at least TotalQuestsCount entries, and they are copied in index order.
        this.QuestData.Property = new List<QuestData>(QuestManager.TotalQuestsCount);
        for (int i = 0; i < QuestManager.TotalQuestsCount; i++) {
            this.QuestData.Property.Add(quests[i].QuestData);
        }

        QuestGenerator.SaveActiveQuestData();
        QuestGenerator.SaveCurrentQuestData();
    }

    bool _saveLocked = false;

    public void LockSave() {
        _saveLocked = true;
    }

    public void UnlockSave() {
        _saveLocked = false;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        // Destroying the account raises the quit event, which runs Save once the save triggers are
        // armed.
        EventManager.ApplicationQuit();
    }

    private void OnApplicationPause(bool pause) {
        // Only the transition into pause raises the event, so resuming does not save.
        if (pause) {
            EventManager.ApplicationPause();
        }
    }

    private void OnApplicationFocus(bool focus) {
        // Only losing focus raises the event.
        if (!focus) {
            EventManager.ApplicationLostFocus();
        }
    }
    #region SHIP STATS PIPELINE
    float[] _stats;
    int _itemLevel;
    public void UpdateStats() {
        // Six stat slots. From CalcUpgrade: 0 is damage, 1 is hull, 2 is speed and 4 is crew. The
        // loop below fills one slot per upgrade entry, so there must be no more than six entries.
        _stats = new float[6];
        int c = CurrentPlayerShipData.ShipMaxUpgrade.Length;
        ShipUpgrade su;
        GlobalStats gs = Database.Instance.GlobalStats;

        for (int i = 0; i < c; i++) {
            su = CurrentPlayerShipData.ShipMaxUpgrade[i];
            if (i == 4) {
                // Crew is not calculated from the ship upgrades.
                continue;
            }
            // Base stat = round(Min × global value / 10). For example, Min 40 with value 5 gives
            // 20.
            _stats[i] = Mathf.RoundToInt(su.Min * (gs.ShipStats[i].Value / 10f));
        }
        string[] theInv = CurrentShipSaveData.Equipment;
        c = theInv.Length;
        _itemLevel = 0;
        for (int i = 0; i < c; i++) {
            string dt = theInv[i];
            if (!string.IsNullOrEmpty(dt)) {
                EquipmentData eq = new EquipmentData(dt, false);
                switch (eq.Type) {
                    case EquipmentType.Cannon:
                        _stats[0] += eq.Damage;
                        break;
                    case EquipmentType.Sail:
                        // Sail equipment adds a tenth of its speed value.
                        _stats[2] += eq.Speed / 10;
                        break;
                    case EquipmentType.Hull:
                        _stats[1] += eq.Health;
                        break;
                }
                _itemLevel += eq.GetValue();
                Debug.Log("Adding " + eq.GetValue() + " to item level");
            }
        }
        Debug.Log("Item level is now: "+_itemLevel);
    }
    
    public float CalcUpgrade(UpgradeSlotType slotType) {
        // Stats are computed once and kept. After any change to the ship or its equipment,
        // UpdateStats must be called again.
        if(_stats == null) {
            UpdateStats();
        }
        float constStat = 0;
        switch (slotType) {
            case UpgradeSlotType.Hull:
                constStat = _stats[1];
                break;
            case UpgradeSlotType.Damage:
                constStat = _stats[0];
                break;
            case UpgradeSlotType.Speed:
                // Speed is 15 plus the stat, capped at 45. A stat of 35 gives 45.
                constStat = Mathf.Min(15f + _stats[2], 45f);
                break;
            case UpgradeSlotType.Crew:
                // UpdateStats skips slot 4, so the crew base is always 15 before the commander
                // boost.
                constStat = 15f + _stats[4];
                break;
            case UpgradeSlotType.Cargo:
            // Cargo and reload skip the cached stats and the commander boost. They are read fresh
            // from the ship data and its save data.
            case UpgradeSlotType.Reload:
                // For these we REALLY must update the CurrentShipSaveData
                return RewardManager.CalcUpgrade(slotType, CurrentPlayerShipData, CurrentShipSaveData);
        }
        return constStat + RewardManager.GetCommanderBoost(slotType);
    }
    public int GetItemLevel() {
        if (_stats == null) {
            UpdateStats();
        }
        return _itemLevel;
    }


    #endregion
    #endregion
}
