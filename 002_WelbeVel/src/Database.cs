using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Pirates;
using WelbeVel.PowerUp;
using WelbeVel.PushNotificationRewards;
using WelbeVel.Quests;
using WelbeVel.Utility;
using Pirates = WelbeVel.Pirates;
using Flag = Database.Flag;

public partial class Database : Singleton<Database> {

    [Serializable]
    public abstract class DBItem {
        public abstract void SetPath(string _path);
        public abstract void SetValue();
        public abstract void ClearValue();
        public abstract UnityEngine.Object GetObject();
    }

    [Serializable]
    public class DatabaseItem<T> : DBItem where T : UnityEngine.Object {
        public T Value;
        public string Path;

        public override void SetPath(string _path) {
            Path = _path;
        }

        public override void SetValue() {
            if (!String.IsNullOrEmpty(Path)) {
                Value = UtilityFunctions.GetAsset<T>(Path);
            }
        }

        public override void ClearValue() {
            Value = null;
        }

        public override UnityEngine.Object GetObject() {
            return Value;
        }

    }

    [Serializable]
    public class DatabaseNestedItem<T> : DatabaseItem<T> where T : UnityEngine.Object {
        public override void SetValue() {
            if (!String.IsNullOrEmpty(Path)) {
                Value = UtilityFunctions.GetAsset<T>(Path, Path);
            }
        }
    }

    [Serializable]
    public class DatabaseGameObject : DatabaseItem<GameObject> {

    }

    [Serializable]
    public class DatabaseSprite : DatabaseNestedItem<Sprite> {

    }

    // Main Quest Data
    public MainQuestline MainQuestline;
    public StoryQuestline StoryQuestline;

    //Settlement data
    public SettlementGlobalData SettlementData;

    //Treasury
    public TreasuryItemsData GlobalTreasuryItems;

    //Push Notifications
    public PushRewardData PushRewardData;

    //Global stats
    public GlobalStats GlobalStats;

    //Powerups
    public PowerUpData PowerUpData;

    //Legendary Ship data
    public MissionMap.LegendaryShipDataBase[] LegendaryShipData;

    [Serializable]
    public class Ship {
        public string ID;
        public GameObject Prefab;
        public bool ShopItem;
        public Pirates.Enums.Factions FactionType;
        public string Path = string.Empty;

    }

    [Serializable]
    public class Enemy {
        public string ID;
        public GameObject Prefab;
        public string Path = string.Empty;

    }

    [Serializable]
    public class Gun {
        public string ID;
        public GameObject Prefab;
        public string Path = string.Empty;

    }

    [Serializable]
    public class Pickup {
        public PickupType Type;
        public GameObject Prefab;
        public string Path = string.Empty;

    }

    [Serializable]
    public class Flag {
        public string ID;
        public Sprite Icon;
        public Texture Texture;
        public bool HasMenuOutline;
        public FlagCategory FlagCat;
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }

    [Serializable]
    public class Skin {
        public string ID;
        public ShipClass ShipClass;
        public SkinType SkinType;
        public ResourceMaterial Material;
        public ResourceSprite Icon;
    }

    [Serializable]
    public class Item {
        public ItemType Type;
        public string Name;
        public Sprite Icon;
        public string Path = string.Empty;

    }

    [Serializable]
    public class Faction {
        public Pirates.Enums.Factions Type;
        public ResourceSprite Icon;
        public ResourceSprite Settlement;
    }


    [Serializable]
    public class PowerUp {
        public PowerUpType Type;
        public Sprite Icon;
        public Sprite Icon2;
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }

    [Serializable]
    public class DialogueCharacter {
        public string Id;
        public string Name;
        public ResourceSprite Sprite;
    }

    [Serializable]
    public class Location {
        public LocationType LocationType;
        public LocationID LocationID;
        public Sprite SpriteIcon;
        public MapIconSize IconSize;
        public ShopData ShopData;

        public MapIconUI MapIconPrefab;
        public bool ConstantQuestRequirement;
        public string Path = string.Empty;

        public Location() {

        }
        public Location(Location loc) {
            LocationType = loc.LocationType;
            LocationID = loc.LocationID;
            SpriteIcon = loc.SpriteIcon;
            IconSize = loc.IconSize;
        }
    }

    [Serializable]
    public class QuestLocation {
        public LocationID Location;
    }

    [Serializable]
    public class QuestIcon {
        public QuestType QuestType;
        public Sprite Icon;
        public bool MainQuest;
        public string Path = string.Empty;
    }

    [Serializable]
    public class FactionSail {
        public Texture Texture;
        public Texture Decal;
        public Pirates.Enums.Factions Faction;
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }

    [Serializable]
    public class TreasureQuest {
        public TreasureID TreasureID;
        public TreasureData TreasureData;
        public string Path = string.Empty;

    }
    [Serializable]
    public class Equipment {
        public int Tier;
        public EquipmentType Type;
        public Sprite Icon;
        public string Path = string.Empty;
    }

    [Serializable]
    public class SpecialObject {
        public string ID;
        public GameObject Prefab;
        public AnimationCurveDatabase Scriptableobject;
        public string Path = string.Empty;
    }


    [Serializable]
    public class TresureChest {
        public string ID;
        public GameObject Prefab;
        public string Path = string.Empty;
    }


    public List<Ship> Ships = new List<Ship>();
    public List<Enemy> Enemies = new List<Enemy>();
    public List<Gun> Guns = new List<Gun>();
    public List<Pickup> Pickups = new List<Pickup>();
    public List<PowerUp> PowerUps = new List<PowerUp>();
    public List<DialogueCharacter> DialogueCharacters = new List<DialogueCharacter>();

    public List<Item> Items = new List<Item>();
    public List<Flag> Flags = new List<Flag>();
    public List<Flag> Sails = new List<Flag>();
    public List<Skin> Skins = new List<Skin>();

    public List<Faction> Factions = new List<Faction>();
    public List<ProjectileData> Projectiles = new List<ProjectileData>();

    public List<Location> Locations = new List<Location>();
    public List<TreasureQuest> TreasureQuests = new List<TreasureQuest>();
    public List<CommanderDataObject> Commanders = new List<CommanderDataObject>();
    public List<SailsModifiere> SailsUpgrades = new List<SailsModifiere>();
    public List<FactionSail> FactionSails = new List<FactionSail>();
    public List<GunModifiere> GunsUpgrades = new List<GunModifiere>();
    public List<QuestIcon> QuestIcons = new List<QuestIcon>();

    public List<Equipment> ShipEquipment = new List<Equipment>();

    public List<SpecialObject> SpecialObjects = new List<SpecialObject>();
    public List<TresureChest> TresureChests = new List<TresureChest>();

    public List<ShopData> Settlements = new List<ShopData>();
    protected override void Ini() {
    }

    //---Functions
    //------------------Commander------------------
    public CommanderDataObject GetCommander(string Name) {
        CommanderDataObject obj = Commanders.Find(x => x.name == Name);
        if (obj == null) {
            Debug.LogError("Unable to find Commander!");
        }

        return obj;
    }

    //------------------Gun------------------
    public Gun GetGun(string ID) {
        Gun obj = Guns.Find(x => x.ID == ID);
        if (obj == null) {
            Debug.LogError("Unable to find Gun!");
        }

        InitGun(obj);
        return obj;
    }
    
    //------------------Ship-----------------

    public string GetShipId(ShipDataObject shipdata) {
        foreach (var item in Ships) {
            InitShip(item);
            if (item.Prefab == null)
                continue;
            var so = item.Prefab.GetComponent<ShipObject>();
            if (so != null && so.ShipData == shipdata)
                return item.ID;
        }

        return string.Empty;
    }
    public Ship GetShip(string ID) {
        Ship obj = null;
        if (ID == string.Empty) {
            obj = Ships[0]; // MainPlayer
        } else {
            obj = Ships.Find(x => x.ID == ID);
        }

        if (obj == null) {
            obj = Ships[0]; // MainPlayer
            Debug.LogError("Unable to find Ship: " + ID);
        }

        InitShip(obj);
        return obj;
    }

    //------------------ShipInde-----------------
    public int GetShipIndex(string ID, bool ShopIndex = false) {
        int index = 0;
        if (ShopIndex) {
            int count = 0;
            for (int i = 0; i < Ships.Count; ++i) {
                if (Ships[i].ShopItem) {
                    if (Ships[i].ID == ID) {
                        index = count;
                        break;
                    }
                    ++count;
                }
            }
        } else {
            index = Mathf.Max(Ships.FindIndex(x => x.ID == ID), 0);
        }

        InitShip(Ships[index]);

        return index;
    }

    //------------------Equipment-----------------

    public Equipment GetEquipment(EquipmentType type, int tier) {
        Equipment obj = ShipEquipment.Find(x => x.Type == type && x.Tier == tier);
        if (obj == null) {
            Debug.LogError("Unable to find Ship: " + type + " " + tier);
        }

        InitShipEquipment(obj);

        return obj;
    }

    //------------------ShipInde-----------------
    public Ship GetShip(int index) {
        Ship obj = Ships[Mathf.Clamp(index, 0, Ships.Count - 1)];

        if (obj == null) {
            Debug.LogError("Unable to find Ship!");
        }

        InitShip(obj);
        return obj;
    }

    public PlayerShipData GetShipData(string id) {
        Ship obj = GetShip(id);
        if (obj != null && obj.Prefab != null) {
            var data = obj.Prefab.GetComponent<ShipObject>().ShipData as PlayerShipData;
            if (data == null)
                Debug.LogError("Unable to get PlayerShipData in ship " + id);
            return data;
        } else {
            Debug.LogError("Unable to get PlayerShipData in ship " + id);
            return null;
        }
    }
    public PlayerShipData GetShipData(int index) {
        Ship obj = GetShip(index);
        if (obj != null && obj.Prefab != null) {
            var data = obj.Prefab.GetComponent<ShipObject>().ShipData as PlayerShipData;
            if (data == null)
                Debug.LogError("Unable to get PlayerShipData in ship index" + index);
            return data;
        } else {
            Debug.LogError("Unable to get PlayerShipData in ship index" + index);
            return null;
        }
    }
    //------------------Location------------------
    public Location GetLocation(LocationID LocationID) {
        Location obj = Locations.Find(x => x.LocationID == LocationID);
        if (obj == null) {
            Debug.LogError("Unable to find Location!");
        }

        InitLocation(obj);
        return obj;

    }

    //Location is optional
    public Location GetLocation(LocationType locationType) {
        Location obj = Locations.Find(x => x.LocationType == locationType);
        if (obj == null) {
            obj = new Location();
        }

        InitLocation(obj);
        return obj;

    }

    public TreasureQuest GetTreasureQuest(TreasureID treasureID) {
        TreasureQuest obj = TreasureQuests.Find(x => x.TreasureID == treasureID);
        if (obj == null) {
            Debug.LogError("Unable to find TreasureQuest!");
            return null;
        }

        InitTreasure(obj);
        return obj;
    }
    //------------------Enemy------------------
    public Enemy GetEnemy(string ID) {
        Enemy obj = Enemies.Find(x => x.ID == ID);
        if (obj == null) {
            Debug.LogError("Unable to find Enemy!");
        }

        InitEnemy(obj);
        return obj;
    }

    //------------------Projectile------------------
    public ProjectileData GetProjectile(ProjectileType type) {
        ProjectileData obj = Projectiles.Find(x => x.Type == type);

        InitProjectile(obj);
        return obj;
    }

    //------------------Pickup------------------

    public Pickup GetPickup(PickupType type) {
        Pickup obj = Pickups.Find(x => x.Type == type);
        if (obj == null) {
            Debug.LogError("Unable to find Pickup!");
        }

        InitPickup(obj);
        return obj;
    }

    //------------------PowerUp------------------
    public PowerUp GetPowerUp(PowerUpType type) {
        PowerUp obj = PowerUps.Find(x => x.Type == type);
        if (obj == null) {
            Debug.LogError("Unable to find Powerup!");
        }

        InitPowerUp(obj);
        return obj;
    }

    //------------------Item------------------
    public Item GetItem(ItemType type) {
        Item obj = Items.Find(x => x.Type == type);
        if (obj == null) {
            Debug.LogError("Unable to find inventroy object!");
        }

        InitItem(obj);
        return obj;
    }

    //------------------Faction------------------
    public Faction GetFaction(Pirates.Enums.Factions type) {
        Faction obj = Factions.Find(x => x.Type == type);
        return obj;
    }

    //------------------Flag------------------
    public Flag GetFlag(string ID) {
        if (string.IsNullOrEmpty(ID)) {
            return null;
        }

        Flag obj = Flags.Find(x => x.ID == ID);

        if (obj == null) {
            return null; //handled in Utilityfunctions for pirates
        }

        InitFlag(obj);
        return obj;
    }

    public Skin GetSkin(string ID) {


        if (string.IsNullOrEmpty(ID)) {
            return null;
        }

        Skin obj = Skins.Find(x => x.ID == ID);
        if (obj == null) {
            obj = Skins.Find(x => x.ID == "Default");
        }

        return obj;
    }

    public List<Skin> GetSkinGroup(SkinType skinType) {
        List<Skin> obk = Skins.FindAll(x => x.SkinType == skinType);
        return obk ?? new List<Skin>();
    }

    //------------------Sail------------------
    public Flag GetSail(string ID) {
        if (string.IsNullOrEmpty(ID)) {
            return new Flag();
        }

        Flag obj = Sails.Find(x => x.ID == ID);

        if (obj != null) {
            InitFlag(obj);
        }

        return obj;
    }

    public FactionSail GetFactionSail(Pirates.Enums.Factions faction) {
        FactionSail obj = FactionSails.Find(x => x.Faction == faction);
        if (obj == null) {
            Debug.LogError("No Faction Sail found!");
        }

        InitFactionSail(obj);
        return obj;
    }

    //------------------Quest icon------------------
    public Sprite GetQuestIcon(QuestType ID, bool mainQuest = false) {
        QuestIcon obj;
        if (mainQuest) {
            obj = QuestIcons.Find(x => x.MainQuest == true);
        } else {
            obj = QuestIcons.Find(x => x.QuestType == ID && x.MainQuest == false);
        }

        if (obj == null) {
            Debug.LogError("No QuestIcon found!");
            return null;
        }

        InitQuestIcon(obj);
        return obj.Icon;
    }

    //------------------Specialobject------------------

    public SpecialObject GetSpecialObject(string ID) {
        SpecialObject obj = SpecialObjects.Find(x => x.ID == ID);
        if (obj == null) {
            Debug.LogError("No Special Object found!");
        }

        return obj;
    }

    //------------------Tresure Chest------------------

    public TresureChest GetTresureChest(string ID) {
        TresureChest obj = TresureChests.Find(x => x.ID == ID);
        if (obj == null) {
            Debug.LogError("No Tresure Chest found!");
        }

        return obj;
    }

    //------------------Inits-----------------------

    public void InitGun(Gun obj) {
        if (obj.Prefab == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
            }
        }
    }

    public void InitShip(Ship obj) {
        if (obj.Prefab == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
            }
        }
    }

    public void InitShipEquipment(Equipment obj) {
        if (obj.Icon == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
            }
        }
    }

    public void InitEnemy(Enemy obj) {
        if (obj.Prefab == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
            }
        }
    }

    public void InitLocation(Location obj) {
        if (obj.SpriteIcon == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.SpriteIcon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
            }
        }
    }
    public void InitTreasure(TreasureQuest obj) {
        if (obj.TreasureData == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.TreasureData = Resources.Load(obj.Path, typeof(TreasureData)) as TreasureData;
            }
        }
    }

    public void InitProjectile(ProjectileData obj) {
    }
    public void InitPickup(Pickup obj) {
        if (obj.Prefab == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path);
            }
        }
    }

    public void InitPowerUp(PowerUp obj) {
        if (obj.Icon == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
            }
        }

        if (obj.Icon2 == null) {
            if (!string.IsNullOrEmpty(obj.Path2)) {
                obj.Icon2 = UtilityFunctions.GetAsset<Sprite>(obj.Path2, obj.Path2);
            }
        }
    }

    public void InitItem(Item obj) {
        if (obj.Icon == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
            }
        }
    }

    public void InitFactionSail(FactionSail obj) {
        if (obj.Texture == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Texture = UtilityFunctions.GetAsset<Texture>(obj.Path);
            }
        }

        if (obj.Decal == null) {
            if (!string.IsNullOrEmpty(obj.Path2)) {
                obj.Decal = UtilityFunctions.GetAsset<Texture>(obj.Path2, obj.Path2);
            }
        }
    }
    public void InitQuestIcon(QuestIcon obj) {
        if (obj.Icon == null) {
            if (!string.IsNullOrEmpty(obj.Path)) {
                obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
            }
        }
    }

    public void InitFlag(Flag obj) {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path)) {
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
        }

        if (obj.Texture == null && !string.IsNullOrEmpty(obj.Path2)) {
            obj.Texture = UtilityFunctions.GetAsset<Texture>(obj.Path2);
        }
    }

    public ShopData GetSettlement(LocationID ID) {
        foreach (ShopData settlement in Settlements) {
            if (settlement != null) {
                SettlementAddon addon = settlement.GetAddon<SettlementAddon>();
                if (addon != null && addon.Location == ID) {
                    return settlement;
                }
            }
        }
        return null;
    }



    //Gets a random settlement excluding hub
    public ShopData GetRandomSettlement() {
        int listCount = Settlements.Count;
        int offset = UnityEngine.Random.Range(0, listCount);
        for (int i = 0; i < listCount; i++) {
            ShopData shopData = Settlements[(i + offset) % listCount];
            if (shopData == null) {
                continue;
            }

            SettlementAddon settlementAddon = shopData.GetAddon<SettlementAddon>();
            if (settlementAddon != null && settlementAddon.Location != LocationID.Hub) {
                return Settlements[(i + offset) % listCount];
            }
        }

        Debug.LogError("Could not find random settlement, returning null.");
        return null;
    }

    public StatsModifiere GetSailUpgrade(string id) {
        return SailsUpgrades.Find(a => a.ID == id);
    }


    public GunModifiere GetGunUpgrade(string id) {
        return GunsUpgrades.Find(a => a.ID == id);
    }


    public DialogueCharacter GetDialogueCharacter(string id) {
        if (id == "TutorialGirl" || id == "TutorialGuy") {
            switch (Account.Instance.QuartermasterGender.Property) {
                case UnityEngine.Analytics.Gender.Male:
                    id = "TutorialGuy";
                    break;
                case UnityEngine.Analytics.Gender.Female:
                    id = "TutorialGirl";
                    break;
            }
        }
        return DialogueCharacters.Find(a => a.Id == id);
    }
}
