/*
 * Sets up a settlement skirmish from the settlement chosen in PlayerData. Its addon's difficulty
 * fixes how many enemy ships spawn, capped by the number of enemy nodes, and its faction goes into
 * each ship's data. Start places the player spawner on a random player node, shuffles the enemy
 * nodes, and spawns each main ship on its own node with any escorts scattered around it.
 * SpawnEnemy and SpawnAdds turn a level plus the account's dynamic difficulty into damage, health,
 * sail integrity and speed. SpawnAdds steps addCounter through the current ship's Adds array.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

public class SettlementMission : MonoBehaviour
{
    public Transform PlayerSpawner;

    GameObject spawnPrefab;
    MissionMap.EnemyShipData[] enemyShipData;

    Factions faction;
    Difficulty difficulty;

    const string PLAYER_NETWORK_TAG = "PlayerNodeNetwork";
    const string ENEMY_NETWORK_TAG = "EnemyNodeNetwork";
    const int EASY_SHIP_COUNT = 1;
    const int NORMAL_SHIP_COUNT = 2;
    const int HARD_SHIP_COUNT = 3;

    /// <summary>
    /// Index into the current ship's Adds; Start resets it to 0 before each escort group.
    /// </summary>
    int addCounter = 0;
    /// <summary>
    /// Escort level, -1 until first computed; once set it is reused for every later escort,
    /// including those of other ships.
    /// </summary>
    int addLevel = -1;

    protected void Awake()
    {
        // Every ship, main or escort, is built from this one prefab; only its stats and ship type
        // differ.
        spawnPrefab = Database.Instance.GetEnemy("Wanderer").Prefab;
    }

	// Use this for initialization
	void Start ()
	{
        ShopData selectedLeader = Database.Instance.GetSettlement(PlayerData.SettlementID);
        SettlementAddon leaderAddon = selectedLeader.GetAddon<SettlementAddon>();
        if (selectedLeader != null)
        {
            faction = leaderAddon.Faction;
            difficulty = leaderAddon.Difficulty;
        }

        int enemyShipCount = 0;
        // A difficulty outside these three leaves the count at 0, so no enemies spawn.
        switch (difficulty)
        {
            case Difficulty.Easy:
                enemyShipCount = EASY_SHIP_COUNT;
                break;
            case Difficulty.Medium:
                enemyShipCount = NORMAL_SHIP_COUNT;
                break;
            case Difficulty.Hard:
                enemyShipCount = HARD_SHIP_COUNT;
                break;
        }

        // Both tagged node networks must exist in the scene, since their components are read
        // without checks.
        GameObject playerNodeNetworkObj = GameObject.FindGameObjectWithTag(PLAYER_NETWORK_TAG);
        GameObject enemyNodeNetworkObj = GameObject.FindGameObjectWithTag(ENEMY_NETWORK_TAG);

        NodeNetwork playerNodeNetwork = playerNodeNetworkObj.GetComponent<NodeNetwork>();
        NodeNetwork enemyNodeNetwork = enemyNodeNetworkObj.GetComponent<NodeNetwork>();

        // Each ship needs its own node, so 3 ships with only 2 nodes gives 2.
        enemyShipCount = Mathf.Min(enemyShipCount, enemyNodeNetwork.Nodes.Length);
        enemyShipData = new MissionMap.EnemyShipData[enemyShipCount];
        for (int i = 0; i < enemyShipData.Length; i++)
        {
            enemyShipData[i] = new MissionMap.EnemyShipData(Account.Instance.Level, faction, false);
        }

        NodeNetwork.Node playerSpawnNode = playerNodeNetwork.Nodes[Random.Range(0, playerNodeNetwork.Nodes.Length)];
        PlayerSpawner.position = playerSpawnNode.myTransform.position;
        PlayerSpawner.rotation = playerSpawnNode.myTransform.rotation;

        System.Random rnd = new System.Random();
        // Ordering by random keys shuffles the nodes, so Take yields distinct spawn nodes.
        NodeNetwork.Node[] randomSpawn = enemyNodeNetwork.Nodes.OrderBy(x => rnd.Next()).Take(enemyShipCount).ToArray();
        List<Transform> spawnList = new List<Transform>();
        for (int i = 0; i < enemyShipCount; i++)
        {
            spawnList.Add(SpawnEnemy(spawnPrefab, randomSpawn[i].myTransform, enemyShipData[i]));
            if (enemyShipData[i].Adds != null)
            {
                var arrayLength = enemyShipData[i].Adds.Length;
                if (arrayLength > 0)
                {
                    addCounter = 0;
                    for (int j = 0; j < arrayLength; j++)
                    {
                        spawnList.Add(SpawnAdds(spawnPrefab, randomSpawn[i].myTransform, enemyShipData[i]));
                    }
                }
            }
        }
	}

    private Transform SpawnEnemy(GameObject prefab, Transform pos, MissionMap.EnemyShipData enemyData)
    {
        GameObject enemyClone = Instantiate(prefab, pos.position, pos.rotation) as GameObject;
        Enemy enemyScript = enemyClone.GetComponent<Enemy>();
        EnemyHealth enemyHealthScript = enemyClone.GetComponent<EnemyHealth>();
        // Ships that bring escorts spawn at 75% of their level.
        float potentialLevel = enemyData.Adds != null && enemyData.Adds.Length > 0 ? .75f : 1f;
        int clampedLevel = Mathf.Clamp((int)(enemyData.Level * potentialLevel), 1, 100);
        enemyScript.Level = clampedLevel;

        enemyScript.Name = enemyData.Name;
        enemyScript.ShipType = enemyData.ShipType;
        enemyScript.Faction = enemyData.Faction;

        Debug.Log("Combat level is: " + clampedLevel);
        Debug.Log("Dynamic difficulty is: " + Mathf.FloorToInt(Account.Instance.DynamicDifficulty));
        // Example: level 20 with escorts gives 15; dynamic difficulty 2.7 floors to 2 for combat
        // level 17, so attack 95 and speed 23.4, while health uses 15: 11 + 5.5×15 = 93.5, sails
        // 23.375.
        float combatLevel = clampedLevel + Mathf.FloorToInt(Account.Instance.DynamicDifficulty);
        float attack = 10 + 5 * combatLevel;
        float defense = 11 + (4 + .1f * clampedLevel) * clampedLevel;
        float speed = Mathf.Min((20.0f + 0.2f * combatLevel), 50.0f);

        enemyScript.Damage = attack;
        enemyHealthScript.StartHealth = defense;
        enemyHealthScript.StartSailIntegrity = defense / 4.0f;
        enemyScript.Speed = speed;
        return enemyClone.transform;
    }

    private Transform SpawnAdds(GameObject prefab, Transform spawn, MissionMap.EnemyShipData enemyData)
    {
        Vector2 randomPick = Random.insideUnitCircle;
        // Escorts appear at a random point up to 100 units from their ship's node on the
        // horizontal plane, facing the same way.
        GameObject enemyClone = Instantiate(prefab, spawn.position + new Vector3(randomPick.x * 100, 0.0f, randomPick.y * 100), spawn.rotation) as GameObject;
        Enemy enemyScript = enemyClone.GetComponent<Enemy>();
        EnemyHealth enemyHealthScript = enemyClone.GetComponent<EnemyHealth>();

        // Start calls this once per Adds entry after resetting addCounter, which keeps the index
        // within Adds.
        ShipType add = enemyData.Adds[addCounter];
        addCounter += 1;
        if (addLevel == -1)
        {
            // 40% of the ship's level, clamped 1 to 100: level 20 gives 8.
            addLevel = Mathf.Clamp((int)(enemyData.Level * .4f), 1, 100);
        }
        enemyScript.Level = addLevel;
        enemyScript.Name = string.Empty;
        enemyScript.ShipType = add;

        float combatLevel = addLevel + Mathf.FloorToInt(Account.Instance.DynamicDifficulty);
        float attack = 10 + 5 * combatLevel;
        // Same formulas as SpawnEnemy; at level 8 with no dynamic difficulty: attack 50, health 11
        // + 4.8×8 = 49.4, speed 21.6.
        float defense = 11 + (4 + .1f * addLevel) * addLevel;
        float speed = Mathf.Min((20.0f + 0.2f * combatLevel), 50.0f);

        enemyScript.Damage = attack;
        enemyHealthScript.StartHealth = defense;
        enemyHealthScript.StartSailIntegrity = defense / 4.0f;
        enemyScript.Speed = speed;
        return enemyClone.transform;
    }
}
