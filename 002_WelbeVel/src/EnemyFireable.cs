using UnityEngine;

/// <summary>
/// Enemy gun that always aims at the player, and shoots on the layer used for enemy fire.
/// </summary>
public class EnemyFireable : Fireable {

    public BehaviorEventListener BehaviorAgent;

    protected Ship player;
    protected float projectTime = -10;
    protected Vector3 projectedPosition = Vector3.zero;


	// Use this for initialization
	private void OnEnable () {
		
        if(!BehaviorAgent)
        {
            BehaviorAgent = GetComponentInChildren<BehaviorEventListener>();
        }

        if(BehaviorAgent != null)
        BehaviorAgent.OnShipAttack += FireCommand;
	}
    private void OnDisable()
    {
        if(BehaviorAgent != null)
        BehaviorAgent.OnShipAttack -= FireCommand;
    }
    protected override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// Caches the registered player's Ship so later lookups can skip the tag search.
    /// </summary>
    void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item.GetComponent<Ship>();
    }
	protected override Transform SpawnProjectile()
	{
		var t = EventManager.RequestSpawnProjectile(shell);
        SetLayer(t.gameObject);
        return t;
	}

    protected override void SetLayer(GameObject go)
    {
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer ("EnemyFire"));
    }

    public virtual void FireCommand(Transform target)
    {
        OnFireCommand(false);
    }

    /// <summary>
    /// Any call other than a reset sets the target to the player, finding the player by tag the
    /// first time; if there is no tagged object the lookup throws.
    /// </summary>
    public void SetTarget(bool reset)
    {
        if (reset)
        {
            curTarget = null;
            return;
        }
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Ship>();

        curTarget = player.transform;
    }
    private Vector3 GetProjectedPosition()
    {
        // The prediction is cached for one second; starting at -10 forces the first call to
        // compute.
        if (projectTime + 1 > Time.time)
        {
            return projectedPosition;
        }

        // The tag lookup throws before the null check below can help when no Player-tagged object
        // exists; that check catches only a tagged object that has no Ship.
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Ship>();
        }


        if (player == null)
        {
            return projectedPosition;
        }

        var forward = player.transform.forward;
        var velocity = player.CurrentSpeed;

        //The current distance to the target
        var currentDistance = Vector3.Distance(player.transform.position, transform.position);

        //Estimated time it will take to reach the target by the projectile
        //The 350 represents the velocity of the projectiles, could possibly use a 'velocity' variable instead when implementing
        var time = currentDistance / 350;

        //Guessing the future position of the player according to the prediction factor
        projectedPosition = player.transform.position + velocity * time * 1.5f * forward;

        projectTime = Time.time;
        return projectedPosition;
    }
}
