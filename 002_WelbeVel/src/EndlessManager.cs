/*
 * Runs an endless wave mode. The wave number and difficulty ramp are rebuilt from a saved
 * checkpoint, and each wave's enemy list is built by spending a weight budget. Enemies are spawned
 * in batches that refill as they die. Registering the player starts the first wave; kills drive
 * toward WaveFinished and player death toward WaveFailed. LoadNextWave and the emergency repair
 * event reset the scene, player, projectiles and enemies before starting a wave, and player health
 * modifiers persist in secure prefs.
 */
using UnityEngine;
using Newtonsoft.Json;
using WelbeVel.Serialize;
using System.Collections.Generic;
using WelbeVel.UI;
using WelbeVel.Endless;

public class EndlessManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so the most recently enabled manager is the one reachable here.
    /// </summary>
    public static EndlessManager Instance;

    //Used to determine the total weight of each more difficult wave
    //Weight is defined per current enemy
    [Header("Level Stats")]
    public float StartWeight;
    /// <summary>
    /// Added to the weight budget once per wave, and itself grows by ExponentialWeightIncrease each
    /// wave, so the budget rises quadratically.
    /// </summary>
    public float WeightIncreasePerLevel;
    public float ExponentialWeightIncrease;
    /// <summary>
    /// Added to statsModifier once per wave; SpawnEnemies scales damage, health and speed from that
    /// modifier.
    /// </summary>
    public int StatsIncreasePerLevel;

    [Header("Editor Testing")]
    public int TestWave;

    [Header("Resources")]
    public GameObject EnemyPrefab;

    [Header("Special Spawns")]
    [Tooltip("A boss will spawn after every X waves")]
    public int BossSpawnInterval;

    //Dynamic
    public List<EndlessEnemy> Enemies = new List<EndlessEnemy>();
    public List<Transform> Spawns = new List<Transform>();
    /// <summary>
    /// Queue of enemies still to spawn for the current wave; SpawnEnemies always takes from index
    /// 0.
    /// </summary>
    protected List<EndlessEnemy> timeline = new List<EndlessEnemy>();
    protected List<Transform> usedSpawns = new List<Transform>();

    /// <summary>
    /// The budget, its per-wave step and the stats multiplier are advanced together in SetWave and
    /// NextWave and must stay in step with wave.
    /// </summary>
    protected float curWeight;
    protected float weightIncrease;
    protected int wave;
    /// <summary>
    /// Count of spawned enemies still alive; SpawnEnemies tops it up to 5, and kills lower it.
    /// </summary>
    protected int enemyCounter;
    protected float statsModifier;
    protected Player player;
    protected bool usedRevive;
    /// <summary>
    /// Set on player death and cleared by StartWave; NextWave reads it to rebuild from the
    /// checkpoint instead of advancing.
    /// </summary>
    public bool Failed;
    protected Transform spawner;
    protected WaveStats currentWaveStats;
    protected WaveStats totalWaveStats;
    public HealthModifierSaveData PlayerHealth;

    public int CurrentWave { get { return wave; } }
    public WaveStats CurrentWaveStats { get { return currentWaveStats; } }
    public WaveStats TotalWaveStats { get { return totalWaveStats; } }

    protected virtual void OnEnable()
    {
        Instance = this;

        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
        EventManager.OnEmergencyRepairShip += EventManager_OnEmergencyRepairShip;

        // Restores health modifiers saved by WaveFinished, falling back to a fresh instance when
        // deserialization yields null.
        PlayerHealth = SerializeToString.JsonDeserializeFromString<HealthModifierSaveData>(SecurePlayerPrefs.GetString("EndlessHealthModifer", ""), TypeNameHandling.Auto) ?? new HealthModifierSaveData();
    }

    protected virtual void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
        EventManager.OnEmergencyRepairShip -= EventManager_OnEmergencyRepairShip;
    }

    protected virtual void Awake()
    {
        //Get wave settings
        SetWave();

        enemyCounter = 0;
        usedRevive = false;
        totalWaveStats = new WaveStats();

        //Revert back to default
        PlayerData.CurrentEnemy = null;
    }

    protected virtual void SetWave()
    {
        curWeight = StartWeight;
        weightIncrease = WeightIncreasePerLevel;
        statsModifier = 1;
        // The ramp is replayed step by step from wave 0. For example, StartWeight 10, increase 2,
        // exponential 1 and checkpoint 3 give curWeight 12, 15, 19 and weightIncrease 5.
        wave = SecurePlayerPrefs.GetInt("CurrentEndlessCheckpoint", 0);

        for (int i = 0; i < wave; i++)
        {
            curWeight += weightIncrease;
            weightIncrease += ExponentialWeightIncrease;
            statsModifier += StatsIncreasePerLevel;
        }
    }

    private void EventManager_OnEmergencyRepairShip()
    {
        LoadInScenes.Instance.ReloadAnimationScenes();
        ResetPlayer();
        ResetProjectiles();
        ClearEnemies();
        StartWave();
    }

    private void EventManager_OnWaveClearAnimationFinished()
    {
        MenuManager.Instance.OpenMenu("WaveComplete", true, true);
    }

    private void EventManager_OnWaveFailAnimationFinished()
    {
        MenuManager.Instance.OpenMenu("EndofEndless", true, true);
    }

    protected virtual void EventManager_OnPlayerKilled()
    {
        WaveFailed();
    }

    protected virtual void EventManager_OnEnemyKilled(Transform item)
    {
        // Clamped at zero so kills of enemies this manager did not count cannot drive the counter
        // negative.
        enemyCounter = Mathf.Max(0, enemyCounter - 1);
        currentWaveStats.Kills++;

        // The wave ends only when nothing is alive and nothing is left to spawn.
        if (enemyCounter <= 0 && timeline.Count == 0)
        {
            WaveFinished();
        }
        else
        {
            // Cancelling first keeps a single pending refill, so rapid kills restart the 2.5 to 5
            // second delay instead of stacking spawns.
            CancelInvoke("SpawnEnemies");
            Invoke("SpawnEnemies", Random.Range(2.5f, 5f));
        }

    }

    protected virtual void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item.GetComponent<Player>();
        // The player must be known before StartWave, which sets its health.
        StartWave();
    }

    public void LoadNextWave()
    {
        // Restores normal time before the new wave runs.
        Time.timeScale = 1;

        LoadInScenes.Instance.ReloadAnimationScenes();

        ResetPlayer();
        ResetProjectiles();
        // ClearEnemies empties the timeline and zeroes the counter, so StartWave can refill from
        // scratch.
        ClearEnemies();
        NextWave();
        StartWave();

        LostFocusHandler.PauseOnLostFocus = true;
    }

    private void NextWave()
    {
        if (Failed)
        {
            // After a failure, the wave and ramp are reloaded from the saved checkpoint rather
            // than advanced.
            SetWave();
            return;
        }

        curWeight += weightIncrease;
        weightIncrease += ExponentialWeightIncrease;
        statsModifier += StatsIncreasePerLevel;
        wave++;
    }

    protected void StartWave()
    {
        player.SetHealth(PlayerHealth);

        Failed = false;
        currentWaveStats = new WaveStats();

        timeline.Clear();

        FillTimeLine();

        SpawnEnemies();
        EventManager.WaveStart(wave);
    }

    protected virtual void FillTimeLine()
    {
        // The budget is truncated, so 12.7 spends as 12.
        int totalWeight = (int)curWeight;
        int highestEnemy = GetHighestPossibleEnemy();
        int iterator = highestEnemy;
        int maximumEnemiesPerWave = 5;
        int counter = 0;

        // The loop walks down from the strongest unlocked enemy, adding each that fits and
        // wrapping back to the top. With weights [1,3,5] and budget 12 it adds 5, 3 and 1, then 3,
        // reaching 0 with four entries.
        while (totalWeight > 0)
        {
            if (Enemies[iterator].Weight <= totalWeight)
            {
                timeline.Add(Enemies[iterator]);
                totalWeight -= Enemies[iterator].Weight;
                counter++;
            }

            iterator--;

            // Stops when even the cheapest enemy no longer fits, so leftover budget below
            // Enemies[0].Weight goes unspent.
            if (iterator < 0)
            {
                if(Enemies[0].Weight > totalWeight)
                {
                    break;
                }

                iterator = highestEnemy;
            }

            // No more than five regular enemies per wave, whatever budget remains.
            if(counter >= maximumEnemiesPerWave)
            {
                break;
            }
        }

        //Only add a Boss if we can add a higher level enemy
        if((wave + 1) % BossSpawnInterval == 0 && highestEnemy + 1 < Enemies.Count)
        {
            // The boss is the first enemy not yet unlocked by StartLevel, appended after the
            // regular entries, so it spawns last.
            timeline.Add(Enemies[highestEnemy + 1]);
        }
    }

    protected virtual void SpawnEnemies()
    {
        GameObject nodeNetworkGO = GameObject.FindGameObjectWithTag("EnemyNodeNetwork");

        // Without a node network there is nowhere to place enemies, and the timeline is left
        // untouched.
        if(nodeNetworkGO == null)
        {
            return;
        }

        NodeNetwork nodeNetwork = nodeNetworkGO.GetComponent<NodeNetwork>();

        // At most five enemies are alive at once; the rest wait in the timeline for later refills.
        while (enemyCounter < 5)
        {
            if(timeline.Count == 0)
            {
                break;
            }

            Transform target = nodeNetwork.Nodes[Random.Range(0, nodeNetwork.Nodes.Length)].myTransform;
            GameObject go = Instantiate(EnemyPrefab, target.position, target.rotation) as GameObject;

            Enemy enemy = go.GetComponent<Enemy>();
            EnemyHealth health = go.GetComponent<EnemyHealth>();
            EndlessEnemy endlessEnemy = timeline[0];

            // For example, statsModifier 4 and enemy modifier 2 give 8: damage 16, health 9.6,
            // sail integrity 2.4 and speed 21.6. Speed reaches its cap of 50 once the combined
            // value hits 150.
            float combinedStatsIncrease = statsModifier * endlessEnemy.StatsModifier;
            float combinedDamageIncrease = 2 * combinedStatsIncrease;
            float combinedHealthIncrease = 1.2f * combinedStatsIncrease;
            float combinedSpeedIncrease = Mathf.Min(20 + (0.2f * combinedStatsIncrease), 50);

            enemy.Level = (int)statsModifier;
            enemy.Damage = combinedDamageIncrease;
            health.StartHealth = combinedHealthIncrease;
            health.StartSailIntegrity = combinedHealthIncrease / 4;
            enemy.Speed = combinedSpeedIncrease;
            enemy.ShipType = endlessEnemy.Type;
            enemy.Name = string.Empty;
            timeline.RemoveAt(0);

            enemyCounter++;
        }
    }

    private void ClearEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        for (int i = 0; i < enemies.Length; i++)
        {
            Destroy(enemies[i]);
        }

        timeline.Clear();
        enemyCounter = 0;
    }

    public void ResetPlayer()
    {
        if(spawner == null)
        {
            // The spawner is looked up once and cached for later resets.
            spawner = FindObjectOfType<PlayerSpawner>().transform;
        }

        player.transform.position = spawner.localPosition;
        player.ResetSpeed();
        player.ShipInfo.ResetFlag();
        // Zeroing the input events stops the ship from keeping its last steering and throttle
        // across a reset.
        EventManager.UpdateSteeringInputChanged(0);
        EventManager.UpdateThrottleInputChanged(0);
    }

    private void ResetProjectiles()
    {
        Projectile[] objs = FindObjectsOfType<Projectile>();
        for(int i = 0; i < objs.Length; i++)
        {
            objs[i].DoSelfDestruct();
        }
    }

    public virtual void WaveFinished()
    {
        Debug.Log("Finished!");

        // Every fifth wave (indices 4, 9 and so on) calls Reset(true) on the health modifiers
        // before they are saved.
        if ((wave + 1) % 5 == 0)
        {
            PlayerHealth.Reset(true);
        }

        SecurePlayerPrefs.SetString("EndlessHealthModifer", SerializeToString.JsonSerializeToString(PlayerHealth, TypeNameHandling.Auto));

        EventManager.WaveClear(wave);
        EventManager.ShowVictoryAnimation(() =>
        {
            // The track moves to the next wave; a reward wave saves it once its reward is claimed.
            MenuManager.Instance.OpenMenu("EndlessComplete", true, true).MenuRect.GetComponentInChildren<EndlessRewardsUI>(true).SetWave(wave + 1, (wave + 1) % 5 == 0);
        });
    }

    [System.Serializable]
    public class EndlessEnemy
    {
        public ShipType Type;
        public int StartLevel;
        public int Weight = 1;
        public int StatsModifier = 1;
    }

    [System.Serializable]
    public class WaveStats
    {
        public int Kills;
        public int KillRewards;
        public int WaveRewardsSoft;
        public int WaveRewardsHard;
        public float ItemDropsSoft;
        public float ItemDropsHard;
    }

    protected virtual void WaveFailed()
    {
        Debug.Log("Failed!");
        // Setting this flag makes the next LoadNextWave rebuild from the checkpoint.
        Failed = true;
        EventManager.ShowDefeatAnimation(() =>
        {
            // The track and the saved checkpoint roll back to the last fifth wave reached.
            MenuManager.Instance.OpenMenu("EndlessComplete", true, true).MenuRect.GetComponentInChildren<EndlessRewardsUI>(true).ResetToCheckpoint(wave + 1, delegate { });
        });
    }

    private void FetchStats()
    {

    }

    protected int GetHighestPossibleEnemy()
    {
        // Scans from the end and returns the last index whose StartLevel is at most wave. With
        // StartLevels [0,3,6] and wave 4 it returns 1; if none match it falls back to 0.
        for (int i = Enemies.Count - 1; i > -1; i--)
        {
            if (Enemies[i].StartLevel <= wave)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Exposes the ramp settings so callers can compute weights outside this class.
    /// </summary>
    public void GetWeightValues(out float startWeight, out float weightIncreasePerLevel, out float exponentialWeightIncrease)
    {
        startWeight = StartWeight;
        weightIncreasePerLevel = WeightIncreasePerLevel;
        exponentialWeightIncrease = ExponentialWeightIncrease;
    }
}
