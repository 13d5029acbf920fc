using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Utility;


public class PlayerController : PlayerShip
{
    public AudioClip[] FireYell;

    protected SlotType curFireDirection;

    // Keep a list of enemies that are within the cone of the player
    protected List<Transform> enemiesInCone = new List<Transform>();

    protected int fireCounter = 0;
    protected float lastFade;
    protected bool tweeningFade;

    protected Transform curTarget;
    // Actual tween, so we can determine when another
    // tween should kill the first one
    private Tween ft;
    /// <summary>
    /// Sets up tweens so only one runs at a time to avoid
    /// unexpected results
    /// </summary>
    private Tween fadeTween
    {
        get
        {
            return ft;
        }
        set
        {
            if (ft != null)
                ft.Kill();
            ft = value;
        }
    }
    protected float fireRate;
    protected bool fastReload;
    // Keep track of last direction
    protected float lastYaw = -1;

    // Key is fire type, if its true then ship has that direction available
    protected bool[] availableDirections = new bool[5];
    protected float[] cooldowns = new float[4];


    public override bool IsPlayerController { get { return true; } }



    protected override void OnDestroy()
    {
        // Listeners are removed after base.OnDestroy has run.
        base.OnDestroy();

        if (firingConeFx != null)
        {
            firingConeFx.OnObjectEnteredTriggerEvent.RemoveListener(OnEnemyEnteredCone);
            firingConeFx.OnObjectExitedTriggerEvent.RemoveListener(OnEnemyExitedCone);
        }
    }

    /// <summary>
    /// Sets the initial data of the ship
    /// </summary>
    /// <param name="obj"></param>
    protected override void InitializeShip(ShipObject obj)
    {
        base.InitializeShip(obj);

        var data = obj.ShipData;

        // set the fire dir array based on the guns of the ship
        for (int i = 0; i < data.GunSlots.Count; i++)
        {
            availableDirections[(int)data.GunSlots[i].SlotType] = true;
        }

        // no guns, not showing, disabled
        if (firingConeFx != null)
        {
            firingConeFx.OnObjectEnteredTriggerEvent.AddListener(OnEnemyEnteredCone);
            firingConeFx.OnObjectExitedTriggerEvent.AddListener(OnEnemyExitedCone);
        }
    }


    /// <summary>
    /// When a fire input is given, fire the ship
    /// </summary>
    protected virtual void OnFireInput()
    {
        // A stored 0 means the slot never fired. Reload here uses scaled Time.time and the plain
        // fireRate.
        if (cooldowns[(int)curFireDirection] == 0 || cooldowns[(int)curFireDirection] + fireRate < Time.time)
        {
            // The timestamp is written before firing, so repeated input in the same frame cannot
            // fire twice.
            cooldowns[(int)curFireDirection] = Time.time;
            // Mortar is not fired directly; it is raised as a special event.
            if (curFireDirection != SlotType.Mortar)
                FireCommand(curFireDirection);
            else
                EventManager.FireSpecial();
            EventManager.CooldownChanged(1, fireRate);

            // Integer Random.Range excludes 3, so a yell has a 1 in 3 chance. After 3 silent shots
            // one is forced.
            if (fireCounter <= 0 || Random.Range(0, 3) == 0)
            {
                fireCounter = 3;
                AudioManager.Instance.PlayOneShot(FireYell[Random.Range(0, FireYell.Length)], 1.5f, SoundType.Voice, Random.Range(0.95f, 1.05f));
            }
            else
            {
                fireCounter--;
            }
        }
    }


    /// <summary>
    /// Camera yaw is always turning with the controller as a parent, so account for that in this calculation
    /// </summary>
    /// <param name="yaw"></param>
    protected virtual void OnCameraYawChanged(float yaw)
    {
        // to make the calculations in the firecone fx class easier we will always give the yaw based on the 'forward' of the player
        float newYaw = yaw - transform.localEulerAngles.y;
        // Wraps into 0..360, e.g. yaw 30 on a ship heading 350 gives 40, which is Front.
        if (newYaw < 0)
            newYaw += 360;

        // -1 means no yaw has been seen yet, and changes of 5 degrees or less keep the previous
        // direction.
        if (lastYaw == -1 || Mathf.Abs(lastYaw - newYaw) > 5)
        {
            int newDir = (int)curFireDirection;
            // Yaws in the gaps between sectors keep the current direction.
            if (newYaw > 315 && newYaw <= 360 || newYaw >= 0 && newYaw < 45)
                newDir = (int)SlotType.Front;
            else if (newYaw > 45 && newYaw < 130)
                newDir = (int)SlotType.Right;
            else if (newYaw > 135 && newYaw < 220)
                newDir = (int)SlotType.Back;
            else if (newYaw > 225 && newYaw < 310)
                newDir = (int)SlotType.Left;
            // Only set the fire direction and apply color if the new direction is a valid direction (the ship has it)
            if (newDir != (int)curFireDirection && availableDirections[(int)newDir])
            {
                curFireDirection = (SlotType)newDir;
                if (firingConeFx != null)
                    firingConeFx.SetCone((SlotType)newDir);

                ResetConeColor();

                if (cooldowns[(int)curFireDirection] > 0)
                {
                    // Uses the same clock and reload as firing, e.g. a shot at 10 with fireRate 4
                    // reports three seconds left and 0.75 at time 11.
                    if (cooldowns[(int)curFireDirection] + fireRate > Time.time)
                    {
                        float pct = (cooldowns[(int)curFireDirection] + fireRate) - Time.time;
                        EventManager.CooldownChanged(pct / (fireRate), pct);
                    }
                    else
                    {
                        EventManager.CooldownChanged(0, 0);
                    }
                }
                else
                {
                    EventManager.CooldownChanged(0, 0);
                }

                // The hook runs after the cone and cooldown are updated but before the enemy list
                // is cleared.
                OnFireDirectionChanged((SlotType)newDir);

                enemiesInCone.Clear();
            }

            lastYaw = newYaw;
        }

        if (firingConeFx != null)
        {
			firingConeFx.SetFadeValue (newYaw);
        }
    }

    /// <summary>
    /// Empty by default.
    /// </summary>
    protected virtual void OnFireDirectionChanged(SlotType type)
    {

    }

    /// <summary>
    /// Enemy entered the players firing cone
    /// </summary>
    /// <param name="enemy"></param>
    public void OnEnemyEnteredCone(Transform enemy)
    {
        // Null and duplicate enemies are not added.
        if (enemy != null && !enemiesInCone.Contains(enemy))
            enemiesInCone.Add(enemy);

        Transform tran = enemy;
        float shipDist = (transform.position - tran.position).sqrMagnitude;
        EventManager.ShipInFiringRange(enemy, shipDist);

        if (firingConeFx != null)
        {
            firingConeFx.SetPulse(true);
        }
    }

    /// <summary>
    /// Enemy left the players cone, remove it from list
    /// </summary>
    /// <param name="enemy"></param>
    public void OnEnemyExitedCone(Transform enemy)
    {
        // Removes every copy of the enemy.
        while (enemiesInCone.Contains(enemy))
        {
            enemiesInCone.Remove(enemy);
        }
        if (enemiesInCone.Count == 0)
        {
            EventManager.NoShipInFiringRange();
            ResetConeColor();
        }
    }


    /// <summary>
    /// Reverts the color back to the default the player color
    /// </summary>
    protected void ResetConeColor()
    {
        if (firingConeFx != null)
        {
            // Only the pulse is turned off, whether or not enemies remain.
            firingConeFx.SetPulse(false);

        }
    }


    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        GameObject gunPrefab = null;
        // Below-deck slots get the hull cannon and the others the deck cannon, looked up by name.
        if (belowDeck)
        {
            gunPrefab = WelbeVel.Singleton<Database>.Instance.GetGun("HullCannon").Prefab;
        }
        else
        {
            gunPrefab = WelbeVel.Singleton<Database>.Instance.GetGun("DeckCannon").Prefab;
        }

        return gunPrefab;
    }

    protected override Fireable AddFireableComponent()
    {
        Fireable f = this.gameObject.AddComponent<PlayerFireable>();
        return f;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType newType = ProjectileType.Cannonball;
        return newType;
    }

    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        // One unit of damage is split across guns, and reload grows with gun count: 4 guns give
        // 0.25 damage each and 2.5 + 2 = 4.5 seconds.
        damage = 1f / gunCount;
        fireRate = 2.5f + (gunCount * .5f);
        this.fireRate = fireRate;
        range = 400;
    }
}
