/*
 * A fixed settlement enemy built from rotating ground cannons. Awake detaches it from its parent.
 * Start does not call the base Start, so it skips GroundEnemy's registration and health setup and
 * only builds guns from shipData's enemy data. It registers with EventManager the first time the
 * player comes in range and fires every frame while the player stays in range, through its
 * GroundRotatingFireable components. Gun damage and health grow with the current mission enemy's
 * level and the account's dynamic difficulty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;

public class GroundEnemySettlement : GroundEnemy
{
    public GunRotating[] Guns;

    protected override void Awake()
    {
        // Unparented before the base Awake, keeping its world position.
        transform.SetParent(null);
        base.Awake();

        registeredAsEnemy = false;
    }

    protected override void Start()
    {
        InitializeShip(shipData);
    }

    bool registeredAsEnemy = false;
    bool targetInRange = false;

    /// <summary>
    /// The registeredAsEnemy flag makes registration happen once, however often the player
    /// re-enters.
    /// </summary>
    public virtual void OnPlayerEnterRange()
    {
        targetInRange = true;

        if(!registeredAsEnemy)
        {
            EventManager.RegisterEnemy(_transform);
            registeredAsEnemy = true;
        }
    }

    public virtual void OnPlayerExitRange()
    {
        targetInRange = false;
    }

    /// <summary>
    /// Replaces the base Update entirely; firing rate is then left to the fireables.
    /// </summary>
    protected override void Update()
    {
        if(targetInRange)
        {
            FireCommand(SlotType.Range);
        }
    }

    /// <summary>
    /// Ignores the slot type and commands every ground fireable, last first.
    /// </summary>
    protected override void FireCommand(SlotType type)
    {
        for(int i = groundFireables.Count - 1; i >= 0; i--)
        {
            groundFireables[i].FireCommand();
        }
    }

    /// <summary>
    /// level is clamped to 1..100, and difficulty is level plus the floor of DynamicDifficulty.
    /// Level 5 with DynamicDifficulty 2.7 gives difficulty 7, damage = source.Damage + 7 and hp =
    /// source.Health + 2.0175 * 5 ≈ source.Health + 10.09. With no current enemy, it gets +1 damage
    /// and +2.0035 health. Data must already be an EnemyShipData.
    /// </summary>
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        MissionMap.EnemyShipData data = PlayerData.CurrentEnemy;
        int level = 1;
        float difficulty = 1;
        if(data != null)
        {
            level = Mathf.Clamp(data.Level, 1, 100);
            difficulty = level + Mathf.FloorToInt((float)Singleton<Account>.Instance.DynamicDifficulty);
        }

        Level = level;

        EnemyShipData source = Data as EnemyShipData;

        Health health = GetComponent<Health>();
        damage = source.Damage + 1 * difficulty;
        float hp = source.Health + (2.0f + (0.0035f * (float)level)) * (float)level;
        health.StartHealth = hp;
        // Health is reset so the new start value takes effect now.
        health.ResetHealth();

        fireRate = source.FireRate;
        range = source.Range;
    }

    private List<GroundRotatingFireable> groundFireables = new List<GroundRotatingFireable>();

    /// <summary>
    /// Counts the gun locations over all slots, then builds one fireable per distinct slot type and
    /// places a GroundCannon at each location. Each location takes its Y rotation and rotation
    /// limit from the same index. Fireables and ShipInfo are set before SetRamming, CreateCones and
    /// the initialize event.
    /// </summary>
    protected override void InitializeShip(ShipObject obj)
    {
        ShipDataObject data = obj.EnemyData;
        if(data == null) return;
        Transform parent = SpawnParent != null ? SpawnParent : transform;

        List<GroundRotatingFireable> _fireables = new List<GroundRotatingFireable>();
        int totalGunCount = 0;
        int slotCount = data.GunSlots.Count;
        for(int i = 0; i < slotCount; i++)
            totalGunCount += data.GunSlots[i].Locations.Count;

        // Set first, since GetGunValues reads Data.
        Data = data;
        float damage;
        float fireRate;
        float range;
        GetGunValues(totalGunCount, out damage, out fireRate, out range);

        for(int i = 0; i < slotCount; i++)
        {
            var slot = data.GunSlots[i];
            // Slots of the same type share one fireable, so its guns accumulate across those
            // slots.
            GroundRotatingFireable fireable = _fireables.Find((x) => {return x.SlotType == slot.SlotType;});
            if(fireable == null)
            {
                fireable= AddGroundFireableComponent();
                fireable.SlotType = slot.SlotType;
                fireable.ProjectileType = GetProjectileForSlot(fireable.SlotType);
                fireable.FireLayer = FireLayer;
                fireable.FireClip = SetSoundForSlot(fireable.SlotType);
                fireable.Controller = this;
                fireable.SetGunValues(damage, fireRate, range);
                _fireables.Add(fireable);
            }

            GameObject prefab = GetGunForSlot(fireable.SlotType, false);
            if(prefab == null) continue;
            for(int s = 0; s < slot.Locations.Count; s++)
            {
                GameObject gameObject = Instantiate(prefab, parent);
                gameObject.transform.localPosition = slot.Locations[s];
                gameObject.transform.localEulerAngles = new Vector3 (0, slot.YRotation[s], 0);
                var gun = gameObject.GetComponent<GunRotating>();

                gun.SetRotationLimit(slot.RotationLimit[s]);
                fireable.RotatingGuns.Add(gun);
            }

            // Called after each slot's guns are added, so a shared fireable is refreshed once per
            // slot.
            fireable.OnMyGunUpdated();
        }

        fireables = _fireables.ToArray();
        // Searches inactive children as well.
        ShipInfo = parent.GetComponentInChildren<ShipInfo>(true);

        SetRamming(parent);
        CreateCones();

        if(OnShipInitialize != null)
            OnShipInitialize();
    }

    protected virtual GroundRotatingFireable AddGroundFireableComponent()
    {
        GroundRotatingFireable fireable = gameObject.AddComponent<GroundRotatingFireable>();
        groundFireables.Add(fireable);
        return fireable;
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        return Singleton<Database>.Instance.GetGun("GroundCannon").Prefab;
    }
}
