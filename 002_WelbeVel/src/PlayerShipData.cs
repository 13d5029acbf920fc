/*
 * Defines ship assets and the saved per-ship progress record. ShipDataObject holds shared ship
 * setup such as the UI name, anchor, sail damage curve and gun slots. PlayerShipData adds shop,
 * unlock, camera and upgrade settings, and caches the ship's ShipStats, reloading them when
 * SecurePlayerPrefs reports loaded data. ShipStats is stored in SecurePlayerPrefs as JSON under
 * the asset name plus "_Stats". Loading tries JSON, then XML, and otherwise falls back to a
 * default record whose Unlocked flag comes from the asset's UnlockType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.IAP.UI;
using WelbeVel.Pirates.Enums;
using WelbeVel.Prototyping;
using WelbeVel.Serialize;
using WelbeVel.UI;
using EventResult = ActionDialogue.EventResult;
using static ShipDataObject;

[CreateAssetMenu(fileName = "PlayerShipData", menuName = "Warships/PlayerShipData", order = 1)]
[System.Serializable]
public class PlayerShipData : ShipDataObject
{
    [Header("Item Info")]
    public UnlockType UnlockType;

    [Header("FireBase ID for release check")]
    public string FireBaseID;

    [Space(15)]
    public int LevelRequired;

    public Vector3 ShipYardSpawnOffset;

    [Range(0.0f, 1.0f)]
    public float PurchaseCost;
    [Range(0.0f, 1.0f)]
    public float UpgradeCost;
    [Range(0.0f, 1.0f)]
    public float InventorySpace;

    [Range(0, 10)]
    public int EquipmentSlots;

    [IAPProductsName]
    public string IAPId;

    [Header("Companion")]
    public string[] Companions;

    [Header("Camera")]
    public CameraSetting ShopCameraSettings;
    public CameraSetting FlagCustomizeCameraSettings;
    public CameraSetting SailCustomizeCameraSettings;
    public CameraSetting SkinCustomizeCameraSettings;
    public CameraSetting CannonsCustomizeCameraSettings;

    /// <summary>
    /// True when no remote key is set; otherwise it reads the remote config bool for that key, with
    /// false passed as the default.
    /// </summary>
    public bool Released => string.IsNullOrEmpty(FireBaseID) || WelbeVel.RemoteConfig.RemoteConfig.GetBool(FireBaseID, false);
    public enum SpecialAbility
    {
        None,
        Ramming,
        Spoopy,
        UnlimitedFireballs,
        DoubleChests,
        FleetSupport,
        BallisticCannon
    }

    [Header("Special Ability")]
    public SpecialAbility Ability;

    [Header("Skins")]
    public bool HasSkins = false;

    [Header("IAP shop info")]
    [TextArea(3, 10)]
    public string ShipInfo;

    [Header("Ship Upgrade Stats")]
    public ShipUpgrade[] ShipMaxUpgrade;

    /// <summary>
    /// Returns the first entry whose Type matches. When none matches, it logs and returns a new
    /// ShipUpgrade with only Type set. That object is not added to ShipMaxUpgrade, so each such
    /// call makes a fresh one.
    /// </summary>
    public ShipUpgrade GetShipStats(UpgradeSlotType type)
    {
        var result = System.Array.Find(ShipMaxUpgrade, a => a.Type == type);
        if(result == null)
        {
            Debug.Log($"<color=yellow>Error:</color> type:{type.ToString()}is not set in {this.name}");
            result = new ShipUpgrade();
            result.Type = type;
            return result;
        }
        return result;
    }

    public float minCrewMultiplier
    {
        get
        {
            return 0.9f;
        }
    }
    public float maxCrewMultiplier
    {
        get
        {
            return 2.0f;
        }
    }
    public float RewardMultiplier = 1.0f;
    /// <summary>
    /// Same value as MaxCrew, which also caps AddCrew.
    /// </summary>
    public int CrewCapacity
    {
        get
        {
            return MaxCrew;
        }
    }
    public int MaxCrew = 100;

    /// <summary>
    /// Not stored in the asset, so the stats are rebuilt from saved prefs on first access.
    /// </summary>
    [System.NonSerialized]
    private ShipStats shipStats = null;

    /// <summary>
    /// The first call loads the stats and subscribes a handler that reloads them whenever
    /// SecurePlayerPrefs raises OnDataLoaded. The subscription happens only while the cache is
    /// empty, so later calls return the cached object, which may have been replaced by a reload.
    /// </summary>
    public ShipStats GetShipStats()
    {
        if(shipStats == null)
        {
            shipStats = ShipStats.LoadStats(this);

            SecurePlayerPrefs.OnDataLoaded += () =>
            {
                shipStats = ShipStats.LoadStats(this);
            };
        }
        return shipStats;
    }

    /// <summary>
    /// Context-menu helper that writes the camera setting as XML to the system clipboard, for the
    /// matching Paste command to read.
    /// </summary>
    [ContextMenu("Copy FlagCameraSettings")]
    void CopyFlagCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(FlagCustomizeCameraSettings);
    }

    [ContextMenu("Copy SailCameraSettings")]
    void CopySailCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(SailCustomizeCameraSettings);
    }

    [ContextMenu("Copy SkinCameraSettings")]
    void CopySkinCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(SkinCustomizeCameraSettings);
    }

    [ContextMenu("Copy CannonsCameraSettings")]
    void CopyCannonsCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(CannonsCustomizeCameraSettings);
    }

    /// <summary>
    /// Reads XML from the clipboard; if it does not deserialize to a CameraSetting, the current
    /// value is kept.
    /// </summary>
    [ContextMenu("Paste FlagCameraSettings")]
    void PasteFlagCameraSettings()
    {
        var result = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (result != null)
        {
            FlagCustomizeCameraSettings = result;
        }
    }

    [ContextMenu("Paste SailCameraSettings")]
    void PasteSailCameraSettings()
    {
        var result = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (result != null)
        {
            SailCustomizeCameraSettings = result;
        }
    }

    [ContextMenu("Paste SkinCameraSettings")]
    void PasteSkinCameraSettings()
    {
        var result = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (result != null)
        {
            SkinCustomizeCameraSettings = result;
        }
    }

    [ContextMenu("Paste CannonsCameraSettings")]
    void PasteCannonsCameraSettings()
    {
        var result = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (result != null)
        {
            CannonsCustomizeCameraSettings = result;
        }
    }
}

public abstract class ShipDataObject : ScriptableObject
{
    public enum AnchorSlots
    {
        None,
        Port,
        Starboard
    }

    [Header("UI")]
    public string UIFriendlyName;
    public Sprite UIFlag;

    public ShipClass ShipClass;
    public float yOffset = 0;

    [Header("Anchor Position")]
    public AnchorSlot Anchor;

    [Header("Sails")]
    public AnimationCurve SailsDamageCurve;

    [System.Serializable]
    public class GunSlot
    {
        public SlotType SlotType;
        public bool IsBelowDeck = false;
        public ProjectileType Projectile;
        public List<Vector3> Locations = new List<Vector3>();
        public List<float> YRotation = new List<float>();
        public List<Vector2> RotationLimit = new List<Vector2>();

        public float DamageMultiplier = 1.0f;
        public float ProjectileScale = 1.0f;
    }

    public string DefaultSail;

    [Header("Ship Stat Modifiers (New Balance System)")]
    [Space(5)]
    public EntityStatsMod StatsMods;

    [Space]
    [Header("Guns")]
    public List<GunSlot> GunSlots = new List<GunSlot>();

    [System.Serializable]
    public class AnchorSlot
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }
}

[System.Serializable]
[DataContract]
public class ShipStats
{
    [DataMember]
    public List<BonusStat> _BonusStats;

    [DataMember]
    [System.Obsolete("Old system, dont use")]
    public List<UpgradeSlotInfo> Upgrades = new List<UpgradeSlotInfo>();

    //old system
    [DataMember]
    [System.Obsolete("Old System. Dont use anymore")]
    public string[] Equipment = new string[0];


    [DataMember]
    public bool Unlocked = false;


    [DataMember]
    public int CurrentCrew = 0;
    [DataMember]
    public string FlagId;
    [DataMember]
    public string SailId;
    [DataMember]
    public string SkinId;
    [DataMember]
    public string CustomName;

    /// <summary>
    /// On first read with no list, builds five stats at level 0, for example for a record saved
    /// without bonus stats.
    /// </summary>
    public List<BonusStat> BonusStats
    {
        get
        {
            if(_BonusStats == null)
            {
                _BonusStats = new List<BonusStat>
                {
                new BonusStat(){ name = StatNames.Damage, level = 0 },
                new BonusStat(){ name = StatNames.Health, level = 0 },
                new BonusStat(){ name = StatNames.Sails, level = 0 },
                new BonusStat(){ name = StatNames.Speed, level = 0 },
                new BonusStat(){ name = StatNames.Reload, level = 0 }
                };
            }
            return _BonusStats;
        }
        set
        {
            _BonusStats = value;
        }
    }

    public void LevelRandomBonusStat()
    {
        // Sorting by a random key shuffles the list, and assigning the result back keeps the new
        // order in the record.
        BonusStats = new List<BonusStat>(BonusStats.OrderBy(x => UnityEngine.Random.value));

        // Only the first stat in shuffled order that can still level is raised, so at most one
        // stat changes per call, and none changes when no stat can level.
        foreach (var stat in BonusStats)
        {
            if(stat.CanLevel())
            {
                stat.LevelUp();
                break;
            }
        }
    }

    /// <summary>
    /// Returns null when no stat has that name.
    /// </summary>
    public BonusStat GetBonusStat(StatNames StatName)
    {
        return BonusStats.Find(x => x.name == StatName);
    }

    /// <summary>
    /// Non-positive values are ignored. The total is clamped to the current ship's MaxCrew: 95 + 10
    /// with a max of 100 gives 100. The record is then written under the current player ship's
    /// asset name.
    /// </summary>
    public void AddCrew(int value)
    {
        if (value > 0)
        {
            var max = Account.Instance.CurrentPlayerShipData.MaxCrew;
            CurrentCrew += value;

            if (CurrentCrew > max)
            {
                CurrentCrew = max;
            }

            SaveStats(Account.Instance.CurrentPlayerShipData.name, this);
        }
    }
    /// <summary>
    /// Returns null if the list is null. A missing slot is created and added, so later calls return
    /// the same object.
    /// </summary>
    [System.Obsolete("Old system. Do not use anymore")]
    public UpgradeSlotInfo GetUpgrade(UpgradeSlotType slotType)
    {
        if (Upgrades == null) return null;

        var result = Upgrades.Find(x => x.SlotType == slotType);

        if (result == null)
        {
            result = new UpgradeSlotInfo();
            result.SlotType = slotType;
            Upgrades.Add(result);
        }

        return result;
    }
    

    public void UpdateSlots()
    {

    }

    /// <summary>
    /// Floor of the mean slot level: levels 1, 2 and 2 sum to 5, and 5 / 3 ≈ 1.67 gives 1.
    /// </summary>
    public int GetAverageLevel()
    {
        float averageLevel = 0f;
        int count = Upgrades.Count;
        for (int i = 0; i < count; i++)
        {
            UpgradeSlotInfo upgradeSlot = Upgrades[i];

            averageLevel += upgradeSlot.Level;
        }
        return Mathf.FloorToInt(averageLevel / count);
    }


    /// <summary>
    /// The key is the id plus "_Stats", the same key that LoadStats and UnlockShip use.
    /// </summary>
    public static void SaveStats(string id, ShipStats shipStats)
    {
        SecurePlayerPrefs.SetString(id + "_Stats", SerializeToString.JsonSerializeToString(shipStats));
    }

    public static ShipStats LoadStats(string id)
    {
        // A missing key yields an empty string, which is passed to both deserializers.
        var jsonString = SecurePlayerPrefs.GetString(id + "_Stats", string.Empty);

        var shipStats = (SerializeToString.JsonDeserializeFromString<ShipStats>(jsonString) ?? SerializeToString.XmlDeserializeFromString<ShipStats>(jsonString));

        // A record with no old-style upgrade slots is treated as missing and replaced by defaults.
        // This also drops any crew, cosmetic and bonus-stat values it held.
        if (shipStats == null || shipStats.Upgrades.Count == 0)
        {
            PlayerShipData shipData = Database.Instance.GetShipData(id);

            shipStats = CreateDefaultShipsStats(false);
            shipStats.Unlocked = shipData.UnlockType == UnlockType.Unlocked;
        }

        return shipStats;
    }

    /// <summary>
    /// Works like the overload by id but takes the asset directly, so no database lookup is needed.
    /// A null asset logs an error and returns null.
    /// </summary>
    public static ShipStats LoadStats(PlayerShipData playerShipData)
    {
        if (playerShipData == null)
        {
            Debug.LogError($"PlayerShipData is null and i don't know why");
            return null;
        }
        var jsonString = SecurePlayerPrefs.GetString(playerShipData.name + "_Stats", string.Empty);

        var shipStats = (SerializeToString.JsonDeserializeFromString<ShipStats>(jsonString) ?? SerializeToString.XmlDeserializeFromString<ShipStats>(jsonString));

        if (shipStats == null || shipStats.Upgrades.Count == 0)
        {
            shipStats = CreateDefaultShipsStats(false);
            shipStats.Unlocked = playerShipData.UnlockType == UnlockType.Unlocked;
        }

        return shipStats;
    }

    /// <summary>
    /// Adds one slot per UpgradeSlotType name by casting the loop index to the enum, which relies
    /// on the values running 0, 1, 2 in declaration order. A fully upgraded record puts every slot
    /// at level 4.
    /// </summary>
    [System.Obsolete("Old system. dont use this anymore")]
    public static ShipStats CreateDefaultShipsStats(bool fullyUpgraded = false)
    {
        var shipStats = new ShipStats();

        var upgradeTypes = Enum.GetNames(typeof(UpgradeSlotType));

        for (int i = 0; i < upgradeTypes.Length; ++i)
        {
            var upgradeSlotInfo = new UpgradeSlotInfo();
            upgradeSlotInfo.SlotType = (UpgradeSlotType)i;

            if (fullyUpgraded)
            {
                upgradeSlotInfo.Level = 4;
            }

            shipStats.Upgrades.Add(upgradeSlotInfo);
        }

        return shipStats;
    }

    /// <summary>
    /// Writes a fresh, unlocked default record for the named ship, replacing any saved progress,
    /// and raises HubEvents.UnlockShip. Returns false without saving when the database has no such
    /// ship.
    /// </summary>
    public static bool UnlockShip(string shipName, bool fullyUpgraded = false)
    {
        var shipStats = CreateDefaultShipsStats(fullyUpgraded);
        shipStats.Unlocked = true;
        PlayerShipData shipData = Database.Instance.GetShipData(shipName);

        if (shipData != null)
        {
            // The key uses the name of the asset returned by the lookup, which matches what
            // LoadStats(PlayerShipData) reads.
            SecurePlayerPrefs.SetString(shipData.name + "_Stats", SerializeToString.JsonSerializeToString(shipStats));

            HubEvents.UnlockShip(shipName);

            return true;
        }
        return false;
    }

}
