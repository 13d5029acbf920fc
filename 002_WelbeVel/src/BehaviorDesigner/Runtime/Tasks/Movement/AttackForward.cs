/*
 * Drives a NavMesh agent toward a point tied to its target. OnStart computes an offset once from
 * the target's predicted location. Each OnUpdate then maps that offset through the target's
 * current transform and sets the result as the destination. The task stays Running until the timer
 * coroutine started by OnStart raises the stop flag, and then it fails.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [
        TaskCategory("Action"),
        TaskDescription("Flanks the target from the left and right, without other agents"),
        TaskIcon("Assets/Behavior Designer Tactical/Editor/Icons/{SkinColor}FlankIcon.png")
    ]
    public class AttackForward : NavMeshMovement
    {
        public SharedGameObject Target;

        public SharedGameObject Self;

        [Tooltip("use manual timer to abort this task.")]
        public bool useTimer;

        [Tooltip("This is a manual timer. However it can also stop running based on aborts.")]
        public SharedFloat StopRunningAfter;

        private bool stopRunning;

        private Vector3 destination;

        private Vector3 enemyPos;

        private bool destinationSet;

        private Transform targetTransform;

        public override void OnAwake()
        {
            base.OnAwake();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Both flags are reset on every start, so a rerun neither fails at once nor follows
            // the previous offset.
            stopRunning = false;
            destinationSet = false;

            SetDestinationPoints();

            StartCoroutine(Timer());

        }

        // Update is called once per frame
        public override TaskStatus OnUpdate()
        {
            if (destinationSet)
                UpdateDestination();

            // Failure is the only way this task ends by itself; with useTimer off it stays Running
            // until something aborts it.
            if (stopRunning == true)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Running;
        }

        public void SetDestinationPoints()
        {
            // Target must hold an object, and its root needs a Rigidbody, because that velocity is
            // read below without a null check.
            targetTransform = Target.Value.transform;
            Vector3 targetPos = targetTransform.position;

            float distance = Vector3.Distance(transform.position, targetPos);

            Vector3 leftOrRight = targetTransform.TransformDirection(Vector3.right);
            Vector3 targetDirection = targetPos - transform.position;

            float distanceFrom = 100.0f;
            float opposingDirection = Mathf.Sign(Vector3.Dot(leftOrRight, targetDirection));
            enemyPos = new Vector3(opposingDirection * (distance / 2), 0.0f, distanceFrom);

            // predicts the next location of the enemy.
            enemyPos = MovementMath.PredictedLocation(targetTransform, targetTransform.root.gameObject.GetComponent<Rigidbody>().velocity, 5.0f, false);

            destinationSet = true;
        }

        public void UpdateDestination()
        {
            // enemyPos is read as a point in the target's local space, so the destination follows
            // the target's current position and rotation every frame.
            destination = targetTransform.TransformPoint(enemyPos);
            SetDestination(destination);
        }

        private IEnumerator Timer()
        {
            // WaitForSeconds counts scaled game time; the wait runs even with useTimer off, but
            // then ends without effect.
            yield return new WaitForSeconds(StopRunningAfter.Value);
            if (useTimer == true)
            {
                stopRunning = true;
            }
        }
    }
}
