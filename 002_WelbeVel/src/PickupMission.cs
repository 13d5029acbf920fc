/*
 * Runs a pickup-collection mission. Start loads the quest settings, scatters pickups at random
 * free spots around the origin with guarding enemies, then repeats Mission's setup and schedules
 * an opening dialogue. FixedUpdate tracks the nearest remaining pickup by squared distance and
 * shows a whirlpool marker and a collect button as the player gets close. While the player
 * collects, it fills a progress bar, and taking damage resets it. Collected pickups are written
 * back to the quest data's CurrentAmount, and MissionComplete delays victory behind an optional
 * end dialogue, pausing time while each dialogue is shown.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;
using BehaviorDesigner.Runtime;
using System.Collections;
using WelbeVel.Quests;


public class PickupMission : DynamicMission
{
    public GameObject[] pickupPrefabs;
	public int pickupAmount;
    public int iconIndex;
	public float maxRange;
	public float radius;
	public LayerMask mask;
	public float secondsToCollect;
    public GameObject enemyPrefab;
    public int enemyAmount;
    public GameObject whirlpool;
    public ParticleSystem splash;
    public AudioClip foundCrew;
    public AudioClip foundLoot;
    public AudioClip collectCrew;
    public AudioClip collectLoot;
    public AudioClip collectingSound;
    
    /// <summary>
    /// Found in SpawnPickupPrefabs; if no PickupMissionUIBehaviour exists it stays null, which
    /// turns off the distance checks in FixedUpdate.
    /// </summary>
    protected PickupMissionUIBehaviour UIBehaviour;
    protected Image UILoadingImage;
    protected Transform player;
    protected Vector3 playerPos;
    protected Health playerHealth;
    /// <summary>
    /// Health at the moment collecting started; any drop below it cancels the collection.
    /// </summary>
    protected float prevHealth;
    protected Vector3 randomPosition;

    protected List<GameObject> pickupTargets;
    /// <summary>
    /// Number of uncollected pickups, kept equal to pickupTargets.Count; CheckTargetsDistance loops
    /// up to this bound.
    /// </summary>
    protected int pickupTargetsCount;
    protected GameObject shortestDistanceTarget;
    /// <summary>
    /// Squared distance to the nearest pickup, as set by CheckTargetsDistance.
    /// </summary>
    protected float shortestDistance;
    /// <summary>
    /// True while the whirlpool is shown for the current nearest pickup, so it is not re-placed and
    /// its sound is not replayed every step.
    /// </summary>
    protected bool found;
    protected bool collecting;
    protected float collectingStart;
    protected SettlementCollectQuestData questData;
    protected Transform whirlpoolTransform;
    protected Vector3 whirlpoolScale;
    protected Vector3 normalScale;
    protected Vector3 rotateDirection;
    protected SettlementCollectQuest settlementCollectQuest;

    protected override void Awake()
    {
        // The splash field is replaced by its instance, so later Play and Stop calls act on the
        // scene copy.
        splash = Instantiate(splash, player);
        splash.Stop();

        rotateDirection = new Vector3(0.0f,0.0f, 1.0f);

        base.Awake();
    }

    /// <summary>
    /// Replaces Mission.Start without calling it: the quest values must be copied and the pickups
    /// spawned before the shared setup below, which is repeated here.
    /// </summary>
    protected override void Start()
    {
        whirlpool = Instantiate(whirlpool, playerPos, Quaternion.identity);
        whirlpoolTransform = whirlpool.transform;
        whirlpoolScale = new Vector3(60, 1, 60);
        normalScale = new Vector3(1, 1, 1);
        whirlpool.SetActive(false);
        found = false;

        questData = QuestManager.GetCurrentSettlementQuestData().QuestData as SettlementCollectQuestData;
        settlementCollectQuest = questData.SettlementQuestData as SettlementCollectQuest;

        // Quest settings overwrite any values set in the Inspector.
        pickupPrefabs = settlementCollectQuest.pickupPrefabs;
        pickupAmount = settlementCollectQuest.pickupAmount;
        iconIndex = settlementCollectQuest.iconIndex;
        maxRange = settlementCollectQuest.maxRange;
        radius = settlementCollectQuest.radius;
        secondsToCollect = settlementCollectQuest.secondsToCollect;
        mask = settlementCollectQuest.mask;
        enemyPrefab = settlementCollectQuest.enemyPrefab;
        enemyAmount = (int)questData.CurrentEnemyAmount;

        SpawnPickupPrefabs();
        // Matches the spawned count. Example: pickupAmount 5 with 2 already collected spawns 3; if
        // one spawn fails, pickupAmount drops to 4, and 4 - 2 = 2 equals the two pickups placed.
        pickupTargetsCount = pickupAmount - (int)questData.CurrentAmount;
        // Starts the counter at what earlier runs already collected, so the label reads, for
        // example, 2/4.
        UIBehaviour.AddCurrentPickupAmount((int)questData.CurrentAmount);

        string title = string.Empty;
        string description = string.Empty;

        Mission.MissionReward defaultReward = new Mission.MissionReward();
        MissionEvents.RegisterMissionData(new Mission.MissionData(title, description, MissionNumber, defaultReward, defaultReward, defaultReward));

        CurrentObjectiveIndex = 0;
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        globalObjective.Begin();
        StartCurrentObjective();
        active = true;
        MissionEvents.MissionBegin();

        // Started by name, so the coroutine method must keep exactly this name.
        StartCoroutine("StartBeginDialogue");
    }

    protected virtual IEnumerator StartBeginDialogue()
    {
        // WaitForSeconds runs on scaled time. The dialogue then pauses the game, and SetTime,
        // passed as its callback, puts timeScale back to 1.
        yield return new WaitForSeconds(2.0f);
        if (settlementCollectQuest.beginDialogue != null)
        {
            Time.timeScale = 0;
            WelbeVel.UI.DialogueText.ShowDialogue(settlementCollectQuest.beginDialogue, null, SetTime);
        }
    }

    /// <summary>
    /// Overrides without calling base, so active stays true until ShowVictory runs, which happens
    /// after the end dialogue when there is one.
    /// </summary>
    protected override void MissionComplete()
    {
        if (settlementCollectQuest.endDialogue != null)
        { 
        StartCoroutine("ShowEndDialogue");
        }
        else
        {
            ShowVictory();
        }
    }

    protected virtual IEnumerator ShowEndDialogue()
    {
        yield return new WaitForSeconds(2.0f);
        Time.timeScale = 0;
        // ShowVictory is the dialogue's callback, and it restores timeScale itself.
        WelbeVel.UI.DialogueText.ShowDialogue(settlementCollectQuest.endDialogue, null, ShowVictory);
    }

    /// <summary>
    /// Also reached directly when there is no end dialogue; SetTime then simply leaves timeScale at
    /// 1.
    /// </summary>
    protected virtual void ShowVictory()
    {
        SetTime();
        active = false;
        MissionEvents.MissionComplete();
        EventManager.ShowVictoryAnimation(() =>
        {
            WelbeVel.UI.MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, false);
        });
    }

    protected virtual void FixedUpdate()
    {
        if (UIBehaviour != null)
        {
            if (pickupTargetsCount > 0)
            {
                // Called only while pickups remain, because CheckTargetsDistance dereferences the
                // nearest target and would fail on an empty list.
                UIBehaviour.Target = CheckTargetsDistance();

                // Both thresholds are squared distances: 20000 is about 141 units, and the 2000
                // below is about 45 units. A value of exactly 20000 hits neither branch, so the
                // marker keeps its last state.
                if (shortestDistance < 20000 && !found)
                {
                    whirlpoolTransform.position = UIBehaviour.Target.position;
                    whirlpoolTransform.localScale = normalScale;
                    whirlpool.SetActive(true);
                    // DOTween grows the marker from unit scale to 60 x 60 over one second.
                    whirlpoolTransform.DOScale(whirlpoolScale, 1);
                    found = true;
                    // Icon index 0 plays the crew sounds and 1 the loot sounds; any other index
                    // plays nothing.
                    if (iconIndex == 0)
                    {
                        AudioManager.Instance.PlayOneShot(foundCrew, 1.0f, SoundType.FX, 1.0f);
                    }
                    else if (iconIndex == 1)
                    {
                        AudioManager.Instance.PlayOneShot(foundLoot, 1.0f, SoundType.FX, 1.0f);
                    }                    
                }
                else if (shortestDistance > 20000)
                {
                    whirlpool.SetActive(false);
                    found = false;
                }
                if (shortestDistance < 2000)
                {
                    UIBehaviour.ShowButton();
                }
                else
                {
                    UIBehaviour.HideButton();
                    // Walking out of range cancels a collection in progress.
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
            // Compared against the health recorded in OnLoadCollect, so any hit during collection
            // empties the bar and the player must press again.
            if (playerHealth.CurrentHealth < prevHealth)
            {
                UILoadingImage.fillAmount = 0;
                collecting = false;
                return;
            }
           
            // Example: secondsToCollect 3 with 1.5 seconds elapsed gives 0.5. Image clamps
            // fillAmount to 0..1, so the check below triggers once the full duration has passed.
            UILoadingImage.fillAmount = (Time.time - collectingStart) / secondsToCollect;

            if (UILoadingImage.fillAmount >= 1)
            {
                // The splash plays where the pickup was, and the pickup is then hidden rather than
                // destroyed.
                splash.transform.position = shortestDistanceTarget.transform.position;
                splash.Play();
                UIBehaviour.AddCurrentPickupAmount(1);
                // Written to the shared quest data so a later run spawns only the remainder.
                questData.CurrentAmount += 1;
                // Keeps the list and the count in step so the nearest-search bound stays valid;
                // clearing found lets the whirlpool move to the next pickup.
                pickupTargets.Remove(shortestDistanceTarget);
                pickupTargetsCount -= 1;
                shortestDistanceTarget.SetActive(false);
                shortestDistanceTarget = null;
                collecting = false;
                found = false;
                if (iconIndex == 0)
                {
                    AudioManager.Instance.PlayOneShot(collectCrew, 1.0f, SoundType.FX, 1.0f);
                }
                else if (iconIndex == 1)
                {
                    AudioManager.Instance.PlayOneShot(collectLoot, 1.0f, SoundType.FX, 1.0f);
                }
            }
        }
    }

	public int GetPickupAmountLeft()
	{
		return pickupTargetsCount;
	}

	/// <summary>
	/// Linear scan for the nearest pickup by squared distance, which avoids a square root. It uses
	/// local positions, and the pickups are instantiated without a parent, so theirs equal world
	/// positions.
	/// </summary>
	protected Transform CheckTargetsDistance()
	{
		shortestDistanceTarget = null;
		shortestDistance = 0;

		playerPos.x = player.localPosition.x;
        playerPos.y = player.localPosition.y;
        playerPos.z = player.localPosition.z;

		for (int i = 0; i < pickupTargetsCount; i++)
		{
            float distanceSqr = (playerPos - pickupTargets[i].transform.localPosition).sqrMagnitude;

            // The null test makes the first pickup the initial best, since shortestDistance starts
            // at 0.
            if (shortestDistanceTarget == null || distanceSqr < shortestDistance)
			{
				shortestDistanceTarget = pickupTargets[i];
				shortestDistance = distanceSqr;
			}
		}

		return shortestDistanceTarget.transform;
	}

	/// <summary>
	/// Finds the player and the UI, then places the remaining pickups; Start has already read
	/// questData, which must be set before this runs.
	/// </summary>
	public virtual void SpawnPickupPrefabs()
	{
		PlayerSpawner = GetComponent<PlayerSpawner>().transform;

		pickupTargets = new List<GameObject>();
		collecting = false;

		if (player == null)
			player = GameObject.FindWithTag("Player").transform;

		playerHealth = player.GetComponent<PlayerHealth>();

		// FindObjectsOfTypeAll also returns inactive objects, which is why SetUI switches the
		// first one on.
		var uiBehaviours = Resources.FindObjectsOfTypeAll<PickupMissionUIBehaviour>();
		if (uiBehaviours.Length > 0)
		{
			UIBehaviour = uiBehaviours[0];
			UILoadingImage = UIBehaviour.loadingImage;
			UIBehaviour.player = player;
			UIBehaviour.LoadCollect += OnLoadCollect;
			SetUI();
		}
		else
			Debug.Log("no UI found");

		enemyShipData = new MissionMap.EnemyShipData(this, true);
		PlayerData.CurrentEnemy = enemyShipData;

		// How many remain from earlier runs. It is fixed before the loop, so failed spawns lower
		// pickupAmount but not the number of attempts.
		float spawnCount = pickupAmount - questData.CurrentAmount;
		for (int i = 0; i < spawnCount; i++)
        {
            bool next = false;
            int failedTry = 0;
            while (!next)
            {
                // x and z are drawn uniformly in [-maxRange, maxRange] on the y = 0 plane.
                randomPosition.x = Random.Range(-maxRange, maxRange);
                randomPosition.y = 0;
                randomPosition.z = Random.Range(-maxRange, maxRange);
			    
                //check if the position is free
                Collider[] list = Physics.OverlapSphere(randomPosition, radius);
            
                // A spot is accepted when at most one collider overlaps the sphere of the given
                // radius.
                if (list.Length <= 1)
                {
                    // Integer Random.Range excludes the upper bound, so every prefab index can be
                    // picked and none past the end.
                    GameObject randomPrefab = pickupPrefabs[Random.Range(0, pickupPrefabs.Length)];
                    GameObject pickupPrefab = Instantiate(randomPrefab, randomPosition, randomPrefab.transform.rotation);
                    pickupTargets.Add(pickupPrefab);
                    Debug.Log("spawned");
                    if (enemyAmount > 0)
                    {
                        // Two guards per pickup while more enemies remain than pickupAmount,
                        // otherwise one, until enemyAmount runs out. Example: 7 enemies and 3
                        // pickups give 2, 2, then 1, leaving 2 unspawned.
                        int enemiesToSpawn = 1;
                        if (enemyAmount > pickupAmount)
                        {
                            enemiesToSpawn = 2;
                        }
                        for (int j = 0; j < enemiesToSpawn; j++)
                        {
                            Transform enemy = SpawnEnemy(enemyPrefab, randomPosition);
                            // Points the enemy's behaviour tree variable ProtectObject at this
                            // pickup.
                            SharedGameObject enemyPickup = (SharedGameObject)enemy.GetComponentInChildren<BehaviorTree>().GetVariable("ProtectObject");
                            enemyPickup.Value = pickupPrefab;
                            enemyAmount--;
                        }
                    }

                    next = true;
                }
                else
                {
                    failedTry += 1;
                    // Gives up on this pickup after the eleventh failed check and lowers the total
                    // shown in the UI.
                    if (failedTry > 10)
                    {
                        next = true;
                        Debug.Log("spawning failed.");
                        pickupAmount--;
                        UIBehaviour.SetTotalPickupAmount(pickupAmount);
                    }
                    else
                    {
                        Debug.Log("cannot instantiate. try "+ failedTry +" of 10.");
                        Debug.Log("colliders amount: "+ list.Length);
                    }                    
                }
            }
		}
        // Start later overwrites this with an equal value.
        pickupTargetsCount = pickupTargets.Count;
    }

    protected void SetTime()
    {
        Time.timeScale = 1;
    }

    protected void SetUI()
	{
		UIBehaviour.gameObject.SetActive(true);
		UIBehaviour.SetTotalPickupAmount(pickupAmount);
		UIBehaviour.SetIcon(iconIndex);
	}

	/// <summary>
	/// Presses while already collecting are ignored, so the timer and the health baseline are not
	/// restarted.
	/// </summary>
	protected void OnLoadCollect()
	{
		if (!collecting)
        {
            AudioManager.Instance.PlayOneShot(collectingSound, 1.0f, SoundType.FX, 1.0f);
            prevHealth = playerHealth.CurrentHealth;
			collectingStart = Time.time;
			collecting = true;
		}
		Debug.Log("loading");
	}
}
