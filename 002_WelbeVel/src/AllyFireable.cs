using UnityEngine;

/// <summary>
/// Ally gun that fires when its behavior agent raises an attack event, using the layer for player
/// fire so its shells are kept apart from enemy fire.
/// </summary>
public class AllyFireable : Fireable
{
    public BehaviorEventListener BehaviorAgent;

    private Ship player;

    private float projectTime = -10;
    private Vector3 projectedPosition = Vector3.zero;


    // Use this for initialization
    private void OnEnable()
    {

        if (!BehaviorAgent)
        {
            // Falls back to a listener on a child object; if there is none, the gun is never told
            // to fire.
            BehaviorAgent = GetComponentInChildren<BehaviorEventListener>();
        }

        if (BehaviorAgent != null)
            BehaviorAgent.OnShipAttack += FireCommand;
    }
    private void OnDisable()
    {
        if (BehaviorAgent != null)
            BehaviorAgent.OnShipAttack -= FireCommand;
    }
    protected override void Start()
    {
        base.Start();
    }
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
        // The layer is applied to the whole projectile hierarchy so child colliders are in the
        // same collision group.
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"));
    }

    void FireCommand(Transform target)
    {
        OnFireCommand(false);
    }

    /// <summary>
    /// Only a true argument does anything, clearing the target; false leaves the current target as
    /// it is.
    /// </summary>
    public void SetTarget(bool reset)
    {
        if (reset)
        {
            curTarget = null;
            return;
        }
    }
    public void SetTarget(Transform target)
    {
        curTarget = target;
    }
    Vector3 GetProjectedPosition()
    {
        // The prediction is cached for one second to avoid recomputing it every frame; projectTime
        // starts at -10 so the first call always computes.
        if (projectTime + 1 > Time.time)
        {
            return projectedPosition;
        }
        Ship ShipComp = null;
        if (curTarget != null)
        {

            ShipComp = curTarget.GetComponent<Ship>();

        }


        // With no target, the last cached prediction is returned, which is Vector3.zero if none
        // has been made.
        if (curTarget == null)
        {
            return projectedPosition;
        }

        var forward = curTarget.forward;
        // A target that has no Ship component will throw here, since ShipComp stays null.
        var velocity = ShipComp.CurrentSpeed;

        //The current distance to the target
        var currentDistance = Vector3.Distance(curTarget.position, transform.position);

        //Estimated time it will take to reach the target by the projectile
        //The 350 represents the velocity of the projectiles, could possibly use a 'velocity' variable instead when implementing
        var time = currentDistance / 350;

        //Guessing the future position of the target according to the prediction factor
        projectedPosition = curTarget.position + velocity * time * 1.5f * forward;

        projectTime = Time.time;
        return projectedPosition;
    }
}
