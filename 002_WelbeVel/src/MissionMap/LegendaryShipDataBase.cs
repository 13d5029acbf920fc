/*
 * Designer asset describing one legendary ship: its rewards, spawn location name and the level cap
 * that clamps combat difficulty. It also holds custom scenes and the per-stat multipliers that
 * LegendaryEnemyShipData.CalcShipStats applies.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Quests;
using WelbeVel.Tools;

namespace MissionMap
{
  public abstract class LegendaryShipDataBase : ScriptableObject
  {
    [UniqueIdentifier]
    public string id;

    [Header("Background")]
    public Texture Background;

    [Header("Rewards")]
    public List<QuestReward> Rewards;
    public List<QuestReward> VideoAdRewards;

    [Header("Ship info")]
    public string LocationName;
    public int Level;
    public int MaxLevel;
    public ShipType ShipType;

    [Header("Custom Scenes")]
    [ScenePicker]
    public string[] Scenes;

    [Header("Modifiers")]
    public float ReloadModfier = 1.0f;
    public float DamageModfier = 1.0f;
    public float HealthModfier = 1.0f;
    public float SpeedModfier = 1.0f;
    public float MortarModfier = 1.0f;
    public float ExplosiveCrateModfier = 1.0f;

    /// <summary>
    /// Ships that return false skip the start-up spawn and appear only through the event-ship path.
    /// </summary>
    public virtual bool SpawnOnStartUp
    {
      get { return true; }
    }

    public virtual LegendaryShipSaveData CreateDefaultSaveData()
    {
      var data = new LegendaryShipSaveData();
      data.SetDefault(this);
      return data;
    }
  }
}
