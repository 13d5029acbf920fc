/*
 * Drives one town pedestrian on a NavMesh. Initialize takes the manager, picks a body prefab and
 * speed by type, and sets the first destination. Update then asks the manager for a new
 * destination each time one is reached. After a random number of stops, the pedestrian is warped
 * to a reset position supplied by the manager and resumes walking a second later. Initialize must
 * run before Update does useful work, since the manager and destination are set there.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using DG.Tweening;

public class Pedestrian : MonoBehaviour
{
    public PedestrianType pedestrianType;

    public List<GameObject> NormalPedestrians = new List<GameObject>();
    public List<GameObject> DrunkPedestrians = new List<GameObject>();

    public Transform PedestrianSpawn;
    public NavMeshAgent agent;

    public Vector2 NormalSpeed;
    public Vector2 DrunkSpeed;

    [HideInInspector]
    public TownPedestriansManager manager;

    float distance;
    private Vector3 agentDestination;
    bool resetAgent;
    int walkedToPoints;
    int returnToHouse;
    bool isNormal;

    GameObject pedestrianBody;
    Animator anim;
    float animationSpeed;

    int pedestrianIndexNum;

    public void Initialize (PedestrianType type, Vector3 destination, TownPedestriansManager _manager, int NavPriority, int index)
    {
        manager = _manager;
        agentDestination = destination;
        agent.SetDestination (agentDestination);
        agent.avoidancePriority = NavPriority;
		// The integer range excludes 11, so the pedestrian visits 3 to 10 destinations before
		// resetting.
		returnToHouse = Random.Range (3, 11);

        pedestrianIndexNum = index;

        // Only Civilian counts as normal; every other type uses the drunk prefabs and speeds.
        if (type == PedestrianType.Civilian)
        {
            isNormal = true;
        }

        if (isNormal)
        {
            pedestrianBody = Instantiate (NormalPedestrians[Random.Range (0, NormalPedestrians.Count)], PedestrianSpawn.position, Quaternion.identity, transform);
            agent.speed = Random.Range (NormalSpeed.x, NormalSpeed.y);
            // Animation plays at the fraction of the range's maximum speed, e.g. speed 1.5 with
            // max 2 gives 0.75.
            animationSpeed = agent.speed / NormalSpeed.y;
        }
        else
        {
            pedestrianBody = Instantiate (DrunkPedestrians[Random.Range (0, DrunkPedestrians.Count)], PedestrianSpawn.position, Quaternion.identity, transform);
            agent.speed = Random.Range (DrunkSpeed.x, DrunkSpeed.y);
            animationSpeed = agent.speed / DrunkSpeed.y;
        }

        anim = pedestrianBody.GetComponent<Animator> ();
        anim.speed = animationSpeed;

        manager.PedestrianAvoidance (pedestrianIndexNum, agent.speed);
    }

    private void Update ()
    {
        // Squared distance, so 50 means within about 7.07 units.
        distance = Vector3.SqrMagnitude (transform.position - agentDestination);

        if (distance < 50 && !resetAgent)
        {
            walkedToPoints++;

            if (walkedToPoints == returnToHouse)
            {
                resetAgent = true;
                ResetPedestrian ();
            }
            else
            {
                agentDestination = manager.PedestrianDestination (isNormal);
                agent.SetDestination (agentDestination);
            }
        }
    }

	#region Pedestrian Reseting

    void ResetPedestrian ()
    {
        agent.isStopped = true;

        // Warp runs while the agent is disabled, then it is re-enabled; the out parameter supplies
        // the next destination.
        agent.enabled = false;
        agent.Warp (manager.ResetPedestrian (isNormal, out agentDestination));
        agent.enabled = true;
        walkedToPoints = 0;
        resetAgent = false;

        // Uses DOTween to resume the agent after one second.
        DOVirtual.DelayedCall (1f, () =>
        {
            agent.isStopped = false;
            agent.SetDestination (agentDestination);
        });
    }

    #endregion
}
