/*
 * Drives the player's cannons on top of Fireable. It keeps the ammo count for the current
 * projectile type in step with EventManager events and limits each salvo to as many guns as there
 * is ammo left. After each attack it reports the ammo used. A type change that arrives mid-attack
 * is held in buffer and raised again from AttackDone. The reload interval is divided by the crew
 * reload multiplier and halved when the FasterReload power-up is active.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.SocialPlatforms;
using WelbeVel.Utility;
using System.Collections.Generic;

public class PlayerFireable : Fireable
{
    #region Private Fields
    /// <summary>
    /// A value of -1 marks unlimited ammo: the salvo is not limited and no AmmoUsed event is
    /// raised.
    /// </summary>
    private int curAmmo;
    /// <summary>
    /// Both paths of GetGunsToFire set this to 1, so each completed attack reports one unit of
    /// ammo.
    /// </summary>
    private int lastSalvoCost;
    private Vector2 screenPos = Vector2.zero;
    private bool fastReload = false;
    private bool unlimitedFireballs = false;
	#endregion
	
	#region Initialization
	private void OnEnable()
    {
        EventManager.OnAmmoTypeChanged += EventManager_OnAmmoTypeChanged;
        EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
        EventManager.OnShipInFiringRange += EventManager_OnShipInFiringRange;
        EventManager.OnNoShipInFiringRange += EventManager_OnNoShipInFiringRange;
    }
    
	private void OnDisable()
    {
        EventManager.OnAmmoTypeChanged -= EventManager_OnAmmoTypeChanged;
        EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
        EventManager.OnShipInFiringRange -= EventManager_OnShipInFiringRange;
        EventManager.OnNoShipInFiringRange -= EventManager_OnNoShipInFiringRange;
    }

    protected override void Start()
    {
        base.Start();

        if(Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.FasterReload))
        {
            fastReload = true;
        }

        //always request the targetting position
        EventManager.RequestTargettingPosition(SetTargettingPosition);

        curAmmo = EventManager.RequestAmmoAmount(ProjectileType);

        unlimitedFireballs = Singleton<Account>.Instance.CurrentPlayerShipData.Ability == PlayerShipData.SpecialAbility.UnlimitedFireballs;
        //if the player has the special ability set it to Fireballs
        if (unlimitedFireballs)
            EventManager_OnAmmoTypeChanged(ProjectileType.Fireball);
    } 
	#endregion
	
	#region Guns Control
	private void EventManager_OnAmmoTypeChanged(ProjectileType type)
    {
        // Mortar requests are ignored, so the current type and ammo stay unchanged.
        if (type == ProjectileType.MortarBall) //mortars unlimited
        {
            return;
        }

        //fireing is false so set immediately
        if (!fireing)
        {
            ProjectileType = type;
            buffer = type;
            projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType);
            shell = projectile.Shell;

            curAmmo = EventManager.RequestAmmoAmount(ProjectileType);
        }
        else //attack in progress so wait till completion
        {
            // The switch is deferred; AttackDone re-raises it with buffer once the attack has
            // finished.
            changedBullet = true;
            buffer = type;
        }
    }

    private void EventManager_OnAmmoUsed(ProjectileType type, int amount)
    {
        //chain and fireball ammo are for all firing types
        if (type == ProjectileType.Chain || type == ProjectileType.Fireball)
        {
            // These types lose one unit per use, whatever the amount or the current type, and
            // never go below zero.
            curAmmo = Mathf.Max(curAmmo - 1, 0);
        }
        else if (ProjectileType == type)
        {
            curAmmo = Mathf.Max(curAmmo - amount, 0);
        }
    }
	
	private void SetTargettingPosition(Vector2 pos)
    {
        screenPos = pos;
    }

    private void EventManager_OnShipInFiringRange(Transform target, float size)
    {
        curTarget = target;
    }

    private void EventManager_OnNoShipInFiringRange()
    {
        curTarget = null;
    } 
	#endregion
	
 	#region Attack
	protected override List<Gun> GetGunsToFire()
    {
        // With unlimited ammo or enough for every gun, the base selection fires. With 4 guns and
        // curAmmo 2, only Guns[0] and Guns[1] fire.
        if(curAmmo == -1 || curAmmo >= Guns.Count)
        {
            lastSalvoCost = 1;
            return base.GetGunsToFire();
        }

        List<Gun> guns = new List<Gun>();
        for (int i = 0; i < curAmmo; i++)
        {
            guns.Add(Guns[i]);
        }

        lastSalvoCost = 1;
        return guns;
    }
    
	protected override void AttackDone()
    {
        base.AttackDone();

        if (changedBullet)
        {
            changedBullet = false;
            EventManager.AmmoTypeChanged(buffer);
        }
    }
    
	public override bool CanAttack()
    {
        // With a modified rate of 2 seconds, FasterReload allows the next attack 1 second after
        // the last.
        return lastAttackTime + (fastReload ? GetModifiedFireRate() / 2 : GetModifiedFireRate()) < Time.time;
    }
    
	public override float GetModifiedFireRate()
    {
        float basefr = base.GetModifiedFireRate();
        // Faster crews shorten the interval: a base of 3 with a multiplier of 1.5 gives 2.
        float refr = basefr / RewardManager.GetCurrentCrewReloadMultipier();
        return refr;
    }
    
    protected override void OnAttackComplete()
    {
        if (curAmmo != -1)
        {
            // Fireballs cost nothing when the ship has the unlimited-fireballs ability.
            if(!unlimitedFireballs || ProjectileType != ProjectileType.Fireball)
                EventManager.AmmoUsed(ProjectileType, lastSalvoCost);
        }
        else
        {
            // Unlimited-ammo attacks count toward the normal-cannon stat instead of consuming
            // ammo.
            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Cannon_Normal, 1);
        }
    }

    protected override void OnGunFired()
    {
        // A rate of 1.8 passes 0.15. A rate of 6 would give 0.5, which is clamped to 0.25.
        EventManager.GunsFired(Mathf.Clamp(GetModifiedFireRate() / 12, 0.1f, 0.25f));
    } 
	#endregion
	
	#region Projectiles
	protected override Transform SpawnProjectile()
    {        
        Transform pr =  EventManager.RequestSpawnProjectile(shell);
        SetLayer(pr.gameObject);
        return pr;
    }
   
    protected override void SetLayer(GameObject go)
    {
        // The whole projectile hierarchy goes on the PlayerFire layer.
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"), -1);
    } 
	#endregion
}
