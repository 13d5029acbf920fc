// Stand-in for Unity's UnityEngine.AI.NavMeshAgent: plans a straight path to its destination and moves its transform along it at speed on the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        private readonly NavMeshPath _path = new NavMeshPath();
        private Vector3 _destination;
        private bool _hasPath;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public int avoidancePriority = 50;
        public bool isStopped;

        public bool hasPath
        {
            get { return _hasPath; }
        }

        /// <summary>
        /// Paths are worked out at once, so none is ever pending.
        /// </summary>
        public bool pathPending
        {
            get { return false; }
        }

        /// <summary>
        /// Unity answers whether the agent is placed on a NavMesh, but this stub only checks that
        /// the component is active and enabled.
        /// </summary>
        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public NavMeshPath path
        {
            get { return _path; }
        }

        public float remainingDistance
        {
            get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0f; }
        }

        /// <summary>
        /// Full speed toward the destination until within stoppingDistance.
        /// </summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!_hasPath || isStopped || remainingDistance <= stoppingDistance)
                {
                    return Vector3.zero;
                }
                return (_destination - transform.position).normalized * speed;
            }
        }

        /// <summary>
        /// This stub always returns true and always gets a straight path, while Unity returns false
        /// when the destination cannot be requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _path.SetStraight(transform.position, target);
            _hasPath = true;
            if (!moving.Contains(this))
            {
                moving.Add(this);
            }
            return true;
        }

        /// <summary>
        /// Moves the agent there at once and drops its path.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPathInternal();
            return true;
        }

        public void Stop()
        {
            isStopped = true;
        }

        private void ResetPathInternal()
        {
            _hasPath = false;
            _path.Clear();
        }

        private static readonly List<NavMeshAgent> moving = new List<NavMeshAgent>();

        static NavMeshAgent()
        {
            FrameLoop.Ticked += MoveAll;
        }

        /// <summary>
        /// Each frame every agent with a path takes its step; a disabled agent drops its path, as in Unity.
        /// </summary>
        private static void MoveAll()
        {
            foreach (NavMeshAgent agent in moving.ToArray())
            {
                if (agent == null || !agent._hasPath)
                {
                    moving.Remove(agent);
                }
                else if (!agent.isActiveAndEnabled)
                {
                    agent.ResetPathInternal();
                    moving.Remove(agent);
                }
                else
                {
                    agent.Step();
                }
            }
        }

        private void Step()
        {
            Vector3 desired = desiredVelocity;
            if (desired == Vector3.zero)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = _destination - position;
            // The agent moves at full speed from its first frame: this stub has no acceleration,
            // while Unity's agent speeds up and slows down at its acceleration rate.
            float step = speed * Time.deltaTime;
            transform.position = toTarget.magnitude <= step ? _destination : position + toTarget.normalized * step;
            if (angularSpeed > 0f)
            {
                Vector3 flat = new Vector3(desired.x, 0f, desired.z);
                if (flat != Vector3.zero)
                {
                    Quaternion from = transform.rotation;
                    Quaternion to = Quaternion.LookRotation(flat);
                    float angle = (float)(Math.Acos(Math.Min(Math.Abs(Quaternion.Dot(from, to)), 1f)) * 2.0 * 180.0 / Math.PI);
                    float turn = angularSpeed * Time.deltaTime;
                    transform.rotation = angle <= turn ? to : Quaternion.Slerp(from, to, turn / angle);
                }
            }
        }
    }
}
