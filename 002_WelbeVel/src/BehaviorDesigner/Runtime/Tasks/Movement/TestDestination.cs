/*
 * Behavior Designer movement task that keeps steering its NavMesh agent to a point far ahead of
 * the shared target. OnStart launches a coroutine that re-aims every few seconds, and OnUpdate
 * halts the agent on arrival without ever finishing.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Action")]
    [TaskDescription("Flanks the target from the left and right, without other agents")]
    [TaskIcon("Assets/Behavior Designer Tactical/Editor/Icons/{SkinColor}FlankIcon.png")]
    public class TestDestination : NavMeshMovement
    {
        public TestDestination()
        { }
        public override void OnStart()
        {
            base.OnStart();
            StartCoroutine(SetSetDestination(5, 5));
        }
        public override TaskStatus OnUpdate()
        {
            if (HasPath() && HasArrived())
            {
                SetSpeed(0f);
            }

            return TaskStatus.Running;
        }

        /// <summary>
        /// Runs for the task's lifetime and waits _seconds before each new destination, which is
        /// every 5 seconds with the values from OnStart.
        /// </summary>
        private IEnumerator SetSetDestination(float _predict, float _seconds)
        {
            bool yes = true;
            while(yes)
            {
                yield return new WaitForSeconds(_seconds);
                Vector3 temp = GoInFront();
                SetDestination(temp);
                Debug.Log("Transform: " + target.Value.transform.root.transform.position);
            }            
        }

        public Vector3 GoInFront()
        {
            Transform tar = target.Value.transform;
            Vector3 enemypos;
            Vector3 pos = tar.position;
            float distance = Vector3.Distance(transform.position, pos);
            Vector3 heading = tar.TransformDirection(Vector3.right);
            float predict = 500f;
            enemypos = new Vector3(0, 0, predict);


            // TransformPoint applies the target's rotation and scale. At unit scale, a target at
            // the origin facing +x gives (500, 0, 0).
            Vector3 prediction = tar.TransformPoint(enemypos);
            Debug.Log("EnemyPos: " + enemypos);
            Debug.Log("Derp: " + prediction);
            

            return prediction;
        }
    }
}
