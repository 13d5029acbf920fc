/*
 * Holds shared static tuning read by ShipEquipment: per-stat roll ranges and the merge multiplier,
 * alongside global multipliers. At Start an instance caches the current player ship data from
 * Account. Each Update points its public copy fields at the static equipment lists.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Equipment;

public class ShipEquipmentManager : MonoBehaviour
{
    /// <summary>
    /// x is the minimum and y the maximum passed to Random.Range; unassigned ranges stay (0, 0).
    /// </summary>
    public static Vector2 MinAndMaxDamage;
    public static Vector2 MinAndMaxSpeed;
    public static Vector2 MinAndMaxCrew;
    public static Vector2 MinAndMaxDefense;
    public static Vector2 MinAndMaxReloadSpeed;
    public static Vector2 MinAndMaxHandling;

    public static float GlobalMultiplier = 1;
    public static float GlobalHullMultiplier = 1;

    /// <summary>
    /// Fraction of the other item's stats that CombineMethod.AddStatsPercentage adds.
    /// </summary>
    public static float MergeMultiplier = 0.5f;

    public GameObject CustomizeScreen;

    private ShipDataObject CurrentShipData;

    public bool setData;

    public List<EquipmentData> CurrentEquipmentCopy = new List<EquipmentData>();
    public List<EquipmentData> AllOwnedEquipmentCopy = new List<EquipmentData>();

    private static List<EquipmentData> CurrentEquipment = new List<EquipmentData>();
    private static List<EquipmentData> AllOwnedEquipment = new List<EquipmentData>();

    public List<EquipmentData> Equipment = new List<EquipmentData>();

    private void Start()
    {
        CurrentShipData = Singleton<Account>.Instance.CurrentPlayerShipData;

        GetEquipmentData();
    }

    private static void GetEquipmentData()
    {
    }

    public void Update()
    {
        if (setData)
        {
            setData = false;
        }

        // Assigns the same list objects rather than copies, so the public fields show the static
        // lists' live contents.
        CurrentEquipmentCopy = CurrentEquipment;
        AllOwnedEquipmentCopy = AllOwnedEquipment;
    }

    public void OpenCustomizeScreen()
    {
        CustomizeScreen.SetActive(true);
    }

    public static float[] GetEquipmentStats(UpgradeSlotType type, float baseStat)
    {
        return null;
    }
}
