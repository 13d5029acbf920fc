/*
 * Drives a ship-mounted weapon slot. OnMyGunUpdated loads projectile data for ProjectileType from
 * the Database and sizes volleys from the Guns list, and SetGunValues supplies damage, cooldown
 * and range. FireCommand leads through OnFireCommand and the CanAttack cooldown check into the
 * FireGuns coroutine. That coroutine fires every gun once in random order, in waves separated by
 * short random waits, and hands each spawned shell its aim point, inertia and damage. Subclasses
 * supply the projectile instances, sound and layer through the empty virtual hooks, and can
 * reshape aiming, gun choice and cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeVel;

public class Fireable : MonoBehaviour {

    public SlotType SlotType;
    public ProjectileType ProjectileType;
    public CharacterShip Controller;
    public AudioClip FireClip;
    public LayerMask FireLayer;
    [HideInInspector]
    public Transform MuzzleFlash;
    [HideInInspector]
    public bool fireing;
    [HideInInspector]
    public bool changedBullet;
    [HideInInspector]
    public ProjectileType buffer;

    public List<Gun> Guns = new List<Gun>();

    protected ProjectileData projectile;
    protected Transform controller;
    protected Transform shell;
    protected float fireRate;
    protected float damage;
    protected float range;
    protected float damageIncrease;
    protected int barrelAmount;
    protected Transform curTarget;
    /// <summary>
    /// Offset added to the target position in targeted shots so they aim above the target's pivot;
    /// set to (0, 2, 0) in Start.
    /// </summary>
    protected Vector3 _up;
    protected Transform _transform;
    /// <summary>
    /// Starts at negative infinity so the first CanAttack check passes regardless of fire rate.
    /// </summary>
    protected float lastAttackTime = float.NegativeInfinity;

    private int gunCount;
    private int waveCount;

    private Health _health;
    private bool _hasHealth;

    /// <summary>
    /// Uniform scale given to every projectile spawned in FireGuns.
    /// </summary>
    public float scale = 1;

    protected virtual void Awake() {
        _transform = transform;
    }
    protected virtual void Start() {
        _up = new Vector3(0, 2, 0);
        // Projectile data and wave sizing are prepared first; the Health lookup follows, and
        // CanAttack treats a missing Health as alive.
        OnMyGunUpdated();

        _health    = GetComponent<Health>();
        _hasHealth = _health != null;
    }

    public virtual void OnMyGunUpdated() {
        if (ProjectileType == ProjectileType.None) return;
        projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType);
        if (projectile == null) return;
        shell = projectile.Shell.transform;

        // barrelAmount is the total number of fire positions across all guns, e.g. three guns with
        // two positions each give 6.
        barrelAmount = 0;
        for (int i = 0; i < Guns.Count; i++) {
            for (int j = 0; j < Guns[i].FirePositions.Length; j++) {
                barrelAmount++;
            }
        }
        gunCount = Guns.Count;
        // Integer division sets how many guns fire between pauses: 5 guns give 0, raised to 1; 25
        // guns give 2; 50 or more give 4.
        waveCount = Mathf.Clamp(gunCount/10, 1, 4);
    }

    public void SetGunValues(float d, float f, float r) {
        damage = d;
        fireRate = f;
        range = r;
    }

    protected void IncreaseDamage(float amount, float time) {
        damageIncrease = amount;
        // Each call schedules its own ResetDamage and does not cancel an earlier pending one, so
        // that earlier reset still clears the bonus when its time runs out.
        Invoke("ResetDamage", time);
    }

    private void ResetDamage() => damageIncrease = 0;

    public virtual void FireCommand() => OnFireCommand(true);

    protected virtual void OnFireCommand(bool noSpread = false) {
        // MortarBall shots do not go through Attack here; they are signalled through
        // EventManager.FireSpecial instead.
        if (ProjectileType != ProjectileType.MortarBall) {
            Attack(noSpread);
        } else {
            EventManager.FireSpecial();
        }
    }

    protected virtual void Attack(bool noSpread = false) {
        if (!CanAttack()) return;
        
        StartCoroutine("FireGuns");
        // The cooldown is measured from the start of the volley, and OnAttackComplete runs as soon
        // as the coroutine is started, before the guns finish; AttackDone marks the real end.
        lastAttackTime = Time.time;
        OnAttackComplete();
    }

    protected virtual IEnumerator FireGuns() {

        var gunFired   = false;
        fireing        = true;
        var dam        = damage + damageIncrease;

        // Example: damage 10 with no bonus gives 20 per Fireball shell, while a MortarBall with 6
        // guns gives 10 × 2 × 6 = 120.
        if (ProjectileType == ProjectileType.Fireball) {
            dam *= 2;
        } else if (ProjectileType == ProjectileType.MortarBall) {
            dam *= 2 * Guns.Count;
        }

        var dir           = GetDirection();
        var multipliedDir = new Vector3(dir.x * 100, dir.y * 100, dir.z * 100);
        var gunsToFire    = GetGunsToFire();

        if (!controller) {
            controller = Controller.transform;
        }

        var forward    = controller.forward;
        var sign       = (SlotType == SlotType.Left) ? -1f : 1f;
        var inertia    = forward * Controller.CurrentSpeed;
        // Pauses between waves shrink as the gun count grows: 10 guns give 0.2 to 0.4 seconds,
        // while 2 guns hit the caps of 0.3 to 0.5.
        var minWait    = Mathf.Clamp(2f / gunCount, 0.01f, 0.3f);
        var maxWait    = Mathf.Clamp(4f / gunCount, 0.05f, 0.5f);
        // Starting at -5 lets the first gun that fires play its sound at once.
        var lastFireTime = -5f;
        var randomWait   = UnityEngine.Random.Range(0.1f, 0.25f);
        var count        = 0;

        while (gunsToFire.Count > 0) {
            var curGun = gunsToFire[0];
            // Direction and inertia are re-read for each gun because the ship can turn and change
            // speed during the waits between waves.
            dir            = GetDirection();
            multipliedDir  = new Vector3(dir.x * 100, dir.y * 100, dir.z * 100);
            forward        = controller.forward;
            inertia        = forward * Controller.CurrentSpeed;

            if (projectile != null && projectile.Shell != null) {
                for (var j = 0; j < curGun.FirePositions.Length; j++) {
                    var proj  = SpawnProjectile();
                    var proj2 = proj.GetComponent<Projectile>();

                    proj.localPosition = curGun.FirePositions[j].position;
                    proj.localScale    = new Vector3(scale, scale, scale);

                    var up = Vector3.up;

                    // Without a target, the shell aims 100 units along the slot direction from the
                    // gun, lifted by one unit, and carries the ship's forward velocity; with a
                    // target, it aims along the clamped direction to the raised target point and
                    // gets no inertia.
                    if (curTarget == null) {
                        proj2.SetProjectile(
                            curGun.FirePositions[j],
                            curGun.transform.position + multipliedDir + up,
                            inertia, dam,
                            ProjectileType, transform,
                            OnHitEnemy);
                    } else {
                        proj2.SetProjectile(
                            curGun.FirePositions[j],
                            curGun.FirePositions[j].position + ClampDirection(curGun.FirePositions[j].forward,
                                (curTarget.position + _up - curGun.FirePositions[j].position).normalized),
                            Vector3.zero, dam,
                            ProjectileType, transform,
                            OnHitEnemy);
                    }

                    gunFired = true;
                }
            }

            curGun.Fire(MuzzleFlash);

            // Sound and OnGunFired are limited to at most once per random 0.1 to 0.25 second
            // interval, however many guns fire in between.
            if (gunFired && lastFireTime + randomWait <= Time.time) {
                OnGunFired();
                PlaySound(1f, 1f);
                lastFireTime = Time.time;
                randomWait   = UnityEngine.Random.Range(0.1f, 0.25f);
            }

            gunsToFire.Remove(curGun);
            count++;

            // After every waveCount guns the coroutine pauses for a random time between minWait
            // and maxWait.
            if (count == waveCount) {
                count = 0;
                yield return new WaitForSeconds(UnityEngine.Random.Range(minWait, maxWait));
            }
        }

        fireing = false;
        AttackDone();
    }

    /// <summary>
    /// Keeps the aim within 0.1 of the barrel's forward on x and no more than 0.1 behind it on z,
    /// leaving y free. Example: forward (1, 0, 0) and v3 (0.5, 0.2, -0.8) give (0.9, 0.2, -0.1).
    /// </summary>
    protected Vector3 ClampDirection(Vector3 forward, Vector3 v3) {
        v3.x = Mathf.Clamp(v3.x, forward.x - 0.1f, forward.x + 0.1f);
        v3.z = Mathf.Max(v3.z, forward.z - 0.1f);
        return v3;
    }

    protected virtual List<Gun> GetGunsToFire() {
        // Returns a shuffled copy ordered by a random key, so FireGuns can remove guns from it
        // without touching Guns.
        return new List<Gun>(Guns).OrderBy(x => UnityEngine.Random.value).ToList();
    }

    protected virtual void AttackDone() { }

    protected virtual void OnAttackComplete() { }

    protected virtual Vector3 GetDirection() {
        var ret = Vector3.zero;

        // Any slot other than the four sides leaves a zero vector, so untargeted shells aim one
        // unit above the gun.
        switch (SlotType) {
        case SlotType.Left:
            ret = -_transform.right;
            break;
        case SlotType.Right:
            ret = _transform.right;
            break;
        case SlotType.Front:
            ret = _transform.forward;
            break;
        case SlotType.Back:
            ret = -_transform.forward;
            break;
        }

        return ret;
    }

    protected void OnHitEnemy(Vector3 pos) {
    }

    public virtual bool CanAttack() {
        if (_hasHealth && !_health.IsAlive()) {
            return false;
        }

        // fireRate is the minimum number of seconds between attacks: with fireRate 2 and an attack
        // at time 10, the next one is allowed only after time 12.
        return lastAttackTime + GetModifiedFireRate() < Time.time;
    }

    public virtual float GetModifiedFireRate() {
        return fireRate;
    }

    protected virtual void PlaySound(float volume, float pitch) { }

    protected virtual void OnGunFired() { }

    protected virtual Transform SpawnProjectile() {
        // FireGuns uses the returned transform directly, so a subclass that fires shells has to
        // override this.
        return null;
    }

    protected virtual void SetLayer(GameObject go) { }
}
