/*
 * Builds the enemy data for a legendary ship fight. The constructor sets the level to the player
 * level and takes the display name from the database entry for the ship type. It gives Chip_Hart
 * five El_Gigante escorts and fills in crew and experience. Combat stats and rewards come from the
 * attached ShipData asset, so that asset must be assigned before CalcShipStats or GetRewards runs;
 * SaveData only decides whether the video-ad rewards are added.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

namespace MissionMap
{
  public class LegendaryEnemyShipData : EnemyShipData
  {
    public LegendaryShipSaveData SaveData;
    public LegendaryShipDataBase ShipData;

    public LegendaryEnemyShipData(int playerLevel, ShipType shipType) : base(playerLevel, false)
    {
      // Level equals playerLevel, so the level bar below always comes out at (p-(p-3))/6 = 0.5.
      Level = playerLevel;
      Faction = Factions.None;
      Name = WelbeVel.Singleton<Database>.Instance.GetShipData(shipType.ToString()).UIFriendlyName;
      LocalisedName = false;
      ShipType = shipType;

      if (ShipType == ShipType.Chip_Hart)
      {
        var adds = new List<ShipType>();
        for (int i = 0; i < 5; i++)
        {
          adds.Add(global::ShipType.El_Gigante);
        }
        Adds = adds.ToArray();
      }
      else
      {
        Adds = new ShipType[0];
      }

      // Because Level equals playerLevel, the last term is 5*(2p-3). For p=5 that is 35, giving 45
      // to 64 crew, since the integer Random.Range excludes 20.
      CrewAmount = 10 + Random.Range(0, 20) + Mathf.Max(0, 5 * (playerLevel - 3 + Level));
      float min = playerLevel - 3;
      float max = playerLevel + 3;
      LevelBarAmount = (Level - min) / (max - min);
      Experience = RewardManager.GetExperienceFromCombatLevel(Level);
      Cargo = new InventoryItem[0];
    }

    public override string MissionCompleteMenu
    {
      get
      {
        return "MissionCompleteLegendary";
      }
    }

    public override string MissionFail
    {
      get
      {
        return "MissionFailLegendary";
      }
    }

    public List<QuestReward> GetRewards()
    {
      var rewards = new List<WelbeVel.Quests.QuestReward>();
      if (ShipData != null)
      {
        rewards.AddRange(ShipData.Rewards);
      }

      if (SaveData != null && SaveData.IsVideoAdRewardsAdded)
      {
        rewards.AddRange(ShipData.VideoAdRewards);
      }

      return rewards;
    }

    public override ShipInfoStats CalcShipStats(float dynamicDifficultyModifier)
    {
      // Ships with escorts fight at three quarters of their level, floored at 1; Level 10 becomes
      // 7.5.
      var m = (Adds != null && Adds.Length > 0) ? 0.75f : 1.0f;
      var cLevel = Mathf.Max(Level * m, 1.0f);

      var dd = GetDynamicDifficulty(cLevel, dynamicDifficultyModifier);
      dd = Mathf.Clamp(dd, 1.0f, ShipData.MaxLevel);

      var stats = new ShipInfoStats();

      stats.Reload = ShipData.ReloadModfier;

      // With dd 8 and cLevel 7.5, damage is 1.5*9+8 = 21.5 and health is 13.5+(7+0.75)*7.5 = 71.6,
      // each before its modifier.
      stats.Damage = 1.5f * (dd + 1.0f) + dd;
      stats.Damage *= ShipData.DamageModfier;

      stats.Health = 1.5f * (dd + 1.0f) + ((7.0f + 0.1f * cLevel) * cLevel);
      stats.Health *= ShipData.HealthModfier;

      // Base speed grows by 0.2 per difficulty point and reaches the 50 cap at dd 150, before the
      // modifier.
      stats.Speed = Mathf.Min(20f + 0.2f * dd, 50f);
      stats.Speed *= ShipData.SpeedModfier;

      stats.MortarDamage = 2.0f * (dd + 1.0f) + dd;
      stats.MortarDamage *= ShipData.MortarModfier;

      stats.ExplosiveCrateDamage = 2.0f * (dd + 1.0f) + dd;
      stats.ExplosiveCrateDamage *= ShipData.ExplosiveCrateModfier;

      return stats;
    }
  }
}
