/*
 * Turret weapon that targets the player ship instead of firing along a slot direction. FireCommand
 * finds the player through EventManager and aims at a lead position predicted from the player's
 * speed and heading. OnFireCommand then turns every RotatingGun toward that position before
 * Attack. Each gun that is off its own cooldown and has a clear raycast to the player fires after
 * a random delay of up to one second. Damage is split evenly across all barrels, and projectiles
 * come from EventManager on the EnemyFire layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundRotatingFireable : Fireable
{
    protected Ship player;

    public List<GunRotating> RotatingGuns = new List<GunRotating>();

    /// <summary>
    /// Bitmask with only the EnemyFire layer's bit set.
    /// </summary>
    protected LayerMask fireLayer { get { return 1 << LayerMask.NameToLayer("EnemyFire"); } }
    protected Vector3 projectedPosition = Vector3.zero;
    /// <summary>
    /// Starts far in the past so the first GetProjectedPosition call computes a fresh prediction.
    /// </summary>
    protected float projectTime = -10f;

    private void OnEnable()
    {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
    }

    private void OnDisable()
    {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
    }

    public override void FireCommand()
    {
        if (player == null)
        {
            Transform item = EventManager.RequestPlayer();
            if (item != null)
                player = item.GetComponent<Ship>();
        }

        if (player == null)
            return;
        // For a player-tagged ship this refreshes projectedPosition. The command then aims at
        // projectedPosition whenever it is non-zero and falls back to the player's current
        // position otherwise.
        var target = player.CompareTag("Player") ? GetProjectedPosition() : player.transform.position;
        OnFireCommand(projectedPosition != Vector3.zero ? projectedPosition : player.transform.position);
    }

    Vector3 GetProjectedPosition()
    {
        // A prediction is reused for one second before it is recomputed.
        if (projectTime + 1f > Time.time)
            return projectedPosition;

        if (player == null)
        {
            Transform item = EventManager.RequestPlayer();
            if (item != null)
                player = item.GetComponent<Ship>();
        }
        if (player == null)
            return projectedPosition;

        var heading = player.transform.forward;

        // Get the players curent speed
        var speed = player.CurrentSpeed;

        // Example: at distance 700 the flight time at 350 units per second is 2 seconds, so a
        // player moving at 20 is led by 20 × 2 × 1.5 = 60 units along its heading.
        var distance = Vector3.Distance(player.transform.position, transform.position);

        // Divide the distance by the bullet speed to find out how long it
        // will take to reach the target's position if they remain stationary.
        var predictedReqTime = distance / 350f;

        // Multiply the speed by heading by the predicted time to get
        // the distance the player will have travelled in that time
        // and add to the original position to find the predicted position.
        projectedPosition = player.transform.position + (speed * predictedReqTime) * 1.5f * heading;
        projectTime = Time.time;
        return projectedPosition;
    }

    protected virtual bool CanAttack(GunRotating gun)
    {
        // Passing this check also stamps the gun's lastAttackTime, so each successful call uses up
        // that gun's shot until its cooldown passes again.
        if (gun.CanAttack(GetModifiedFireRate()) && CanSeeTarget(player.transform.root, gun))
        {
            gun.lastAttackTime = Time.time;
            return true;
        }
        return false;
    }

    protected virtual bool CanSeeTarget(Transform target, GunRotating gun)
    {
        RaycastHit hit = new RaycastHit();
        for (int i = 0; i < gun.FirePositions.Length; i++)
        {
            Debug.DrawRay(gun.FirePositions[i].position, gun.FirePositions[i].forward * 300, Color.magenta);
            // Each barrel casts 300 units along its own forward; one barrel whose nearest hit
            // belongs to the target's root hierarchy is enough.
            if (Physics.Raycast(gun.FirePositions[i].position, gun.FirePositions[i].forward, out hit, 300))
            {
                if (hit.transform.root == target)
                    return true;
            }
		}
		return false;
	}

    protected virtual void Attack(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        var gunFired = false;
        // Per-projectile damage is the total divided by the barrel count, e.g. damage 40 across 8
        // barrels gives 5 each.
        float dam = (damage + damageIncrease) / barrelAmount;
        for (int i = 0; i < RotatingGuns.Count; i++)
        {
            if (!CanAttack(RotatingGuns[i]))
                continue;
           
            StartCoroutine(RandomAttackDelay(i, dam, targetPosition, target, noSpread));

            gunFired = true;
        }
        // OnGunFired runs once per attack when any gun was started, before the delayed shots
        // actually leave.
        if (gunFired)
            OnGunFired();
    }

    protected IEnumerator RandomAttackDelay(int gunIndex, float dam, Vector3 targetPosition, Transform target, bool noSpread)
    {
        // Each gun waits its own random 0 to 1 second, so turrets do not fire in unison; the aim
        // below uses the player's position when the wait ends.
        yield return new WaitForSeconds(Random.Range(0f, 1f));

        for (int j = 0; j < RotatingGuns[gunIndex].FirePositions.Length; j++)
        {
            Transform proj = SpawnProjectile();
            Projectile proj2 = proj.GetComponent<Projectile>();
            proj.localPosition = RotatingGuns[gunIndex].FirePositions[j].position;
            Vector3 spread = noSpread ? Vector3.zero : Random.insideUnitSphere * 10 + Vector3.up * 10;

            proj2.SetProjectile(RotatingGuns[gunIndex].FirePositions[j],
                RotatingGuns[gunIndex].FirePositions[j].position
                    + ClampDirection(RotatingGuns[gunIndex].FirePositions[j].forward,
                        (player.transform.position + _up - RotatingGuns[gunIndex].FirePositions[j].position)
                        .normalized),
                Vector3.zero, dam,
                ProjectileType, transform,
                OnHitEnemy);
        }
        RotatingGuns[gunIndex].Fire();
    }

    protected void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        if (ProjectileType == ProjectileType.None) return;

        // angle is the yaw toward the target. absAngle is 1 when the turret is level with or above
        // the target and -1 when below. Flipping the direction when the turret is below keeps the
        // raw pitch small and positive, and multiplying by the sign gives a signed pitch, e.g. 10
        // for a target below and -10 for one the same angle above.
        float angle = Quaternion.LookRotation(targetPosition - transform.position).eulerAngles.y;
        float absAngle = Mathf.Sign(transform.position.y - targetPosition.y);
        float angleX = Quaternion.LookRotation(absAngle * (targetPosition - transform.position), transform.forward).eulerAngles.x * absAngle;

        for (int i = 0; i < RotatingGuns.Count; i++)
        {
            RotatingGuns[i].Rotate(angle, angleX);
        }

        Attack(targetPosition, target, noSpread);
    }

    private void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item.GetComponent<Ship>();
    }

    public override void OnMyGunUpdated()
    {
        if (ProjectileType == ProjectileType.None) return;
        projectile = WelbeVel.Singleton<Database>.Instance.GetProjectile(ProjectileType);
        if (projectile == null) return;
        shell = projectile.Shell.transform;

        barrelAmount = 0;
        // Only RotatingGuns are counted, since this class fires through them rather than through
        // the base Guns list.
        for (int i = 0; i < RotatingGuns.Count; i++)
        {
            for (int j = 0; j < RotatingGuns[i].FirePositions.Length; j++)
            {
                barrelAmount++;
            }
        }
    }

    protected override Transform SpawnProjectile()
    {
        // The shell prefab loaded in OnMyGunUpdated is passed to EventManager to get an instance,
        // which SetLayer then moves to the EnemyFire layer.
        Transform curProj = EventManager.RequestSpawnProjectile(shell);
        SetLayer(curProj.gameObject);
        return curProj;
    }

    protected override void SetLayer(GameObject go)
    {
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("EnemyFire"), -1);
    }
}
