using UnityEngine;
using WelbeVel;

/// <summary>
/// Player related health controls
/// </summary>
public class PlayerHealth : Health
{
    /// <summary>
    /// Read once in Start; later power-up changes are not seen.
    /// </summary>
    private bool doubleDefence;

    /// <summary>
    /// Current crew count
    /// </summary>
    public int CurrentCrew
    {
        get
        {
            // Crew lives in the current ship's save data, so reads and writes go straight to the
            // account.
            return Singleton<Account>.Instance.CurrentShipSaveData.CurrentCrew;
        }
        set
        {
            Singleton<Account>.Instance.CurrentShipSaveData.CurrentCrew = value;
        }
    }
    /// <summary>
    /// Maximum amount of crew allowed for the player ship
    /// </summary>
    protected int MaxCrew 
    {
        get
        {
            return Singleton<Account>.Instance.CurrentPlayerShipData.MaxCrew;
        }
    }

	#region Initialization
	private void OnEnable()
    {
        EventManager.OnPlayerKilled += DoDeath;
        EventManager.OnPreKillPlayer += OnPreKillPlayer;
    }
    
	private void OnDisable()
    {
        EventManager.OnPlayerKilled -= DoDeath;
        EventManager.OnPreKillPlayer -= OnPreKillPlayer;
    }
    
	protected override void Start()
    {
        doubleDefence = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleDefence);
    }
	#endregion

	#region Damage/Death
	/// <summary>
	/// Reduces and manages damage send to the player
	/// </summary>
	/// <param name="amount"> Amount of damage after reductions from Calculator</param>
	/// <param name="type"> Projectile type damage was recieved from </param>
	/// <param name="hitlocation"> Hit location of the damage </param>
	/// <param name="damageGiver"> Transform of the source for the damage </param>
	public override void TakeDamage(float amount, ProjectileType type, Vector3 hitlocation, Transform damageGiver)
    {
        // Halves damage before the base handling, so 30 becomes 15.
        if (doubleDefence)
            amount /= 2;

        base.TakeDamage(amount, type, hitlocation, damageGiver);
    }
    
    protected override void OnHealthChanged()
    {
        // Reports a fraction of starting health: 40 of 80 sends 0.5.
        EventManager.PlayerHealthChanged(currentHealth / StartHealth);
    }

    protected override void OnSailsIntegrityChanged()
    {
        EventManager.PlayerSailIntegrityChanged(currentSailIntegrity / StartSailIntegrity);
    }

    protected override void OnCrewChanged()
    {
        EventManager.PlayerCrewChanged();
    }
    
    /// <summary>
    /// Takes damage to the player's crew
    /// </summary>
    protected override void DamageCrew(float amount)
    {
        // Removes one crew per call whatever the amount, never going below zero.
        CurrentCrew--;

        if (CurrentCrew < 0) CurrentCrew = 0;

        OnCrewChanged();
    }
    
    /// <summary>
    /// Kills the player
    /// </summary>
    protected override void Death()
    {
        // Only raises the pre-kill event; the base death runs later in DoDeath when OnPlayerKilled
        // fires, and only while this component is enabled.
        EventManager.PreKillPlayer();
    }

    /// <summary>
    /// In endless mode the EmergencyRepair menu offers a repair first (its Close kills the
    /// player); elsewhere the kill follows at once.
    /// </summary>
    private void OnPreKillPlayer()
    {
        if (LoadInScenes.SceneState == SceneState.Endless)
            WelbeVel.UI.MenuManager.Instance.OpenMenu("EmergencyRepair", true, true);
        else
            EventManager.PlayerKilled();
    }

    private void DoDeath()
    {
        base.Death();
    }
	#endregion
}
