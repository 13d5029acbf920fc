/*
 * Sets up one combat encounter at scene start from the enemy description in
 * PlayerData.CurrentEnemy. It picks a random spawn node for the player and may spawn an ally
 * beside it. It then spawns the main enemy, plus one add per entry of the enemy's Adds, at a
 * connected node, and makes those ships the targets of the mission's destroy objective. Ship stats
 * come from the enemy data, the account's level, item level and dynamic difficulty, and a remotely
 * configured modifier. Awake must run before Start, because Start uses enemyShipData and
 * spawnPrefab set there, and losing every tracked ally fails the mission.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using System.Collections.Generic;
using System.Linq;
using WelbeVel.UI;
using DG.Tweening;
using UnityEngine.Purchasing;
using WelbeVel.RemoteConfig;

/// <summary>
/// The mission class which varies depending on PlayerData.CurrentEnemy.
/// </summary>
public class DynamicMission : Mission {

    public MissionDestructibles DynamicDestructibles;

    public NodeNetwork spawnNetwork;

    public Transform PlayerSpawner;
    public Transform SpawnParent;
    protected GameObject spawnPrefab;
    protected MissionMap.EnemyShipData enemyShipData;

    /// <summary>
    /// Index into enemyShipData.Adds for the next SpawnAdds call; it only grows, so SpawnAdds may
    /// run at most Adds.Length times, which the loop in Start keeps.
    /// </summary>
    private int addCounter;

    protected List<Transform> allyList = new List<Transform>();

    private RemoteConfigObject DynamicDifficulty = new RemoteConfigObject();
    /// <summary>
    /// Used until the callback set in Awake replaces it; it caps how far above a ship's level
    /// GetDynamicDifficulty may go, 0.25 meaning at most 25% higher.
    /// </summary>
    protected float dynamicDifficultyModifier = 0.25f;

    /// <summary>
    /// -1 means not yet computed; the first SpawnAdds call fills it, so every add of one mission
    /// shares the same level.
    /// </summary>
    private int addLevel = -1;


    protected override void OnEnable()
	{
        base.OnEnable();
        // Removed again in OnDisable, so a disabled mission no longer reacts to ally deaths.
        EventManager.OnAllyKilled += EventManager_OnAllyKilled;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnAllyKilled -= EventManager_OnAllyKilled;
    }

    protected virtual void Awake()
    {
        enemyShipData = PlayerData.CurrentEnemy;

        bool log = true;
        var tag = log == true ? "<color=green>Wanderer</color>." : "<color=orange>Test Unit</color>. Test unit is added to the Database, be carefull... Click here to edit spawn";
        Debug.Log("Hardcoded: Currently spawning the " + tag + " -Jordan");

        if(log == true)
        {
            spawnPrefab = Database.Instance.GetEnemy("Wanderer").Prefab;
        }
        else
        {
            spawnPrefab = Database.Instance.GetEnemy("Test").Prefab;
        }

        DynamicDifficulty.Key = "dynamic_difficulty_modifier";
        // The callback overwrites the 0.25 default with the remote value.
        DynamicDifficulty.OnValidate((value) => dynamicDifficultyModifier = (float)value);
    }

    protected override void Start()
    {
        // Generates enemy data from the account level and writes it back to PlayerData, so
        // SpawnAdds, which reads the faction from PlayerData.CurrentEnemy, sees the same object.
        if(enemyShipData == null)
        {
            Debug.LogError("Enemy ship data is null, creating new one");
            enemyShipData = new MissionMap.EnemyShipData(Account.Instance.Level);
            PlayerData.CurrentEnemy = enemyShipData;
        }

        // Spawn object where the player spawns
        spawnNetwork = GameObject.FindObjectOfType<NodeNetwork>();
        // Random.Range with int arguments excludes the upper bound, so every index is valid, but
        // the network needs at least one node.
        NodeNetwork.Node playerSpawnNode = spawnNetwork.Nodes[Random.Range(0, spawnNetwork.Nodes.Length)];
        PlayerSpawner.position = playerSpawnNode.myTransform.position;

        Transform allySpawn = null;
        if (PlayerData.CurrentAlly != null)
        {
            var allyData = PlayerData.CurrentAlly;
            GameObject allyP = Database.Instance.GetEnemy("Ally").Prefab;
            allySpawn = SpawnAlly(allyP, playerSpawnNode.myTransform.position, allyData);
            allyList.Add(allySpawn);
        }

        // Spawn enemy at different node
        Debug.Log("<color=yellow>Todo:</color> Set random enemies here");
        // The enemy goes to a node directly connected to the player's node, so that node must have
        // at least one connection.
        Transform enemyNode = playerSpawnNode.NodeConnections[Random.Range(0, playerSpawnNode.NodeConnections.Length)];
        List<Transform> enemyShips = new List<Transform>();
        enemyShips.Add(SpawnEnemy(spawnPrefab, enemyNode.position));

        if (enemyShipData.Adds != null)
        {
            int addAmount = enemyShipData.Adds.Length;
            if (addAmount > 0)
            {
                for (int i = 0; i < addAmount; i++)
                {
                    // Every add spawns around the same enemy node and consumes the next entry of
                    // Adds.
                    enemyShips.Add(SpawnAdds(spawnPrefab, enemyNode));
                }
            }
        }

        if (DynamicDestructibles != null)
        {
            // The main enemy is first in the list, followed by the adds.
            DynamicDestructibles.SetDestructibles(enemyShips);
        }

        PlayerSpawner.LookAt(enemyNode.position);

        // Look at enemy
        for (int i = allyList.Count - 1; i >= 0; i--)
        {
            allyList[i].LookAt(enemyNode.position);
        }
       
        ObjectiveConditionData objectiveConditionData = null;
        for (int i = 0; i < Objectives.Count; i++)
        {
            for (int j = 0; j < Objectives[i].ObjectiveConditionData.Count; j++)
            {
                // When several objectives hold a DestroyTargets condition, the last one found is
                // the one patched below.
                if (Objectives[i].ObjectiveConditionData[j].ConditionType == ConditionType.DestroyTargets)
                {
                    objectiveConditionData = Objectives[i].ObjectiveConditionData[j];
                }
            }
        }

        if (objectiveConditionData != null && DynamicDestructibles != null)
        {
            // The required count follows the destructible items, so destroying every spawned ship
            // completes the objective.
            objectiveConditionData.RequiredTargets = (uint)DynamicDestructibles.DestructibleItems.Length;
            objectiveConditionData.Destructibles = new MissionDestructibles[1] { DynamicDestructibles };
        }
        // The base start runs only after the objective data has been patched.
        base.Start();
    }

    protected Transform SpawnAlly( GameObject prefab, Vector3 position, MissionMap.EnemyShipData allyData )
    {
        // Spawn ally ship
        var enemyOffset = Random.insideUnitCircle;
        var go = Instantiate(prefab, position + new Vector3(enemyOffset.x * 100,0,enemyOffset.y * 100), Quaternion.identity);
        var enemy = go.GetComponent<StoryAlly>();
        var health = go.GetComponent<Health>();

        // Example: ally level 40 with adds gives (int)(40 * 0.75) = 30, which is then clamped to
        // 1..100.
        float missionTypeModifier = allyData.Adds != null && allyData.Adds.Length > 0 ? 0.75f : 1.0f; // 25% penalty if enemy has adds
        var level = Mathf.Clamp((int)(allyData.Level * missionTypeModifier), 1, 100);

        enemy.Level = level;
        enemy.Name = allyData.Name;
        enemy.LocalisedName = allyData.LocalisedName;
        enemy.ShipType = allyData.ShipType;
        enemy.Faction = allyData.Faction;

        Debug.Log("Combat level is: " + level);
        Debug.Log("Dynamic difficulty is: " + GetDynamicDifficulty(level));

        // At level 30: damage 160, health (11 + 7 * 30) * 3 = 663, speed 26; since level is at
        // most 100, speed never exceeds 40, and sail integrity is a quarter of health.
        float damage = 10 + 5 * level;
        float maxHealth = (11f + (4f + 0.1f * level) * level) * 3;
        float speed = Mathf.Min(20f + 0.2f * level, 50f);

        enemy.Damage = damage;
        health.StartHealth = maxHealth;
        health.StartSailIntegrity = maxHealth / 4f;
        enemy.Speed = speed;

        return go.transform;
    }

    protected virtual Transform SpawnEnemy(GameObject prefab, Vector3 position)
    {
        // Spawn enemy ship
        var go = Instantiate(prefab, position, Quaternion.identity);
        var enemy = go.GetComponent<Enemy>();
        var health = go.GetComponent<Health>();

        // Stats come from the enemy data scaled by the remote difficulty modifier; subclasses may
        // override this method.
        var shipData = enemyShipData.CalcShipStats(dynamicDifficultyModifier);

        enemy.Level = enemyShipData.Level;
        enemy.Name = enemyShipData.Name;
        enemy.ShipType = enemyShipData.ShipType;
        enemy.Faction = enemyShipData.Faction;

        enemy.Damage = shipData.Damage;
        health.StartHealth = shipData.Health;
        health.StartSailIntegrity = shipData.Health / 4f;
        enemy.Speed = shipData.Speed;
        enemy.ReloadModfier = shipData.Reload;
        enemy.MortarDamage = shipData.MortarDamage;
        enemy.ExplosiveCrateDamage = shipData.ExplosiveCrateDamage;

        return go.transform;
    }

    protected Transform SpawnAdds(GameObject prefab, Transform spawn)
    {
        var enemyOffset = Random.insideUnitCircle;
        var go = Instantiate(prefab, spawn.position + new Vector3(enemyOffset.x * 100, 0, enemyOffset.y * 100), Quaternion.identity);
        var enemy = go.GetComponent<Enemy>();
        var health = go.GetComponent<Health>();

        enemy.Faction = PlayerData.CurrentEnemy.Faction;

        var shipType = enemyShipData.Adds[addCounter];
        addCounter++;

        if(addLevel == -1)
        {
            // Example: enemy level 30 gives (int)12.0 = 12.
            addLevel = Mathf.Clamp((int)(enemyShipData.Level * 0.4f), 1, 100);
        }

        enemy.Level = addLevel;
        enemy.Name = string.Empty;
        enemy.ShipType = shipType;

        var playerDurability = Account.Instance.GetItemLevel();
        // Item level 100 gives a factor of 0.5, and with add level 12 the scaled level is round(12
        // * 0.575) = 7; item level 200 or more leaves the level unscaled, and item level 0 cuts it
        // to 15%.
        var starterGearFactor = 1f - Mathf.Clamp01(playerDurability / 200f);
        var scaledLevel = Mathf.RoundToInt( addLevel * (1f - starterGearFactor * 0.85f));
        var difficulty = GetDynamicDifficulty( scaledLevel);

        // With scaled level 7 and difficulty 7: damage 6 * 7 + 3 = 45, health 24 + 7.7 * 7 = 77.9,
        // speed 21.4.
        float damage = 3 * (difficulty + 1) + 3 * difficulty;
        // Unlike damage and speed, the second term of health uses the scaled level rather than the
        // difficulty.
        float maxHealth = 3 * (difficulty + 1) + (7f + 0.1f * scaledLevel) * scaledLevel;
        float speed = Mathf.Min(20f + 0.2f * difficulty, 50f);

        enemy.Damage = damage;
        health.StartHealth = maxHealth;
        health.StartSailIntegrity = maxHealth / 4f;
        enemy.Speed = speed;
        enemy.ReloadModfier = 1f;
        PlayerData.CurrentEnemy = enemyShipData;

        return go.transform;
    }

    private float GetDynamicDifficulty(int level)
    {
        // Takes the smaller of level plus the floored account difficulty and level times (1 +
        // modifier), but never below 1. Example: level 10, account difficulty 3.7, modifier 0.25
        // gives min(13, 12.5) = 12.5.
        return Mathf.Max(Mathf.Min((int)(level + Mathf.FloorToInt(Account.Instance.DynamicDifficulty)), level + level * dynamicDifficultyModifier),1);
    }

    private void EventManager_OnAllyKilled(Transform ally)
    {
        // Matches by instance ID; FortBehaviour also raises this event for forts it registers.
        allyList.RemoveAll(x => x.GetInstanceID() == ally.GetInstanceID());
        // With no ally spawned, the list is already empty, so any ally-killed event fails the
        // mission.
        if (allyList.Count <= 0)
        {
            MissionEvents.ExternalFailMission();
        }
    }
}
