/*
 * Gathers stat figures for the current player ship. Start runs the steps in a fixed order. GetData
 * first loads the ship data and its stats from Account, and then the base, boosted and end stats
 * are computed into the public fields. Boosted stats combine the sail and gun upgrade boosts from
 * RewardManager with commander boosts for all five stat slots.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Equipment;
using WelbeVel.UI;

public class ShipEquipmentStats : MonoBehaviour
{
    private ShipDataObject CurrentShipData;
    private ShipStats ShipSaveStats;

    public float BaseHullStat;
    public float BaseDamageStat;
    public float BaseSpeedStat;
    public float BaseCrewStat;
    public float BaseCargoStat;

    public float BoostedHullStat;
    public float BoostedDamageStat;
    public float BoostedSpeedStat;
    public float BoostedCrewStat;
    public float BoostedCargoStat;

    public float UpgradedHullStat;
    public float UpgradedDamageStat;
    public float UpgradedSpeedStat;
    public float UpgradedCrewStat;
    public float UpgradedCargoStat;

    public float SelectedBaseStat;
    public float SelectedCurrentStat;
    public float SelectedCurrentPrecentige;
    public float SelectedCurrentUpgradedStat;
    public float SelectedNewStat;
    public float SelectedNewPrecentige;
    public float SelectedNewUpgradedStat;
    public float SelectedCommanderBoost;


    private System.Collections.Generic.List<EquipmentData> CurrentEquipment = new System.Collections.Generic.List<EquipmentData>();
    private System.Collections.Generic.List<EquipmentData> AllOwnedEquipment = new System.Collections.Generic.List<EquipmentData>();

    private void Start()
    {
        GetData();
        GetBaseStats();
        GetBoostedStats();
        GetEndStats();
    }

    private void GetData()
    {
        CurrentShipData = Singleton<Account>.Instance.CurrentPlayerShipData;

        // Explicit cast: CurrentPlayerShipData must be a PlayerShipData, or this throws
        // InvalidCastException.
        ShipSaveStats = ((PlayerShipData)CurrentShipData).GetShipStats();
    }

    private void GetBaseStats()
    {
    }

    private void GetBoostedStats()
    {
        // Speed and damage are assigned before the commander additions. Moving these lines below
        // them would discard the commander boost.
        BoostedSpeedStat = RewardManager.GetSailUpgradeBoost(UpgradeSlotType.Speed, Singleton<Account>.Instance.CurrentSailUpgradeId.Property);
        BoostedDamageStat = RewardManager.GetGunUpgradeBoost(UpgradeSlotType.Damage, Singleton<Account>.Instance.CurrentGunUpgradeId.Property);
        
        // Hull, crew and cargo get the commander boost added to whatever value the field already
        // holds, and a repeated call would add it again.
        BoostedHullStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Hull);
        BoostedDamageStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Damage);
        BoostedSpeedStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Speed);
        BoostedCrewStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Crew);
        BoostedCargoStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Cargo);
    }

    private void GetEndStats()
    {
    }

    public void EquipmentStat(EquipmentType type, EquipmentData CurrentEquipedItem, EquipmentData NewItem)
    {

    }
}
