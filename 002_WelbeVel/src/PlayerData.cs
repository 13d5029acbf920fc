/*
 * Holds static player state shared across scenes: the map position and rotation with a LocationSet
 * flag, the current enemy and ally, convoy values, bonus loot, and a list of per-ship health
 * records. Health records are indexed by the current ship's database index, and GetHealthSaveData
 * grows the list on demand. The health setters and ResetHealth raise OnHealthChanged after
 * writing. GetHealthString and SetHealthModifiers convert the whole list to and from JSON.
 */
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.Tools;

public class PlayerData
{
    public static TreasureID CurrentTreasureID = TreasureID.None;

    /// <summary>
    /// Either map setter sets this to true; SetMapLocation then recomputes it from the position.
    /// </summary>
    public static ObservableProperty<bool> LocationSet = new ObservableProperty<bool>(false);

    [System.Obsolete("Use Account.Instance.")]
    public static int Crew;

    public static LocationID SettlementID = LocationID.None;

    public static MissionMap.EnemyShipData CurrentEnemy;
    public static MissionMap.EnemyShipData CurrentAlly;

    private static Vector3 _mapLocation;
    private static Vector3 _mapRotation;

    public static Vector3 MapLocation
    {
        get { return _mapLocation; }
        set
        {
            LocationSet.Property = true;
            _mapLocation = value;
        }
    }

    public static Vector3 MapRotation
    {
        get { return _mapRotation; }
        set
        {
            LocationSet.Property = true;
            _mapRotation = value;
        }
    }

    public static InventoryItem BonusLoot;

    public const int MAX_DEATH_ITEM_PILES = 3;

    public static float ConvoyHealthModifier;
    public static int RemainingConvoySpawns;
    public static List<HealthModifierSaveData> PlayerHealthModifiers = new List<HealthModifierSaveData>();
    public static System.Action OnHealthChanged;
    public static bool ConvoyQuestComplete = false;

    /// <summary>
    /// Menu name of the current enemy, or the default one when there is no enemy.
    /// </summary>
    public static string MissionCompleteMenu
    {
        get
        {
            return CurrentEnemy != null ? CurrentEnemy.MissionCompleteMenu : "MissionComplete";
        }
    }

    public static string MissionFail
    {
        get
        {
            return CurrentEnemy != null ? CurrentEnemy.MissionFail : "MissionFail";
        }
    }

    /// <summary>
    /// Expects at least six '%'-separated floats, position x, y, z and then rotation x, y, z, such
    /// as "1%0%2%0%90%0". Fewer parts throw, and float.Parse reads each value with the current
    /// culture.
    /// </summary>
    public static void SetMapLocation(string location)
    {
        var values = location.Split('%');

        MapLocation = new Vector3(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]));
        MapRotation = new Vector3(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]));
        // Overrides the true left by the setters, so a zero position counts as no location even
        // when a rotation was given.
        LocationSet.Property = (MapLocation != Vector3.zero);
    }

    public static HealthModifierSaveData GetHealthSaveData()
    {
        var index = Database.Instance.GetShipIndex(Account.Instance.CurrentShipId.Property);

        // diff is max(index + 1 − Count, 0). With 2 records and index 4, three reset records are
        // appended so that index 4 exists; when the list is already long enough, nothing is added.
        int diff = System.Math.Max(-(PlayerHealthModifiers.Count - (index + 1)), 0);
        for (int i = 0; i < diff; i++)
        {
            var hhealthSaveData = new HealthModifierSaveData();
            hhealthSaveData.Reset(true);
            PlayerHealthModifiers.Add(hhealthSaveData);
        }

        return PlayerHealthModifiers[index];
    }

    /// <summary>
    /// Goes through GetHealthSaveData, so the current ship's record is created first if missing;
    /// listeners are notified after the write.
    /// </summary>
    public static void SetCompanionHealth(int index, float health)
    {
        var HealthSaveData = GetHealthSaveData();
        var companionSaveData = HealthSaveData.GetCompanionHealth(index);

        companionSaveData.Health = health;
        OnHealthChanged?.Invoke();
    }

    public static float GetCompanionHealth(int index)
    {
        var HealthSaveData = GetHealthSaveData();
        var companionSaveData = HealthSaveData.GetCompanionHealth(index);
        return companionSaveData.Health;
    }

    public static void SetHealth(float health)
    {
        var HealthSaveData = GetHealthSaveData();
        HealthSaveData.Health = health;

        OnHealthChanged?.Invoke();
    }

    public static void ResetHealth()
    {
        var HealthSaveData = GetHealthSaveData();
        HealthSaveData.Reset(true);

        OnHealthChanged?.Invoke();
    }

    private static void InitHealth()
    {
        
    }

    public static string GetHealthString()
    {
        return SerializeToString.JsonSerializeToString(PlayerHealthModifiers);
    }

    /// <summary>
    /// A null deserialization result falls back to an empty list, which GetHealthSaveData later
    /// fills as needed.
    /// </summary>
    public static void SetHealthModifiers(string text)
    {
        PlayerHealthModifiers = SerializeToString.JsonDeserializeFromString<List<HealthModifierSaveData>>(text) ?? new List<HealthModifierSaveData>();
    }

    /// <summary>
    /// Returns one multiplier per database ship, each starting at 1.0.
    /// </summary>
    protected static float[] CreateHealthModifiers()
    {
        var shipCount = Database.Instance.Ships.Count;
        var result = new float[shipCount];

        for (int i = 0; i < shipCount; i++)
        {
            result[i] = 1.0f;
        }

        return result;
    }
}
