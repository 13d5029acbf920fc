/*
 * Builds a randomized collection mission. Start rolls the pickup count, a crew-or-cargo variant,
 * the spawn range and the enemy count, then scatters pickups with guards around them. Each physics
 * tick then points the UI at the nearest pickup, shows a whirlpool marker and a collect button by
 * distance, and fills a hold-to-collect bar that resets when the player takes damage. The variant
 * stored in iconIndex picks the prefab, the opening dialogue, the sounds and the reward that
 * MissionComplete grants.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.UI;

public class RandomPickupMission : PickupMission
{
    /// <summary>
    /// Integer bounds are both inclusive because Start adds 1 to the maximum for the exclusive int
    /// Random.Range; with 4 and 6 the count is 4, 5 or 6.
    /// </summary>
    public int minimumPickupAmount = 4;
    public int maximumPickupAmount = 6;
    public float minimumRange = 500;
    public float maximumRange = 700;
    /// <summary>
    /// Radius of the overlap sphere that SpawnPickupPrefabs uses to reject a spawn point.
    /// </summary>
    public float collideRadius = 35;

    public GameObject pickupPrefab;
    public GameObject rescuePrefab;

    public DialogueData beginDialogueCargo;
    public DialogueData beginDialogueCrew;
    private DialogueData beginDialogue;
    public int maximumEnemyAmount = 4;
    public int minimumEnemyAmount = 0;
    /// <summary>
    /// Lumber quantity in each reward stack; the cargo reward adds one stack per pickup, so 5
    /// pickups give five stacks of 10.
    /// </summary>
    public int amountLumberPerCargo = 10;

    private QuestTimer questTimer;

    protected override void Awake()
    {
        questTimer = FindObjectOfType<QuestTimer>();
        base.Awake();
    }

    protected override void OnDisable()
    {
        // Clears the quest timer's wait time when the mission object is disabled.
        questTimer.SetWaitTime(0);
        base.OnDisable();
    }

    protected override void Start()
    {
        //generate a whirlpool
        whirlpool = Instantiate(whirlpool, playerPos, Quaternion.identity);
        whirlpoolTransform = whirlpool.transform;
        // The marker tweens from normalScale up to this scale over one second each time a pickup
        // comes into range.
        whirlpoolScale = new Vector3(30, 1, 30);
        normalScale = new Vector3(1, 1, 1);
        whirlpool.SetActive(false);
        found = false;


        pickupAmount = UnityEngine.Random.Range(minimumPickupAmount, maximumPickupAmount + 1);
        // Int Range(0, 2) yields only 0 or 1, so one of the two branches always sets
        // beginDialogue: 1 is cargo and 0 is crew.
        iconIndex = UnityEngine.Random.Range(0, 2);
        if (iconIndex == 1)
        {
            // Only slot 0 of pickupPrefabs is replaced; spawning later draws randomly from the
            // whole array.
            pickupPrefabs[0] = pickupPrefab;
            beginDialogue = beginDialogueCargo; 
        }
        else if (iconIndex == 0)
        {
            pickupPrefabs[0] = rescuePrefab;
            beginDialogue = beginDialogueCrew;
        }

        maxRange = UnityEngine.Random.Range(minimumRange, maximumRange);
        radius = collideRadius;

        // The collect bar takes 5 seconds of holding to fill.
        secondsToCollect = 5;

        enemyAmount = UnityEngine.Random.Range(minimumEnemyAmount, maximumEnemyAmount + 1);

        SpawnPickupPrefabs();

        // SpawnPickupPrefabs lowers pickupAmount for every pickup it could not place, so this
        // keeps the remaining-target count equal to what was really spawned.
        pickupTargetsCount = pickupAmount;
        globalObjective = new GlobalMissionObjective(GlobalConditions);

        globalObjective.Begin();
        StartCurrentObjective();

        active = true;

        // Started by name, so the coroutine that runs is the override below.
        StartCoroutine("StartBeginDialogue");

    }

    protected override IEnumerator StartBeginDialogue()
    {
        yield return new WaitForSeconds(2);

        if (beginDialogue != null)
        {
            // Time is frozen while the opening dialogue is shown, and SetTime is handed over as
            // the dialogue's callback.
            Time.timeScale = 0;
            DialogueText.ShowDialogue(beginDialogue, null, SetTime);
        }

    }

    protected override void MissionComplete()
    {
        
        // The crew variant grants 5 crew per pickup (6 pickups give 30) and shows victory after
        // 1.5 seconds. The cargo variant adds lumber stacks to the enemy ship data that
        // SpawnPickupPrefabs stored, then shows the loot.
        if (iconIndex == 0)
        {
           
            var crew = pickupAmount * 5;
            Singleton<Account>.Instance.CurrentShipSaveData.AddCrew(crew);
            EventManager.PlayerCrewChanged();
            
            DOVirtual.DelayedCall(1.5f, () =>
            {
                ShowVictory();
            });

        }
        else if (iconIndex == 1)
        {
            var inventory = new InventoryItem[pickupAmount];
            for (var i = 0; i < pickupAmount; i++)
            {
                
                inventory[i] = new InventoryItem(ItemType.Lumber, amountLumberPerCargo);
            }
            PlayerData.CurrentEnemy.AddCargo(inventory);
            DOVirtual.DelayedCall(1.5f, () =>
            {
                EventManager.ShowLoot();
            });

        }

    }

    protected override void FixedUpdate()
    {


        if (UIBehaviour != null)
        {
            if (pickupTargetsCount > 0)
            {

                // CheckTargetsDistance picks the target and also updates shortestDistance, which
                // both thresholds below read.
                UIBehaviour.Target = CheckTargetsDistance();


                // The found flag makes the marker tween and the sound play once per approach
                // instead of every tick. A distance of exactly 20000 neither shows nor hides the
                // marker.
                if (shortestDistance < 20000 && !found)
                {
                    whirlpoolTransform.position = UIBehaviour.Target.position;
                    whirlpoolTransform.localScale = normalScale;
                    whirlpool.SetActive(true);
                    whirlpoolTransform.DOScale(whirlpoolScale, 1);
                    found = true;
                    if (iconIndex == 0)
                        Singleton<AudioManager>.Instance.PlayOneShot(foundCrew, 1f, SoundType.FX);
                    else if (iconIndex == 1)
                        Singleton<AudioManager>.Instance.PlayOneShot(foundLoot, 1f, SoundType.FX);

                }
                if (shortestDistance > 20000)
                {
                    whirlpool.SetActive(false);
                    found = false;

                }



                // The collect button is shown only within 2000. Moving outside that range also
                // cancels any collection in progress.
                if (shortestDistance < 2000f)
                {

                    UIBehaviour.ShowButton();


                }
                else
                {
                    UIBehaviour.HideButton();
                    collecting = false;
                }

            }
            else
            {
                UIBehaviour.HideButton();

            }

        }

        if (collecting)
        {
            // Any drop in health below prevHealth resets the bar and aborts the collection for
            // this tick.
            if (playerHealth.CurrentHealth < prevHealth)
            {
                UILoadingImage.fillAmount = 0;
                collecting = false;
                return;
            }
            // Fill is elapsed time over secondsToCollect; 2.5 seconds after collectingStart the
            // bar is at 0.5.
            UILoadingImage.fillAmount = (Time.time - collectingStart) / secondsToCollect;

            if (UILoadingImage.fillAmount >= 1f)
            {
                Pickup();
            }
        }
    }

    /// <summary>
    /// Consumes the nearest target. Clearing found and shortestDistanceTarget lets the next
    /// FixedUpdate pick the next pickup and show its marker. Once the count reaches 0, FixedUpdate
    /// only hides the button.
    /// </summary>
    public void Pickup()
    {
        splash.transform.position = shortestDistanceTarget.transform.position;
        splash.Play();
        UIBehaviour.AddCurrentPickupAmount(1);
        pickupTargets.Remove(shortestDistanceTarget);
        pickupTargetsCount--;
        shortestDistanceTarget.SetActive(false);
        shortestDistanceTarget = null;
        collecting = false;
        found = false;

        if (iconIndex == 0)
            Singleton<AudioManager>.Instance.PlayOneShot(collectCrew, 1f, SoundType.FX);
        else if (iconIndex == 1)
            Singleton<AudioManager>.Instance.PlayOneShot(collectLoot, 1f, SoundType.FX);

    }

    public override void SpawnPickupPrefabs()
    {
        // Requires a PlayerSpawner component on this same object.
        PlayerSpawner = GetComponent<PlayerSpawner>().transform;
        pickupTargets = new List<GameObject>();
        collecting = false;
        
        if (player == null)
        {
            player = GameObject.FindWithTag("Player").transform;
        }
        playerHealth = player.GetComponent<PlayerHealth>();
        //find object to show it
        PickupMissionUIBehaviour[] pickups = Resources.FindObjectsOfTypeAll<PickupMissionUIBehaviour>();

        if (pickups.Length > 0)
        {
            UIBehaviour = pickups[0];
            UILoadingImage = UIBehaviour.loadingImage;
            UIBehaviour.player = player;
            UIBehaviour.LoadCollect += OnLoadCollect;

            SetUI();
        }
        else
        {
            Debug.Log("no UI found");
        }


        enemyShipData = new MissionMap.EnemyShipData(this, true);
        // The cargo reward is added to this same data object when the mission completes.
        PlayerData.CurrentEnemy = enemyShipData;

        // Each candidate point is random within a square of ±maxRange on the XZ plane at y 0. It
        // is accepted when the overlap sphere hits at most one collider.
        for (var i = 0; i < pickupAmount; i++)
        {
            var done = false;
            var tries = 0;
            while (!done)
            {


                randomPosition.x = UnityEngine.Random.Range(-maxRange, maxRange);
                randomPosition.y = 0;
                randomPosition.z = UnityEngine.Random.Range(-maxRange, maxRange);

                var cols = Physics.OverlapSphere(randomPosition, radius);
                if (cols.Length <= 1)
                {
                    var prefab = pickupPrefabs[UnityEngine.Random.Range(0, pickupPrefabs.Length)];
                    var pickup = Instantiate(prefab, randomPosition, prefab.transform.rotation);
                    pickupTargets.Add(pickup);
                    Debug.Log("spawned");

                    // Each placed pickup gets one guard while enemies remain, or two while the
                    // remaining enemy count is above pickupAmount. With 5 enemies and 4 pickups,
                    // the first pickup gets 2 and the other three get 1 each.
                    if (enemyAmount > 0)
                    {

                        var amount = 1;

                        if (enemyAmount > pickupAmount)
                        {
                            amount = 2;
                        }

                        for (var o = 0; o < amount; o++)
                        {
                            var enemy = SpawnEnemy(enemyPrefab, randomPosition);

                            // The guard's behaviour tree variable ProtectObject is set to the
                            // pickup it spawned beside.
                            var target = (SharedGameObject)enemy.GetComponentInChildren<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("ProtectObject");
                            target.Value = pickup;

                            enemyAmount--;

                        }
                    }
                    done = true;

                }
                else
                {
                    tries++;
                    // After the eleventh rejected point this pickup is dropped, and pickupAmount
                    // and the UI total are lowered to match.
                    if (tries > 10)
                    {
                        done = true;
                        Debug.Log("spawning failed.");
                        pickupAmount--;
                        UIBehaviour.SetTotalPickupAmount(pickupAmount);
                    }
                    else
                    {
                        Debug.Log("cannot instantiate. try " + tries + " of 10.");
                        Debug.Log("colliders amount: " + cols.Length);
                    }
                }

            }
        }
        // The count comes from the objects actually placed, not from the rolled amount.
        pickupTargetsCount = pickupTargets.Count;

    }
}
