/*
 * Runs an AI-controlled ship. Start spawns the hull using the ShipType name as database id, points
 * the behavior tree's Target at the object tagged Player and registers with EventManager.
 * Initialization reads enemy and player ship data, uses EnemyFireable components and splits damage
 * over the gun count. While the player is in a firing cone a coroutine fires every half second; it
 * stops when the player leaves the cone or the ship dies. Death grants faction affinity.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;
using WelbeVel.Utility;

public class Enemy : EnemyShip
{
    public bool IsBoss;
    public ShipType ShipType;
    public int Level;
    public string Name;
    public bool LocalisedName;

    /// <summary>
    /// Read from ShipObject.EnemyData in InitializeShip.
    /// </summary>
    protected EnemyShipData shipData;
    protected PlayerShipData playerData;

    protected BehaviorTree bt;

    [Header("Enemy Helpers")]
    public GameObject SelectedCircle;

    protected bool beingBoarded;

    protected float difficultyModifier = 1;
    [Space]
    public float Damage = 1;
    public float ReloadModfier = 1;
    public float MortarDamage = 1;
    public float ExplosiveCrateDamage = 1;

    public EnemyShipData ShipData
    {
        get { return shipData; }
    }

    protected virtual bool registerOnStart {
        get {
            return true;
        }
    }

    protected BehaviorTree behaviorTree
    {
        get
        {
            if (bt == null)
                bt = GetComponentInChildren<BehaviorTree>();
            return bt;
        }
    }

    /// <summary>
    /// Filled by AddFireableComponent in creation order; the cone handlers index it by the length
    /// of fireables, so every fireable must come from that method.
    /// </summary>
    protected  List<EnemyFireable> enemyFireables = new List<EnemyFireable>();

    public bool AffectsAffinity = true;

    #region Initialization

    protected override void Start()
    {
        base.Start();

        SpawnShip(ShipType.ToString());
        SharedGameObject tmp = new SharedGameObject();
        tmp.Value = GameObject.FindGameObjectWithTag("Player");
        if (behaviorTree != null)
            behaviorTree.SetVariable("Target", tmp);
        if (registerOnStart)
            EventManager.RegisterEnemy(transform);
    }

    /// <summary>
    /// Ship data is read and health events attached before the base builds guns; sails are colored
    /// for the Faction once ShipInfo is known.
    /// </summary>
    protected override void InitializeShip(ShipObject obj)
    {
        shipData = obj.EnemyData as EnemyShipData;
        playerData = obj.ShipData as PlayerShipData;
        InitHealth(0, 0);

        base.InitializeShip(obj);

        if (ShipInfo != null)
            ShipInfo.SetSails(Faction);
    }

    protected override void OnPaused(bool state)
    {
        base.OnPaused(state);
        if (behaviorTree != null)
            behaviorTree.enabled = !state;
    }
    #endregion
    #region Controller

    /// <summary>
    /// Clears horizontal velocity but keeps vertical; on deactivation, speed and throttle are also
    /// zeroed, and the agent is stopped only when it is on a NavMesh.
    /// </summary>
    public virtual void SetAIActive(bool value)
    {
        behaviorTree.enabled = value;
        var vel = Rigidbody.velocity;
        vel.x = 0;
        vel.z = 0;
        Rigidbody.velocity = vel;

        disableInput = value;

        if (Navigator.isOnNavMesh)
            Navigator.isStopped = !value;
        if (!value)
        {
            currentSpeed = 0;
            throttleInput = 0;
        }
    }

    /// <summary>
    /// The int is cast to SlotType; all fireables have targeting reset first, then a ship that is
    /// alive and not boardable fires at once and keeps firing through the coroutine.
    /// </summary>
    public virtual void OnPlayerEnteredCone(int dir)
    {
        SlotType type = (SlotType)dir;
        int s = fireables.Length;
        for (int i = 0; i < s; i++)
        {
            enemyFireables[i].SetTarget(false);
        }
        if (!canBeBoarded)
        {
            if (health.IsAlive())
            {
                FireCommand(type);
                StartCoroutine("RepeatingFireCommand");
            }
        }
    }

    public virtual void OnPlayerExitedCone()
    {
        StopCoroutine("RepeatingFireCommand");
        int s = fireables.Length;
        for (int i = 0; i < s; i++)
        {
            enemyFireables[i].SetTarget(true);
        }
    }
    #endregion

    #region Attack

    /// <summary>
    /// Started and stopped by name, since string-based StopCoroutine only stops coroutines started
    /// with the string.
    /// </summary>
    IEnumerator RepeatingFireCommand()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.5f);

        while (true)
        {
            yield return wfs;
            FireCommand(lastDir);
        }
    }
    #endregion

    #region Responses
    /// <summary>
    /// On death the coroutine stops and every Fireable is disabled.
    /// </summary>
    protected override void OnTakenDamage(DamageInfo damageInfo)
    {
        base.OnTakenDamage(damageInfo);
        if (!Health.IsAlive())
        {
            StopCoroutine("RepeatingFireCommand");
            int s = fireables.Length;
            for (int i = 0; i < s; i++)
            {
                fireables[i].enabled = false;
            }
        }
    }
    #endregion

    #region Health
    protected override void InitHealth(float amount, float crew)
    {
        base.InitHealth(amount, crew);

        health.OnDeath += Health_OnDeath;
    }
    #endregion

    #region External Calls
    public void BoardingTriggered(bool state)
    {
        EventManager.BoardingTriggered(state, health);
        beingBoarded = state;
    }
    #endregion

    #region Virtual

    /// <summary>
    /// Adds the relation rewards for this Faction to affinity and saves them, unless
    /// AffectsAffinity is off.
    /// </summary>
    protected virtual void Health_OnDeath()
    {
        if (SelectedCircle != null)
            SelectedCircle.SetActive(false);

        if (AffectsAffinity)
        {
            NationsManager.AddAffinity(NationsManager.GetRelationRewards(Faction, false));
            NationsManager.Save();
        }
    }

    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }
    #endregion

    protected override void OnDestroy()
    {
        if (Navigator.isOnNavMesh)
        {
            Navigator.isStopped = true;
        }
        EventManager.EnemyRemoved(_transform);
        base.OnDestroy();
    }


   
    

    #region Custom Functions
    /// <summary>
    /// Ignores gun upgrades and mortar slots: hull cannon below deck, deck cannon otherwise.
    /// </summary>
    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        GameObject gunPrefab = null;
        if (belowDeck)
            gunPrefab = Singleton<Database>.Instance.GetGun("HullCannon").Prefab;
        else
            gunPrefab = Singleton<Database>.Instance.GetGun("DeckCannon").Prefab;
        return gunPrefab;
    }


    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType type = ProjectileType.Cannonball;
        return type;
    }

    /// <summary>
    /// For example, Damage 1 and 4 guns give 0.25 per gun and a fire rate of (2 + 4 × 0.5) × 1 = 4.
    /// </summary>
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        damage = Damage / gunCount;
        fireRate = (2 + gunCount * 0.5f) * ReloadModfier;

        range = 400;
    }
    protected override void Update()
    {
        base.Update();
        if (ShipInfo != null)
        {
            // The first sail lowers when absolute speed is above 2, each later sail above 10.
            float sp = 2;

            for (int i = 0; i < ShipInfo.SailAnim.Length; i++)
            {
                if (ShipInfo.SailAnim[i] != null)
                    ShipInfo.SailAnim[i].SetBool("LowerSails", Mathf.Abs(Speed) > sp);
                sp = 10;
            }
        }
    }

    public void SetNavAgentPriority(int prio)
    {
        Navigator.avoidancePriority = prio;
    }
    /// <summary>
    /// Puts the hull on the Enemy layer with the Guns layer as second argument, and adds
    /// IsShipVisible to ShipInfo's mesh renderer object.
    /// </summary>
    protected override void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Guns"));
        go.GetComponent<ShipInfo>().MeshRenderer.gameObject.AddComponent<IsShipVisible>();
    }

    /// <summary>
    /// Tracks each created EnemyFireable for the cone handlers.
    /// </summary>
    protected override Fireable AddFireableComponent()
    {
        EnemyFireable ef = gameObject.AddComponent<EnemyFireable>();
        enemyFireables.Add(ef);
        return ef;
    }
    #endregion
}
