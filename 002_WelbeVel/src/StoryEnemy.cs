/*
 * Drives a scripted enemy through three states by swapping the external behavior tree on the base
 * enemy. Waiting disables the tree, Moving runs the move-to-point tree toward the next
 * destination, and Hostile registers the enemy with EventManager and runs the attack tree. Damage
 * turns a combatant hostile and fires OnKilled once health reports dead, while non-combatants
 * ignore damage and ram collisions do nothing.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Events;

public enum StoryEnemyState
{
    Waiting,
    Moving,
    Hostile
}

public class StoryEnemy : Enemy {

    [Header("Story related stuff")]
    public GameObject FiringCones;
    public GameObject[] Destinations;
    public bool NonCombatant;
    int curDestination;
    public ExternalBehaviorTree AttackBehaviour;
    public ExternalBehaviorTree MoveToPointBehaviour;
    ExternalBehaviorTree original;

    public bool WaitOnStart;

    StoryEnemyState state;

    public UnityEvent OnKilled;

    /// <summary>
    /// Reports false to the base Enemy; registration with EventManager is done here by
    /// BecomeHostile or ManuallyRegisterEnemy.
    /// </summary>
    protected override bool registerOnStart
    {
        get
        {
            return false;
        }
    }

    protected override void Start()
    {
        base.Start();
        if (WaitOnStart)
        {
            Wait();
        }
    }

    public void Wait()
    {
        // State starts as Waiting, the enum's zero value, so this still disables a tree that is
        // running at start.
        if (state == StoryEnemyState.Waiting && !behaviorTree.enabled)
            return;

        behaviorTree.enabled = false;
        state = StoryEnemyState.Waiting;
    }
    public void MoveToPoint()
    {
        // Only a fresh transition swaps the tree and hides the firing cones; repeated calls just
        // feed the next waypoint.
        if (state != StoryEnemyState.Moving)
        {
            behaviorTree.ExternalBehavior = MoveToPointBehaviour;
            behaviorTree.enabled = true;
            FiringCones.SetActive(false);
        }
		
        // curDestination only ever increases, so each call targets the next entry in Destinations.
        behaviorTree.SetVariableValue("WayPoint", Destinations[curDestination]);
        curDestination++;
        state = StoryEnemyState.Moving;
    }

    public void BecomeHostile()
    {

        // Without an attack tree the enemy keeps its state and is not registered.
        if (state == StoryEnemyState.Hostile || AttackBehaviour == null)
            return;

        EventManager.RegisterEnemy(transform);
        behaviorTree.ExternalBehavior = AttackBehaviour;
        behaviorTree.enabled = true;
        FiringCones.SetActive(true);
        state = StoryEnemyState.Hostile;
    }
    public void ManuallyRegisterEnemy()
    {
        EventManager.RegisterEnemy(transform);
    }
    protected override void OnTakenDamage(DamageInfo damageInfo)
    {
        if (NonCombatant)
            return;

        base.OnTakenDamage(damageInfo);
        BecomeHostile();
        // Checked after BecomeHostile, so a killing blow still switches to the attack tree before
        // OnKilled runs.
        if (!health.IsAlive() && OnKilled != null)
        {
            OnKilled.Invoke();
        }
    }

    protected override void OnRamCollisionEvent(Collision col, Vector3 point)
    {

    }
}
