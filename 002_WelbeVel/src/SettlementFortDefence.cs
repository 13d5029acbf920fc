/*
 * Runs a fort-defence settlement quest as a series of waves on top of EndlessManager. Registering
 * the player shows the start dialogue, and each click on the dialogue sets the wave's enemy count
 * to the wave number and calls NextStep. NextStep starts, refills or finishes the waves.
 * SpawnEnemies turns the timeline into ships that follow FortAlly, and each kill lowers
 * enemyCounter. Clearing it advances fortCurrentWave and reopens the dialogue five seconds later.
 * Losing an ally fails the mission, while passing the last wave completes the quest and opens the
 * MissionComplete menu.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.UI;
using WelbeVel.Quests;
using DG.Tweening;
using System.Linq.Expressions;
using System.Linq;

public class SettlementFortDefence : EndlessManager
{
    public GameObject FortAlly;
    /// <summary>
    /// Ships spawned per wave; set to the wave number on each dialogue click, so wave 3 spawns 3
    /// ships.
    /// </summary>
    int enemiesPerWave = 1;

    SettlementFortDefenceQuestData questData;
    public Text WaveNumber;
    /// <summary>
    /// One-based wave counter shown against fortMaxWaves; after the last wave is cleared it exceeds
    /// fortMaxWaves, which NextStep reads as the end.
    /// </summary>
    int fortCurrentWave;
    int fortMaxWaves;

    [Header("Dialogue")]
    public GameObject DialogueObject;
    public Text TextField;
    [TermsPopup]
    public string StartText;
    [TermsPopup]
    public string NewWaveText1;
    [TermsPopup]
    public string NewWaveText2;
    [TermsPopup]
    public string EndText;
    public AudioClip CheerAudio;

    public void OnClickDialogue()
    {
        // Must come before NextStep, since FillTimeLine and SpawnEnemies both read enemiesPerWave.
        enemiesPerWave = fortCurrentWave;
        NextStep();
        DialogueObject.SetActive(false);
    }

    protected override void Awake()
    {
        Quest QuestData = QuestManager.GetCurrentSettlementQuestData();
        if (QuestData != null)
        {
            questData = QuestData.QuestData as SettlementFortDefenceQuestData;
        }

        fortCurrentWave = 1;
        // The current settlement quest must carry SettlementFortDefenceQuestData holding a
        // SettlementFortDefenceQuest, as both are read here directly.
        fortMaxWaves = (questData.SettlementQuestData as SettlementFortDefenceQuest).NumberOfWaves;
        WaveNumber.text = string.Format("{0}/{1}", fortCurrentWave, fortMaxWaves);

        base.Awake();
    }

    protected override void OnEnable()
    {
        // These overrides do not call base, so only these four events are subscribed, and
        // OnDisable must remove the same four.
        Instance = this;
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
        EventManager.OnAllyKilled += EventManager_OnAllyKilled;
    }
    protected override void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
        EventManager.OnAllyKilled -= EventManager_OnAllyKilled;
    }

    protected override void SetWave()
    {
        curWeight = StartWeight;
        weightIncrease = WeightIncreasePerLevel;
        statsModifier = 1.0f;
        // Example at account level 2: weight becomes StartWeight + 2×WeightIncreasePerLevel +
        // ExponentialWeightIncrease, and statsModifier becomes 1 + 2×StatsIncreasePerLevel.
        for (int i = 0; i < Account.Instance.Level; i++)
        {
            curWeight += weightIncrease;
            weightIncrease += ExponentialWeightIncrease;
            statsModifier += StatsIncreasePerLevel;
        }
    }

    public override void WaveFinished()
    {
        // Counts one unit of quest progress; while the quest's target is not reached, the base
        // LoadNextWave continues play.
        questData.CurrentAmount++;
        if (!questData.IsQuestIsComplete(questData.QuestOwner))
        {
            LoadNextWave();
        }
        else
        {
            questData.UpdateQuest(questData.LocationID);
            // Restores normal time scale before the victory animation and menu.
            Time.timeScale = 1;

            PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(questData, fortMaxWaves);
            EventManager.ShowVictoryAnimation(() => MenuManager.Instance.OpenMenu("MissionComplete", true, true));
        }


    }

    protected override void WaveFailed()
    {
        // Failed keeps the defeat sequence from showing twice, for example when several allies
        // die.
        if (Failed)
        {
            return;
        }
        Failed = true;
        EventManager.ShowDefeatAnimation(() => MenuManager.Instance.OpenMenu("MissionFail", true, true));
    }

    protected override void FillTimeLine()
    {
        Dictionary<EndlessEnemy, int> enemyDict = new Dictionary<EndlessEnemy, int>();
        int level = Account.Instance.Level;
        // Only enemies unlocked at the account's level take part, weighted by Weight;
        // Dictionary.Add throws if Enemies lists the same entry twice.
        foreach (EndlessEnemy potential in Enemies)
        {
            if (potential.StartLevel <= level)
            {
                enemyDict.Add(potential, potential.Weight);
            }
        }

        // Each draw uses the same unchanged weights, so one enemy type can fill a whole wave.
        for (int i = 0; i < enemiesPerWave; i++)
        {
            EndlessEnemy enemy = WeightedRandomizer.From(enemyDict).TakeOne();
            timeline.Add(enemy);
        }
    }

    protected void EventManager_OnAllyKilled(Transform item)
    {
        if (Failed)
        {
            return;
        }
        WaveFailed();
    }

    protected override void EventManager_OnEnemyKilled(Transform item)
    {
        // Clamped at zero so extra kill events cannot push the counter negative.
        enemyCounter = Mathf.Max(0, enemyCounter - 1);
        currentWaveStats.Kills++;

        if (enemyCounter <= 0) //wave cleared >> next round
        {
            fortCurrentWave++;

            Singleton<AudioManager>.Instance.PlayOneShot(CheerAudio, 1, SoundType.Voice);
            // The dialogue returns only after five seconds; the next wave begins when the player
            // clicks it, not here.
            DOVirtual.DelayedCall(5, () =>
            {
                DialogueObject.SetActive(true);
                // Past the last wave the end text is shown, and the next click leads through
                // NextStep to WaveFinished.
                if (fortCurrentWave > fortMaxWaves)
                {
                    TextField.text = ScriptLocalization.Get(EndText);
                }
                else
                {
                    // Chooses either new-wave text with about even odds.
                    var textOption = UnityEngine.Random.Range(0f, 1.0f);
                    if (textOption > 0.5f)
                    {
                        TextField.text = ScriptLocalization.Get(NewWaveText1);
                    }
                    else
                    {
                        TextField.text = ScriptLocalization.Get(NewWaveText2);
                    }
                }
            });
        }
    }

    protected override void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item.GetComponent<Player>();
        DialogueObject.SetActive(true);
        TextField.text = ScriptLocalization.Get(StartText);
    }

    protected virtual void NextStep()
    {
        // The first click finds no wave stats yet, so the base StartWave begins play.
        if (currentWaveStats == null)
        {
            StartWave();
        }
        else
        {
            if (fortCurrentWave > fortMaxWaves)
            {
                WaveFinished();
            }
            else
            {
                // Cancels any pending spawn before scheduling a new one 2.5 to 5 seconds out.
                CancelInvoke("SpawnEnemies");
                FillTimeLine();
                Invoke("SpawnEnemies", UnityEngine.Random.Range(2.5f, 5f));
                WaveNumber.text = string.Format("{0}/{1}", fortCurrentWave, fortMaxWaves);
            }
        }
    }


    protected override void SpawnEnemies()
    {
        GameObject enemyNodeNetwork = GameObject.FindGameObjectWithTag("EnemyNodeNetwork");
        if (enemyNodeNetwork == null)
        {
            return;
        }
        NodeNetwork network = enemyNodeNetwork.GetComponent<NodeNetwork>();

        // Spawns until enemyCounter reaches enemiesPerWave or the timeline runs out; kills lower
        // enemyCounter, so only the gap is filled.
        while (enemyCounter < enemiesPerWave)
        {
            if (timeline.Count == 0)
            {
                // Time's up for creating random enemies for this wave
                break;
            }
            // Places the ship at a random NavMesh point around the player, with 500 passed as the
            // range.
            Vector3 good = MissionMap.MapLocationCustomScenes.GetRandomNavMeshLocation(player.transform.position, 500, true);

            GameObject obj = Instantiate(EnemyPrefab, good, Quaternion.identity);
            Enemy enemyScript = obj.GetComponent<Enemy>();
            EnemyHealth enemyHealthScript = obj.GetComponent<EnemyHealth>();

            EndlessEnemy endlessEnemy = timeline[0];

            // Example with statsModifier 1.5 and an enemy modifier of 1: attack 3, health 1.8,
            // sails 0.45, speed 20.3 (capped at 50).
            float stats = statsModifier * endlessEnemy.StatsModifier;
            float attack = 2 * stats;
            float defense = 1.2f * stats;
            float speed = Mathf.Min((20.0f + 0.2f * stats), 50.0f);

            // Level is the truncated statsModifier, so 1.5 gives level 1.
            enemyScript.Level = (int)statsModifier;
            enemyScript.Damage = attack;
            enemyHealthScript.StartHealth = defense;
            enemyHealthScript.StartSailIntegrity = defense / 4.0f;
            enemyScript.Speed = speed;
            enemyScript.ShipType = endlessEnemy.Type;
            enemyScript.Name = string.Empty;
            if (questData != null)
            {
                enemyScript.Faction = questData.EnemyFaction;
            }

            timeline.Remove(endlessEnemy);
            // Points the behaviour tree's FollowTarget variable at FortAlly; the prefab needs a
            // BehaviorTree child with that variable.
            BehaviorDesigner.Runtime.SharedGameObject shared = (BehaviorDesigner.Runtime.SharedGameObject)obj.GetComponentInChildren<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("FollowTarget");
            shared.Value = FortAlly;
            
            enemyCounter++;
        }
    }
}
