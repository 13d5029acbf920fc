// Stand-in for Behavior Designer Movement's NavMeshMovement: a task that moves its object through the NavMeshAgent on it or its parents.
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public abstract partial class NavMeshMovement : Action
    {
        /// <summary>The object the movement is about.</summary>
        public SharedGameObject target;

        /// <summary>How far from a position SamplePosition looks for the NavMesh.</summary>
        private const float SampleRadius = 1f;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake()
        {
            navMeshAgent = gameObject.GetComponentInParent<NavMeshAgent>();
        }

        /// <summary>The agent stops when the task ends.</summary>
        public override void OnEnd()
        {
            if (navMeshAgent != null && navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.isStopped = true;
            }
        }

        protected bool SetDestination(Vector3 destination)
        {
            navMeshAgent.isStopped = false;
            return navMeshAgent.SetDestination(destination);
        }

        protected bool HasPath()
        {
            return navMeshAgent.hasPath;
        }

        /// <summary>True once no path is pending and the remaining distance is within the stopping distance.</summary>
        protected bool HasArrived()
        {
            return !navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance;
        }

        protected void SetSpeed(float speed)
        {
            navMeshAgent.speed = speed;
        }

        /// <summary>Whether the NavMesh has a point near the position.</summary>
        protected bool SamplePosition(Vector3 position)
        {
            NavMeshHit hit;
            return NavMesh.SamplePosition(position, out hit, SampleRadius, NavMesh.AllAreas);
        }
    }
}
