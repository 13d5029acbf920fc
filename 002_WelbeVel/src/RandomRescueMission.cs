/*
 * Replaces RescueMission's quest-driven setup with random values: range, enemy-placement radius
 * and enemy count are rolled and the encounter is spawned, without calling the base Start. Victory
 * pays 10 crew per rolled enemy, optionally after an end dialogue.
 */
using System;
using DG.Tweening;
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;

public class RandomRescueMission : RescueMission {
    private int totalEnemyAmount;
    private QuestTimer questTimer;

    public float minimumRange = 500;
    public float maximumRange = 700;
    public float minimumRadius = 50;
    public float maximumRadius = 150;
    public int minimumEnemyAmount = 2;
    public int maximumEnemyAmount = 6;

    public DialogueData endDialogue;

    protected override void Awake()
    {
        questTimer = FindObjectOfType<QuestTimer>();
        base.Awake();
    }

    protected override void OnDisable()
    {
        questTimer.SetWaitTime(0);
        base.OnDisable();
    }

    protected override void Start() {
        PlayerSpawner = GetComponent<PlayerSpawner>().transform;

        maxRange = UnityEngine.Random.Range(minimumRange, maximumRange);
        radius = UnityEngine.Random.Range(minimumRadius, maximumRadius);
        enemyAmount = UnityEngine.Random.Range(minimumEnemyAmount, maximumEnemyAmount + 1);
        currentEnemyAmount = enemyAmount;

        // Snapshot taken before SpawnPickupPrefabs counts enemyAmount down to zero. The reward
        // uses the rolled count, so 4 enemies give 40 crew.
        totalEnemyAmount = enemyAmount;
        SpawnPickupPrefabs();
    }

    protected override void ShowVictory()
    {
        if (endDialogue != null)
        {
            Time.timeScale = 0;
            // DOVirtual.DelayedCall ignores time scale by default, so this still fires one second
            // later while the game is paused.
            DOVirtual.DelayedCall(1, () => {
                DialogueText.ShowDialogue(endDialogue, null, SetCrew);
            });
        }
        else
        {
          
            SetCrew();
        }

    }

    private void SetCrew()
    {
        // Time resumes before the reward because this also runs as the dialogue's closing
        // callback.
        Time.timeScale = 1;
        var crew = totalEnemyAmount * 10;
        Singleton<Account>.Instance.CurrentShipSaveData.AddCrew(crew);
        EventManager.PlayerCrewChanged();
        DOVirtual.DelayedCall(1.5f, () =>
        {
            ShowVictoryAnimation();
        });

    }

    private void ShowVictoryAnimation()
    {
        //show victory

        active = false;


        EventManager.ShowVictoryAnimation(() => {
            MenuManager.Instance.OpenMenu(PlayerData.MissionCompleteMenu, true, false);
        });

        
    }
}
