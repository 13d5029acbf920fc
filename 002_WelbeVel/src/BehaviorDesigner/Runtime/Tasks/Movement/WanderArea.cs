/*
 * NavMesh wander task that first sends the agent to one fixed point. On each later arrival it
 * picks a new random reachable point, optionally after a random pause. The direction starts from
 * the agent's facing and drifts randomly. Distance is measured from the agent, or from where it
 * stood when the task started.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    // Move within the NavMesh. On arrival, this task picks a random point near the agent
    // within the specified distance range. Mesh AI will try to move towards that 
    // destination until a new destination is given.
    [TaskDescription("Wander using the Unity NavMesh.")]
    [TaskCategory("Movement")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=9")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}WanderIcon.png")]
    public class WanderArea : NavMeshMovement
    {
        [Tooltip("Minimum distance ahead of the current position to look ahead for a destination")]
        public SharedBool stayInRangeOfStartPosition;

        [Tooltip("Minimum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat minWanderDistance = 20;
        [Tooltip("Maximum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat maxWanderDistance = 20;
        [Tooltip("The amount that the agent rotates direction")]
        public SharedFloat wanderRate = 2;
        [Tooltip("The minimum length of time that the agent should pause at each destination")]
        public SharedFloat minPauseDuration = 0;
        [Tooltip("The maximum length of time that the agent should pause at each destination (zero to disable)")]
        public SharedFloat maxPauseDuration = 0;
        [Tooltip("The maximum number of retries per tick (set higher if using a slow tick time)")]
        public SharedInt targetRetries = 1;

        private float pauseTime;
        private float destinationReachTime;
        private Vector3 startposition;

        public override void OnStart()
        {
            // Used as the centre for new points when stayInRangeOfStartPosition is set.
            startposition = transform.position;


            SetDestination(new Vector3(-77, 4.3f, -1277.3f));
        }

        public override TaskStatus OnUpdate()
        {
            if (HasArrived())
            {
                // Pause for a moment if set
                if (maxPauseDuration.Value > 0)
                {
                    // -1 means no pause is running; the first tick after arriving stamps the time
                    // and draws a pause length between the min and max durations.
                    if (destinationReachTime == -1) {
                        destinationReachTime = Time.time;
                        pauseTime = Random.Range(minPauseDuration.Value, maxPauseDuration.Value);
                    }
                    // Pause has elapsed
                    if (destinationReachTime + pauseTime <= Time.time) {
                        // The pause timer is cleared only when a point is found, so a failed
                        // search retries on later ticks without starting a new pause.
                        if (TrySetTarget()) {
                            destinationReachTime = -1;
                        }
                    }
                }
                else
                {
                    TrySetTarget();
                    return TaskStatus.Running;
                }
            }

            return TaskStatus.Running;
        }

        private bool TrySetTarget()
        {
            // Start with the current direction.
            var tempTarget = transform.forward;
            bool foundTarget = false;
            var retries = targetRetries.Value;
            Vector3 target = transform.position;
            // Each retry adds a fresh random offset, scaled by wanderRate, to the running
            // direction, so later attempts drift further from straight ahead; with targetRetries
            // at 1, one try is made per call.
            while (!foundTarget && retries > 0)
            {
                tempTarget += Random.insideUnitSphere * wanderRate.Value;
                if (!stayInRangeOfStartPosition.Value)
                {
                    // With min and max both 20, the point lies exactly 20 units along the
                    // normalised direction before its height is flattened.
                    target = transform.position + tempTarget.normalized * Random.Range(minWanderDistance.Value, maxWanderDistance.Value);
                }
                else
                {
                    target = startposition + tempTarget.normalized * Random.Range(minWanderDistance.Value, maxWanderDistance.Value);
                }

                // The height is set to 0 before sampling, so every candidate is tested at y = 0.
                target = new Vector3(target.x, 0, target.z);
                foundTarget = SamplePosition(target);

                retries--;
            }
            if (foundTarget)
            {
                SetDestination(target);
            }    
            return foundTarget;
        }

        /// <summary>
        /// Restores the distance, rate, pause and retry settings to their field defaults.
        /// </summary>
        public override void OnReset()
        {
            minWanderDistance = 20;
            maxWanderDistance = 20;
            wanderRate = 2;
            minPauseDuration = 0;
            maxPauseDuration = 0;
            targetRetries = 1;
        }
    }
}
