/*
 * Spawns a floating status widget under spawnParent for each enemy, ally or companion registered
 * through EventManager, and once a second restacks those widgets so the nearest unit draws on top.
 * Register events add a SpawnedEnemy entry pairing the unit's transform with its
 * EnemyStatusFollow, and kill events drop it. The sorting coroutine does nothing until it has the
 * player transform, which comes from the register-player event or from polling
 * EventManager.RequestPlayer. Event subscriptions last from Awake to OnDestroy; the coroutine runs
 * only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StatusUISpawner : MonoBehaviour 
{
    [SerializeField]
    private GameObject enemyStatusUI;

    [SerializeField]
    private GameObject allyStatusUI;

    [SerializeField]
    private RectTransform spawnParent;

    private Transform player;

    private bool playerInit;

    private List<SpawnedEnemy> spawnedEnemies = new List<SpawnedEnemy>();

    private WaitForSeconds updateRate = new WaitForSeconds(1f);

    private IEnumerator updateCoroutine;

    private void Awake()
    {
        EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
        EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
        EventManager.OnRegisterCompanion += EventManager_OnRegisterAlly;
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;

        EventManager.OnCompanionKilled += EventManager_RemoveStatusUI;
        EventManager.OnAllyKilled += EventManager_RemoveStatusUI;
        EventManager.OnEnemyKilled += EventManager_RemoveStatusUI;

        playerInit = false;
    }

    private void OnDestroy()
    {
        EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
        EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
        EventManager.OnRegisterCompanion -= EventManager_OnRegisterAlly;
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;

        EventManager.OnCompanionKilled -= EventManager_RemoveStatusUI;
        EventManager.OnAllyKilled -= EventManager_RemoveStatusUI;
        EventManager.OnEnemyKilled -= EventManager_RemoveStatusUI;

        StopAllCoroutines();
    }

    private void OnEnable()
    {
        StartCoroutine(updateCoroutine = UpdateCoroutine());
    }

    protected void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator UpdateCoroutine()
    {
        // Polls for the player on every pass until one is found; once playerInit is set, this
        // block is skipped.
        if (!playerInit && player == null)
        {
            player = EventManager.RequestPlayer();

            if (player != null)
            {
                playerInit = true;
            }
        }

        if (playerInit)
        {
            int count = spawnedEnemies.Count;

            for (int i = 0; i < count; i++)
            {
                // Squared distance avoids a square root and gives the same ordering as true
                // distance.
                spawnedEnemies[i].Distance = Vector3.SqrMagnitude(spawnedEnemies[i].Transform.position - player.position);
            }

            // Sorted farthest first, so the farthest widget gets sibling index 0 and draws first,
            // and later, nearer widgets draw over it.
            spawnedEnemies = spawnedEnemies.OrderByDescending(x => x.Distance).ToList();

            for (int i = 0; i < count; i++)
            {
                if (spawnedEnemies[i].Status != null)
                    spawnedEnemies[i].Status.transform.SetSiblingIndex(i);
            }
        }

        yield return updateRate;

        // Starts a fresh copy of itself instead of looping; updateCoroutine always points at the
        // newest run, and OnDisable's StopAllCoroutines ends the chain.
        StartCoroutine(updateCoroutine = UpdateCoroutine());
    }

    private void EventManager_OnRegisterEnemy(Transform enemy)
    {
        // A transform that is already listed is ignored, so repeated register events never spawn a
        // second widget.
        if (spawnedEnemies.FindIndex(x => x.Transform == enemy) != -1) return;

        GameObject enemyStatus = Instantiate(enemyStatusUI, spawnParent, false);
        EnemyStatusFollow follow = enemyStatus.GetComponent<EnemyStatusFollow>();

        follow.SetTarget(enemy);

        spawnedEnemies.Add(new SpawnedEnemy(enemy, follow));
    }

    private void EventManager_OnRegisterAlly(Transform ally)
    {
        if (spawnedEnemies.FindIndex(x => x.Transform == ally) != -1) return;

        GameObject allyStatus = Instantiate(allyStatusUI, spawnParent, false);
        // Ally and companion widgets use the same EnemyStatusFollow component and the same list as
        // enemies, so they are sorted together.
        EnemyStatusFollow follow = allyStatus.GetComponent<EnemyStatusFollow>();

        follow.SetTarget(ally);

        spawnedEnemies.Add(new SpawnedEnemy(ally, follow));
    }

    private void EventManager_RemoveStatusUI(Transform ally)
    {
        int index = spawnedEnemies.FindIndex(x => x.Transform == ally);

        if (index != -1)
        {
            // Only the list entry is removed, which stops the widget from being restacked; this
            // method does not touch the widget's GameObject.
            spawnedEnemies.RemoveAt(index);
        }
    }

    private void EventManager_OnRegisterPlayer(Transform _player)
    {
        player = _player;
        // Setting playerInit here stops the coroutine's polling for the player.
        playerInit = true;
    }

    /// <summary>
    /// Mutable entry, so the coroutine can write Distance in place before sorting.
    /// </summary>
    private class SpawnedEnemy
    {
        public Transform Transform;
        public EnemyStatusFollow Status;
        public float Distance;

        public SpawnedEnemy(Transform transform, EnemyStatusFollow status)
        {
            Transform = transform;
            Status = status;
        }
    }
}
