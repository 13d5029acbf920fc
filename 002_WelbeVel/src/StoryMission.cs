/*
 * Sets up a story mission's enemies from the level in PlayerData.CurrentEnemy, building a fallback
 * from the current story quest's required level when none was set. OnEnable activates the dynamic
 * destructibles and writes damage, health, sail integrity, speed and level onto each. Start makes
 * the destroy-targets objective require exactly those destructibles. Awake must run before
 * OnEnable so the stored enemy data is used instead of the fallback.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Quests;

public class StoryMission : Mission
{
    /// <summary>
    /// Scene objects the mission activates and scales; they also become the only target set of the
    /// kill objective.
    /// </summary>
    public MissionDestructibles DynamicDestructibles;

    public NodeNetwork spawnNetwork;
    public Transform PlayerSpawner;

    public Transform SpawnParent;

    GameObject spawnPrefab;
    MissionMap.EnemyShipData enemyShipData;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (enemyShipData == null)
        {
            Debug.LogError("Enemy ship data is null, creating new one");
            // The fallback is written back into PlayerData.CurrentEnemy so later readers see the
            // same data.
            enemyShipData = new MissionMap.EnemyShipData(Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex].LevelRequired, false);
            PlayerData.CurrentEnemy = enemyShipData;
        }

        if (DynamicDestructibles != null)
        {
            DynamicDestructibles.SetDestructibles();
            SetEnemyValues(DynamicDestructibles.DestructibleItems);
        }
        
    }

    protected override void OnDisable()
    {
        base.OnDisable();

    }

    protected void Awake()
    {
        enemyShipData = PlayerData.CurrentEnemy;
    }

    protected override void Start()
    {
        ObjectiveConditionData killObjective = null;
        // If several DestroyTargets conditions exist, the last one found is used.
        for (int i = 0; i < Objectives.Count; i++)
        {
            for (int j = 0; j < Objectives[i].ObjectiveConditionData.Count; j++)
            {
                if (Objectives[i].ObjectiveConditionData[j].ConditionType == ConditionType.DestroyTargets)
                {
                    killObjective = Objectives[i].ObjectiveConditionData[j];
                }
            }
        }
        if (killObjective != null)
        {
            // DynamicDestructibles must be set whenever such a condition exists, since its items
            // are counted here.
            killObjective.RequiredTargets = (uint)DynamicDestructibles.DestructibleItems.Length;
            killObjective.Destructibles = new MissionDestructibles[] { DynamicDestructibles };
        }
        
        base.Start();
    }

    public void SetEnemyValues(Transform[] enemies)
    {
        Enemy enemyScript;
        GroundEnemy groundEnemy;
        Health enemyHealthScript;
        int enemyCount = enemies.Length;
        // HPRatio weakens enemies in story quests 2 to 9; any other quest keeps 1.
        float HPRatio = 1.0f;

        StoryQuestID id = Singleton<Database>.Instance.StoryQuestline.StoryQuestLineProperties[Account.Instance.CurrentStoryQuestIndex].ID;
        if (id == StoryQuestID.StoryQuest2)
        {
            HPRatio = 0.25f;
        }
        if (id == StoryQuestID.StoryQuest3)
        {
            HPRatio = 0.25f;
        }
        if (id == StoryQuestID.StoryQuest4)
        {
            HPRatio = 0.25f;
        }
        if (id == StoryQuestID.StoryQuest5)
        {
            HPRatio = 0.4f;
        }
        if (id == StoryQuestID.StoryQuest6)
        {
            HPRatio = 0.55f;
        }
        if (id == StoryQuestID.StoryQuest7)
        {
            HPRatio = 0.5f;
        }
        if (id == StoryQuestID.StoryQuest8)
        {
            HPRatio = 0.5f;
        }
        if (id == StoryQuestID.StoryQuest9)
        {
            HPRatio = 0.75f;
        }
        float levelReqRatio = 0.5f;

        // Example: level 30 halves to 15; in quest 5 (ratio 0.4) attack = 85 × 0.4 = 34, health =
        // 93.5 × 0.8 = 74.8, sails 18.7, speed 23.
        int clampedLevel = Mathf.Clamp((int)(enemyShipData.Level * levelReqRatio), 1, 100);
        float attack = (10 + 5 * clampedLevel) * HPRatio;
        float defense = (11 + (4 + .1f * clampedLevel) * clampedLevel) * (HPRatio*2.0f);
        float speed = 20.0f + 0.2f * clampedLevel;
        for (int i = 0; i < enemyCount; i++)
        {
            enemyScript = enemies[i].GetComponent<Enemy>();
            // Every item needs a Health component; an Enemy or GroundEnemy, if present, also gets
            // level, damage and speed.
            enemyHealthScript = enemies[i].GetComponent<Health>();
            enemyHealthScript.StartHealth = defense;
            enemyHealthScript.StartSailIntegrity = defense / 4.0f;

            if (enemyScript != null)
            {
                enemyScript.Level = clampedLevel;
                enemyScript.Damage = attack;

                enemyScript.Speed = speed;
            }
            else
            {
                groundEnemy = enemies[i].GetComponent<GroundEnemy>();
                if (groundEnemy)
                {
                    groundEnemy.Level = clampedLevel;
                    groundEnemy.Damage = attack;
                    groundEnemy.Speed = speed;
                }
            }            
        }
    }
}
