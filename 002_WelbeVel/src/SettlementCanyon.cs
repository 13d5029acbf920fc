/*
 * Runs a settlement canyon fight against the quest's enemy faction. Start regenerates health for
 * the enemy ships already in the scene, then spawns more at random network nodes until there are
 * as many as the quest amount. Each kill raises quest progress. When the quest reports complete, a
 * new enemy ship data is stored and victory shows after 2.5 seconds; player death shows defeat.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;


public class SettlementCanyon : Mission
{
    public GameObject EnemyPrefab;
    private SettlementCanyonQuestData questData;
    private Factions EnemyFaction;
    private int EnemiesLeft;

    private void Awake()
    {
        questData = QuestManager.GetCurrentSettlementQuestData().QuestData as SettlementCanyonQuestData;
        EnemyFaction = questData.EnemyFaction;
        if (PlayerData.CurrentEnemy != null)
        {
            // Existing enemy data, if there is any, is flagged to ignore death.
            PlayerData.CurrentEnemy.IgnoreDeath = true;
        }
    }


    protected override void MissionComplete()
    {

        base.MissionComplete();
    }



    protected override void Start()
    {
        // Every active enemy CharacterShip gets its own generated stats, scaled by DynamicDifficulty.
        var enemyShips = FindObjectsOfType<CharacterShip>().ToList();
        foreach(CharacterShip enemyShip in enemyShips)
        {
            // Player-controlled ships and ships carrying AllyHealth are left untouched.
            if (enemyShip.IsPlayerController || enemyShip.GetComponent<AllyHealth>() != null)
                continue;
            var data = MissionMap.MissionMapShipData.GenerateShip(EnemyFaction);
            var stats = data.CalcShipStats(Singleton<Account>.Instance.DynamicDifficulty);
            enemyShip.GetComponent<Health>().StartHealth = stats.Health;
            enemyShip.GetComponent<Health>().ResetHealth();
        }
        // Counts the same ships the loop changed. SpawnEnemies adds the Amount minus this count;
        // with Amount 8 and 3 ships in the scene it spawns 5, and none when the scene already has
        // at least Amount.
        EnemiesLeft = enemyShips.FindAll(x => !x.IsPlayerController && x.GetComponent<AllyHealth>() == null).Count;
        SpawnEnemies();
    }


    protected override void OnEnable()
    {
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
    }

    protected override void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
    }

    protected virtual void EventManager_OnPlayerKilled()
    {
        EventManager.ShowDefeatAnimation(() => {
            WelbeVel.UI.MenuManager.Instance.OpenMenu("MissionFail", true, true);
        });
    }

    protected virtual void EventManager_OnEnemyKilled(Transform item)
    {
        questData.CurrentAmount++;
        Debug.Log("Enemy Killed");
        if (questData.IsQuestIsComplete(questData.QuestOwner))
        {
            // Progress is clamped to the target, and the new enemy data gets half of Amount
            // rounded down, so 5 gives 2.
            questData.CurrentAmount = questData.Amount;
            PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(questData, Mathf.FloorToInt(questData.Amount / 2));
            PlayerData.CurrentEnemy.IgnoreDeath = true;

            DOVirtual.DelayedCall(2.5f, () =>
            {
                EventManager.ShowVictoryAnimation(() => {
                    WelbeVel.UI.MenuManager.Instance.OpenMenu("MissionComplete", true, true);
                });
            });
        }
    }

    protected virtual void SpawnEnemies()
    {
        NodeNetwork network = FindObjectOfType<NodeNetwork>();

        // Without a NodeNetwork in the scene no extra enemies are spawned.
        if (network == null)
            return;


        var networkScript = network.GetComponent<NodeNetwork>();
        var level = Singleton<Account>.Instance.Level;

        for (int i = 0; i < questData.Amount - EnemiesLeft; i++)
        {
            // Each new enemy takes the position and rotation of a randomly chosen node.
            var patrol_Node = networkScript.Nodes[Random.Range(0, networkScript.Nodes.Length)].myTransform;

            var data = MissionMap.MissionMapShipData.GenerateShip(EnemyFaction);

           
            GameObject enemy = Instantiate(EnemyPrefab, patrol_Node.position, patrol_Node.rotation);

            Enemy enemyScript = enemy.GetComponent<Enemy>();

            // Health and damage come from stats scaled by the account's DynamicDifficulty; level,
            // faction and ship type come from the generated data.
            var stats = data.CalcShipStats(Singleton<Account>.Instance.DynamicDifficulty);
            enemyScript.GetComponent<Health>().StartHealth = stats.Health;
            enemyScript.GetComponent<Health>().ResetHealth();

            enemyScript.Level = data.Level;
            enemyScript.Faction = data.Faction;
            enemyScript.ShipType = data.ShipType;
            enemyScript.Damage = stats.Damage;
            enemyScript.Name = string.Empty;
            
                
            
        }
    }

}
