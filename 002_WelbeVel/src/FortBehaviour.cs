/*
 * Turns a ground structure into a tracked ally: at start it takes health from a generated ship's
 * stats and registers itself. When its health reaches zero it reports its death once through
 * EventManager.AllyKilled and then disables itself.
 */
using UnityEngine;
using WelbeVel.Audio;
using WelbeVel.Utility;

public class FortBehaviour : MonoBehaviour 
{
	public UnityEngine.Events.UnityEvent OnKilled;
	public bool iskilled;

	protected Health health;
	public Health Health
	{
		get
		{
			if(health == null)
			{
				// Fetched on first use and cached.
				health = GetComponent<Health>();
			}
			return health;
		}
	}

	protected void Start()	
	{
		iskilled = false;
		MissionMap.EnemyShipData data = MissionMap.MissionMapShipData.GenerateShip();
		var enemy = GetComponent<GroundEnemy>();

		var shipData = data.CalcShipStats(1f);
		Health.StartHealth = shipData.Health;

		enemy.Level = WelbeVel.Singleton<Account>.Instance.Level;
		// Runs after StartHealth is set, so the reset uses the new value.
		Health.ResetHealth();

        EventManager.RegisterAlly(transform);
        SetShipLayer(gameObject);
	}

	protected void Update()
	{
		if(iskilled)
		{
			return;
		}

		if(Health.CurrentHealth <= 0)
		{
            EventManager.AllyKilled(transform);
            // Setting the flag and disabling the component keep the death from being reported
            // twice.
            iskilled = true;
            enabled = false;
        }
    }

    protected void SetShipLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("Ally"), LayerMask.NameToLayer("Guns"));
    }
}
