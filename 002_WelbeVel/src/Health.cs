/*
 * Keeps three damage pools for one object, hull health, sail integrity and crew, each starting
 * from its Start value. TakeDamage routes an incoming hit into the pools by projectile type,
 * raises the matching change callbacks, calls Death once hull health reaches zero, and then hands
 * a DamageInfo to OnHit. After death every hit is ignored until a ResetHealth overload or
 * RecoverHealth clears hasDied. damagedBy records which projectile types have dealt positive
 * damage since the last reset.
 */
using BehaviorDesigner.Runtime.Tactical;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

public class Health : MonoBehaviour, IDamageable
{
    public float StartHealth = 100f;

    public int StartCrew = 100;

    public float StartSailIntegrity = 50f;

    public Action OnDeath;

    public Action<DamageInfo> OnHit;

    public Action OnHealthChangedEvent;

    public Action OnSailsIntegrityChangedEvent;

    public Action OnCrewChangedEvent;

    /// <summary>
    /// Each ResetHealth overload fills this with false for every ProjectileType; TakeDamage sets a
    /// type to true.
    /// </summary>
    public Dictionary<ProjectileType, bool> damagedBy = new Dictionary<ProjectileType, bool>();

    public bool GodMode;

    public AudioClip DestroySound;

    [HideInInspector]
    public Transform lastAttacker;

    protected float currentHealth;

    protected float currentCrew;

    protected float currentSailIntegrity;

    protected bool hasDied;

    /// <summary>
    /// Set by any ResetHealth call, so Start doesn't overwrite values given by an earlier reset.
    /// </summary>
    protected bool init;

    public float CurrentHealth
    {
        get
        {
            return this.currentHealth;
        }
    }

    public float CurrentHealth01
    {
        get
        {
            // Fraction of StartHealth, e.g. 25 of 100 gives 0.25.
            return this.currentHealth / this.StartHealth;
        }
    }

    public virtual float CurrentCrew
    {
        get
        {
            return this.currentCrew;
        }
        set
        {
            this.currentCrew = value;
        }
    }

    public float CurrentSailIntegrity
    {
        get
        {
            return this.currentSailIntegrity;
        }
    }

    public float CurrentSailIntegrity01
    {
        get
        {
            return this.currentSailIntegrity / this.StartSailIntegrity;
        }
    }

    protected virtual void Start()
    {
        if (this.init)
        {
            return;
        }
        this.ResetHealth();
    }

    public virtual void ResetHealth()
    {
        this.currentHealth = this.StartHealth;
        this.currentSailIntegrity = this.StartSailIntegrity;
        this.currentCrew = (float)this.StartCrew;
        this.OnHealthChanged();
        this.OnCrewChanged();
        this.OnSailsIntegrityChanged();
        this.hasDied = false;
        this.init = true;
        // The cast to ProjectileType[] lets the loop set one dictionary entry per enum value,
        // clearing flags left from a previous life.
        Array array = Enum.GetValues(typeof(ProjectileType)) as ProjectileType[];
        foreach (ProjectileType key in array)
        {
            this.damagedBy[key] = false;
        }
    }

    /// <summary>
    /// Same as the parameterless reset, but hull health starts at curHealth, which isn't clamped to
    /// StartHealth.
    /// </summary>
    public virtual void ResetHealth(float curHealth)
    {
        this.currentHealth = curHealth;
        this.currentSailIntegrity = this.StartSailIntegrity;
        this.currentCrew = (float)this.StartCrew;
        this.OnHealthChanged();
        this.OnCrewChanged();
        this.OnSailsIntegrityChanged();
        this.hasDied = false;
        this.init = true;
        Array array = Enum.GetValues(typeof(ProjectileType)) as ProjectileType[];
        foreach (ProjectileType key in array)
        {
            this.damagedBy[key] = false;
        }
    }

    /// <summary>
    /// Like the single-value overload, but crew is also set directly, without clamping.
    /// </summary>
    public virtual void ResetHealth(float curHealth, float curCrew)
    {
        this.currentHealth = curHealth;
        this.currentSailIntegrity = this.StartSailIntegrity;
        this.currentCrew = curCrew;
        this.OnHealthChanged();
        this.OnCrewChanged();
        this.OnSailsIntegrityChanged();
        this.hasDied = false;
        this.init = true;
        Array array = Enum.GetValues(typeof(ProjectileType)) as ProjectileType[];
        foreach (ProjectileType key in array)
        {
            this.damagedBy[key] = false;
        }
    }

    public virtual void RecoverHealth(float amount)
    {
        this.currentHealth = Mathf.Clamp(this.currentHealth + amount, 0f, this.StartHealth);
        // Clearing hasDied here lets a dead object that is healed take damage again.
        this.hasDied = false;
        this.OnHealthChanged();
    }

    public virtual void RecoverCrew(float amount)
    {
        this.currentCrew = Mathf.Clamp(this.currentCrew + amount, 0f, (float)this.StartCrew);
        this.OnCrewChanged();
    }

    /// <summary>
    /// Clamps to 0..StartHealth; setting 0 neither calls Death nor changes hasDied.
    /// </summary>
    public virtual void SetHealth(float peek)
    {
        this.currentHealth = Mathf.Clamp(peek, 0f, this.StartHealth);
        this.OnHealthChanged();
    }

    public void GetHealthStates(out float health, out float sails, out float crew)
    {
        // Each value is a fraction of its start amount, e.g. crew 50 of StartCrew 100 gives 0.5.
        health = this.currentHealth / this.StartHealth;
        sails = this.currentSailIntegrity / this.StartSailIntegrity;
        crew = this.currentCrew / (float)this.StartCrew;
    }

    [ContextMenu("DoDamage")]
    private void DoDamageDebug()
    {
        // Editor context-menu hit of 1000 Fireball damage, enough to kill any object with health
        // at most 1000 unless GodMode is on.
        this.TakeDamage(1000f, ProjectileType.Fireball, Vector3.zero, base.transform);
    }

    public virtual void TakeDamage(float amount, ProjectileType type, Vector3 hitLocation, Transform damageGiver)
    {
        // Dead or god-mode objects ignore the hit completely, and OnHit is not raised.
        if (this.hasDied)
        {
            return;
        }
        if (this.GodMode)
        {
            return;
        }
        // Only positive damage marks the type; zero or negative amounts leave damagedBy unchanged.
        if (amount > 0f)
        {
            this.damagedBy[type] = true;
        }
        switch (type)
        {
            // Hull hits also cost crew a quarter of the amount, e.g. 40 damage takes 40 health and
            // 10 crew. When health reaches exactly 0, Death runs instead of OnHealthChanged.
            case ProjectileType.None:
            case ProjectileType.Cannonball:
            case ProjectileType.Fireball:
                this.currentHealth = Mathf.Max(this.currentHealth - amount, 0f);
                if (this.currentHealth == 0f)
                {
                    this.Death();
                }
                else
                {
                    this.OnHealthChanged();
                }
                this.DamageCrew(amount * 0.25f);
                break;
            // Chain shot hits only sails, scatter only crew, and mortar only hull; a type not
            // listed changes no pool but still reaches OnHit.
            case ProjectileType.Chain:
                this.currentSailIntegrity = Mathf.Max(this.currentSailIntegrity - amount, 0f);
                this.OnSailsIntegrityChanged();
                break;
            case ProjectileType.Scatter:
                this.DamageCrew(amount);
                break;
            case ProjectileType.MortarBall:
                this.currentHealth = Mathf.Max(this.currentHealth - amount, 0f);
                if (this.currentHealth == 0f)
                {
                    this.Death();
                }
                else
                {
                    this.OnHealthChanged();
                }
                break;
        }
        // Built after the pools and hasDied are updated, so OnHit listeners see post-hit values.
        DamageInfo damageInfo = new DamageInfo();
        damageInfo.Amount = amount;
        damageInfo.Type = type;
        damageInfo.HitLocation = hitLocation;
        damageInfo.DamageGiver = damageGiver;
        this.HitCallback(damageInfo);
    }

    protected virtual void DamageCrew(float amount)
    {
        // Crew floors at 0; an empty crew doesn't cause death here.
        this.currentCrew = Mathf.Max(this.currentCrew - amount, 0f);
        this.OnCrewChanged();
    }

    protected void HitCallback(DamageInfo damageInfo)
    {
        if (this.OnHit != null)
        {
            this.OnHit(damageInfo);
        }
    }

    public virtual bool IsAlive()
    {
        return !this.hasDied;
    }

    protected virtual void OnHealthChanged()
    {
        if (this.OnHealthChangedEvent != null)
        {
            this.OnHealthChangedEvent();
        }
    }

    protected virtual void OnSailsIntegrityChanged()
    {
        if (this.OnSailsIntegrityChangedEvent != null)
        {
            this.OnSailsIntegrityChangedEvent();
        }
    }

    protected virtual void OnCrewChanged()
    {
        if (this.OnCrewChangedEvent != null)
        {
            this.OnCrewChangedEvent();
        }
    }

    protected virtual void Death()
    {
        if (this.DestroySound != null)
        {
            // Played at full volume with a random pitch from 0.5 to 1.4.
            AudioManager.Instance.PlayOneShot(this.DestroySound, 1f, SoundType.FX, UnityEngine.Random.Range(0.5f, 1.4f));
        }
        // hasDied is set before OnDeath runs, so listeners see IsAlive false and any hit they
        // cause is ignored.
        this.hasDied = true;
        if (this.OnDeath != null)
        {
            this.OnDeath();
        }
    }

    public virtual void Damage(float amount)
    {
        Debug.Log("<color=yellow>Warning:</color> This should not happen here, but through a projectile");
        // Treated as a Fireball from this object itself, so it also costs a quarter of the amount
        // in crew.
        this.TakeDamage(amount, ProjectileType.Fireball, Vector3.zero, base.transform);
    }
}
