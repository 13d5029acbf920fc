/*
 * Runs a rescue encounter. Start copies settings from the current settlement rescue quest and
 * places a merchant with a beacon at a random clear spot, surrounded by frozen enemies. It then
 * registers the mission and opens with a dialogue. FixedUpdate waits for the player to come close,
 * then plays the conflict dialogue, unfreezes every NPC and hides the beacon; losing the
 * merchant's health fails the mission. Each enemy kill counts down, and the last one leads to the
 * end dialogue and then to victory, which raises quest progress. Dialogues pause time, and SetTime
 * resumes it.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Quests;
using WelbeVel.UI;

public class RescueMission : DynamicMission
{


    public GameObject merchantPrefab;
    public float maxRange;
    public float radius;
    public LayerMask mask;
    public GameObject enemyPrefab;
    public int enemyAmount;

    public GameObject beacon;

    private List<RescueMissionNPC> npcs;

    private Transform player;
    private Vector3 randomPosition;

    /// <summary>
    /// Enemies still to kill. It starts equal to enemyAmount and is lowered for enemies that could
    /// not be spawned.
    /// </summary>
    protected float currentEnemyAmount;

    SettlementRescueQuestData questData;

    GameObject rescueTarget;
    Health rescueTargetHealth;
    
    Vector3 merchantPosition;

    public DialogueData conflictDialogue;

    private SettlementRescueQuest settlementRescueQuest;
    float targetdistance;
    /// <summary>
    /// Set once the player first comes near the merchant; it gates the conflict dialogue and the
    /// failure check.
    /// </summary>
    bool doOnce;
    bool failed = false;

    protected override void Awake()
    {
        npcs = new List<RescueMissionNPC>();
        base.Awake();
        
    }

    protected override void Start()
    {
        PlayerSpawner = GetComponent<PlayerSpawner>().transform;
        questData = QuestManager.GetCurrentSettlementQuestData().QuestData as SettlementRescueQuestData;
        settlementRescueQuest = questData.SettlementQuestData as  SettlementRescueQuest;

        merchantPrefab = settlementRescueQuest.merchantPrefab;
        maxRange = settlementRescueQuest.maxRange;
        radius = settlementRescueQuest.radius;
        mask = settlementRescueQuest.mask;
        enemyPrefab = settlementRescueQuest.enemyPrefab;
        enemyAmount = settlementRescueQuest.enemyAmount;
        // Set before spawning, because spawning counts enemyAmount down to zero and lowers this
        // counter only for failures.
        currentEnemyAmount = enemyAmount;
        conflictDialogue = settlementRescueQuest.conflictDialogue;

        SpawnPickupPrefabs();
        string title = string.Empty;
        string description = string.Empty;
        Mission.MissionReward reward = new Mission.MissionReward();
        // Registers the mission with an empty title and description and the same empty reward in
        // all three reward slots.
        MissionEvents.RegisterMissionData(new Mission.MissionData(title, description, MissionNumber, reward, reward, reward));

        CurrentObjectiveIndex = 0;
        globalObjective = new GlobalMissionObjective(GlobalConditions);

        globalObjective.Begin();
        StartCurrentObjective();

        active = true;

        MissionEvents.MissionBegin();

        StartCoroutine("StartBeginDialogue");
    }

    IEnumerator StartBeginDialogue()
    {
        yield return new WaitForSeconds(2);
        StartDialogue();
    }



    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnEnemyKilled += EnemyKilled;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnEnemyKilled -= EnemyKilled;
    }


    private void StartDialogue()
    {
        if (questData != null)
        {
            Time.timeScale = 0;
            DialogueText.ShowDialogue(settlementRescueQuest.beginDialogue, null, SetTime);
        }
        
    }

    IEnumerator EndDialogue()
    {
        yield return new WaitForSeconds(2);

        if (questData != null)
        {
            Time.timeScale = 0;
            DialogueText.ShowDialogue(settlementRescueQuest.endDialogue, null, ShowVictory);
        }
        else
        {
            ShowVictory();
        }

    }

    protected virtual void EnemyKilled(Transform ship)
    {
        // A kill that finds the counter at 1 or below completes the mission. With 3 enemies, the
        // kills take it from 3 to 2 to 1, and the third kill completes.
        if (currentEnemyAmount <= 1)
        {
            MissionComplete();
        }
        else
        {
            currentEnemyAmount--;
        }


    }

    void FixedUpdate()
    {
        if (player == null)
        {
            player = GameObject.FindWithTag("Player").transform;
        }
        

        // Squared distance, so the 100000 threshold is a real radius of about 316 units around the
        // merchant.
        targetdistance = (player.position - merchantPosition).sqrMagnitude;

        if (!doOnce && targetdistance < 100000)
        {
            if (conflictDialogue != null)
            {
                Time.timeScale = 0;
                DialogueText.ShowDialogue(conflictDialogue, null, SetTime);
               
            }
            ActivateBehaviors();
            
            beacon.gameObject.SetActive(false);
            doOnce = true;
        }

        // Failure is checked only after the encounter has started, and the failed flag makes the
        // defeat animation play once.
        if (doOnce && !failed && rescueTargetHealth.CurrentHealth <= 0)
        {
            failed = true;
            EventManager.ShowDefeatAnimation(() => {
                MenuManager.Instance.OpenMenu(PlayerData.MissionFail, true, true);
            });
        }
    }





    /// <summary>
    /// Restores normal time; passed as the callback of the dialogues that paused the game.
    /// </summary>
    private void SetTime()
    {
        Time.timeScale = 1;
    }

    protected override void MissionComplete()
    {
        StartCoroutine("EndDialogue");
    }



    protected virtual void ShowVictory()
    {
        
        SetTime();
        // Raises the settlement quest's progress by one rescue.
        questData.CurrentAmount++;

        active = false;
        MissionEvents.MissionComplete();
        EventManager.ShowVictoryAnimation(() => {
            MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, false);
        });


    }





    public void SpawnPickupPrefabs()
    {
        enemyShipData = new MissionMap.EnemyShipData(this, true);
        // The spawned encounter is exposed as the current enemy through this ship data.
        PlayerData.CurrentEnemy = enemyShipData;

        var tries = 0;

        var done = false;
        // The merchant goes at a random point within ±maxRange that has at most one collider
        // within radius. After 100 rejected points it gives up, and nothing is spawned.
        while (!done)
        {

            randomPosition.x = UnityEngine.Random.Range(-maxRange, maxRange);
            randomPosition.y = 0;
            randomPosition.z = UnityEngine.Random.Range(-maxRange, maxRange);

            var colliders = Physics.OverlapSphere(randomPosition, radius);
            if (colliders.Length <= 1)
            {
                merchantPosition = randomPosition;

                var merchant = Instantiate(merchantPrefab, merchantPosition, merchantPrefab.transform.rotation);
                // The beacon field is replaced by the spawned instance, which FixedUpdate later
                // hides.
                beacon = Instantiate(beacon, merchantPosition, Quaternion.identity);
                // The RescueMissionNPC constructor disables the tree and freezes the ship until
                // ActivateBehaviors runs.
                var merchantInfo = new RescueMissionNPC(merchant.GetComponentInChildren<BehaviorTree>(), merchant.gameObject.GetComponent<Enemy>());
                npcs.Add(merchantInfo);

                rescueTarget = merchant;
                rescueTargetHealth = rescueTarget.GetComponent<Health>();

                Debug.Log("spawned");

                int spawnTries = 0;

                // Each enemy is placed within ±radius of the merchant, on a spot with at most one
                // collider and a squared distance over 2000 (about 44.7 units) from it. After 100
                // consecutive misses that enemy is skipped, both counters drop and the try count
                // restarts.
                while (enemyAmount > 0)
                {
                    randomPosition.x = UnityEngine.Random.Range(merchantPosition.x - radius, merchantPosition.x + radius);
                    randomPosition.y = 0;
                    randomPosition.z = UnityEngine.Random.Range(merchantPosition.z - radius, merchantPosition.z + radius);
                    var cols = Physics.OverlapSphere(randomPosition, radius);
                    var dis = (merchantPosition - randomPosition).sqrMagnitude;
                    if (cols.Length <= 1 && dis > 2000)
                    {
                        var enemy = SpawnEnemy(enemyPrefab, randomPosition);

                        var npcInfo = new RescueMissionNPC(enemy.GetComponentInChildren<BehaviorTree>(), enemy.gameObject.GetComponent<Enemy>());
                        npcs.Add(npcInfo);
                        enemyAmount--;

                    }
                    else
                    {
                        spawnTries++;
                        if (spawnTries == 100)
                        {
                            enemyAmount--;
                            currentEnemyAmount--;
                            spawnTries = 0;
                            Debug.Log("couldn't spawn enemy");
                        }
                    }
                }

                done = true;
            }
            else
            {
                tries++;
                if (tries == 100)
                {
                    done = true;
                    Debug.Log("not possible to spawn");
                }
            }

        }

    }
    private void ActivateBehaviors()
    {
        // Covers the merchant as well as every enemy, since all of them were added to npcs.
        foreach (RescueMissionNPC npc in npcs)
        {
            npc.EnableBehavior();
            npc.ContinueNPC();
        }
    }

    private void SetUI()
    {
    }


}
