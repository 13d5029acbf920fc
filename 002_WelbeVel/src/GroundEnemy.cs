/*
 * Drives an enemy ship. On Start it can register with EventManager, sets up health and builds its
 * guns from shipData. Each fireable it adds is also kept in enemyFireables, and the cone handlers
 * index that list by the count of fireables, so the two have to line up. While the player is
 * inside a firing cone it fires once and then every half second, and death stops the firing and
 * hides every gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;

public class GroundEnemy : CharacterShip
{
    public int Level;
    public string Name;
    public bool LocalisedName;
    public float Damage;
    public ShipObject shipData;

    [Header("Enemy Helpers")]
    public GameObject SelectedCircle;

    protected float difficultyModifier = 1.0f;
    private List<EnemyFireable> enemyFireables = new List<EnemyFireable>();

    [SerializeField]
    protected bool registerOnStart = true;

    protected override void Start()
    {
        base.Start();

        if(registerOnStart)
            EventManager.RegisterEnemy(_transform);

        InitHealth(0, 0);
        InitializeShip(shipData);
    }    

    /// <summary>
    /// dir is cast to a SlotType. Targeting is switched off on every fireable, then, if alive, it
    /// fires at once and starts the repeat. The coroutine is started by name so
    /// StopCoroutine(string) can end it.
    /// </summary>
    public virtual void OnPlayerEnteredCone(int dir)
    {
        SlotType slotType = (SlotType)dir;

        for(int i = 0, c = fireables.Length; i < c; i++)
        {
            enemyFireables[i].SetTarget(false);
        }

        if(health.IsAlive())
        {
            FireCommand(slotType);
            StartCoroutine("RepeatingFireCommand");
        }
    }

    public void OnPlayerExitedCone()
    {
        StopCoroutine("RepeatingFireCommand");

        for(int i = 0, c = fireables.Length; i < c; i++)
        {
            enemyFireables[i].SetTarget(true);
        }
    }

    /// <summary>
    /// Fires at lastDir every 0.5 s, not at the slot passed to OnPlayerEnteredCone, reusing one
    /// wait object.
    /// </summary>
    IEnumerator RepeatingFireCommand()
    {
        WaitForSeconds waitForSeconds = new WaitForSeconds(0.5f);
        while(true)
        {
            yield return waitForSeconds;
            FireCommand(lastDir);
        }
    }

    /// <summary>
    /// On death, disables every fireable and deactivates each of its guns, after stopping the
    /// repeat.
    /// </summary>
    protected override void OnTakenDamage(DamageInfo damageInfo)
    {
        base.OnTakenDamage(damageInfo);

        if(!health.IsAlive())
        {
            StopCoroutine("RepeatingFireCommand");

            for(int i = 0, c = fireables.Length; i < c; i++)
            {
                fireables[i].enabled = false;

                for(int gi = 0, gc = fireables[i].Guns.Count; gi < gc; gi++)
                {
                    fireables[i].Guns[gi].gameObject.SetActive(false);
                }
            }
        }
    }

    protected override void InitHealth(float amount, float crew)
    {
        base.InitHealth(amount, crew);
        health.OnDeath += Health_OnDeath;
    }

    private void Health_OnDeath()
    {
        if(SelectedCircle != null)
        {
            SelectedCircle.SetActive(false);
        }
    }

    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        GameObject prefab = null;

        if(belowDeck)
        {
            prefab = Singleton<Database>.Instance.GetGun("HullCannon").Prefab;
        }
        else
        {
            prefab = Singleton<Database>.Instance.GetGun("DeckCannon").Prefab;
        }

        return prefab;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType type = ProjectileType.Cannonball;
        return type;
    }

    /// <summary>
    /// Total Damage is split across the guns and fire rate grows with the count: 4 guns and Damage
    /// 20 give 5 damage each, fireRate 2.5 + 4 * 0.5 = 4.5 and range 400.
    /// </summary>
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        damage = (Damage) / gunCount;
        fireRate = 2.5f + gunCount * 0.5f;
        range = 400;
    }

    /// <summary>
    /// Needs at least two sail animators: the first lowers above speed 2 and the second above speed
    /// 10.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if(ShipInfo != null)
        {
            ShipInfo.SailAnim[0].SetBool("LowerSails", (Mathf.Abs(Speed) > 2.0f));
            ShipInfo.SailAnim[1].SetBool("LowerSails", (Mathf.Abs(Speed) > 10.0f));
        }
    }

    protected override void InstantiateShip(GameObject ship)
    {

    }

    protected override void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Guns"));
    }

    protected override Fireable AddFireableComponent()
    {
        EnemyFireable fireable = gameObject.AddComponent<EnemyFireable>();
        enemyFireables.Add(fireable);
        return fireable;
    }

    /// <summary>
    /// Registers only when Start skipped it, so it cannot register twice this way.
    /// </summary>
    public void ManuallyRegisterEnemy()
    {
        if(!registerOnStart)
            EventManager.RegisterEnemy(_transform);
    }
}
