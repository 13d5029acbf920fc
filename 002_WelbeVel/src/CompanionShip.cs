/*
 * Runs an allied ship on top of the Enemy AI, registering it as a companion rather than an enemy.
 * Its health is mirrored into HealthsaveData on every hit and on death, so the owner's save keeps
 * it. Enemy registrations and kills are counted to stop repeated firing when none remain, and the
 * ship goes on the Ally layer.
 */
using UnityEngine;
using WelbeVel.Utility;

public class CompanionShip : Enemy
{
    /// <summary>
    /// Offset counter: from -1, two registrations bring it to 1 and one kill to 0, which stops the
    /// firing coroutine.
    /// </summary>
    int enemyCount = -1;

    #region Initialization

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
    }

    /// <summary>
    /// Does not call the base Start, so the hull is not spawned from ShipType here; SpawnCompanions
    /// calls SpawnShip instead.
    /// </summary>
    protected override void Start()
    {
        EventManager.RegisterCompanion(transform);
    }

    #endregion 

    #region Health
    /// <summary>
    /// Replaces Enemy death handling, so no affinity changes; a saved health of -1 keeps the
    /// companion inactive on the next SpawnCompanions.
    /// </summary>
    protected override void Health_OnDeath()
    {
        if (SelectedCircle != null)
            SelectedCircle.SetActive(false);
        if (HealthsaveData != null)
            HealthsaveData.Health = -1;
    }

    /// <summary>
    /// Stores the current health fraction after the base updates speed.
    /// </summary>
    protected override void OnTakenDamage(DamageInfo damageInfo)
    {
        base.OnTakenDamage(damageInfo);
        if (HealthsaveData != null)
            HealthsaveData.Health = Health.CurrentHealth01;
    }
    #endregion

    #region Coroutines

    private void EventManager_OnEnemyKilled(Transform enemy)
    {
        enemyCount--;
        if (enemyCount<=0)
            StopCoroutine("RepeatingFireCommand");
    }

    private void EventManager_OnRegisterEnemy(Transform enemy)
    {
        enemyCount++;
    }


    #endregion
    

    /// <summary>
    /// Takes StartHealth and rounded StartCrew from the EnemyShipData set in InitializeShip, so it
    /// must run after SpawnShip, as SpawnCompanions does.
    /// </summary>
    public override void SetHealth(HealthModifierSaveData healthData = null)
    {
        HealthsaveData = healthData;

        if (shipData != null)
        {
            Health h = GetComponent<Health>();
            h.StartHealth = shipData.Health;
            h.StartCrew = Mathf.RoundToInt(shipData.Crew);

            if (healthData != null)
            {
                h.ResetHealth(h.StartHealth * healthData.Health, shipData.Crew);
            }
            else
            {
                h.ResetHealth(h.StartHealth, shipData.Crew);
            }
        }
        else
        {
            Debug.LogError("Companion Ship: " + name + " failed to load EnemyShipData the health will not work proper on this object");
        }
    }

    protected override void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Ally"));
    }
}
