/*
 * Overrides the Enemy component's speed and rotation speed with fixed values for as long as the
 * task runs, then restores what was there before. OnStart finds the Enemy and snapshots its
 * values, OnUpdate writes the new values every tick, and OnEnd puts the snapshot back.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Changes the course when being chased")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    [TaskCategory("Movement")]
    public class OnChasedMove : NavMeshMovement
    {
        [Tooltip("The GameObject that the tasks operates on. if null task GameObject is used.")]
        public SharedGameObject targetGameObject;

        [Tooltip("The speed value in Enemy script")]
        public float newSpeed;

        [Tooltip("The rotation speed value in Enemy script")]
        public float newRotationSpeed;

        private float oldSpeed;
        private float oldRotationSpeed;

        private Enemy enemyScript;
        private GameObject prevGameObject;

        public override void OnStart()
        {
            base.OnStart();
            var currentGameObject = GetDefaultGameObject(targetGameObject.Value);
            // The Enemy lookup is cached and repeated only when the resolved GameObject differs
            // from the previous run's.
            if (currentGameObject != prevGameObject)
            {
                enemyScript =  currentGameObject.GetComponentInParent<Enemy>();
                prevGameObject = currentGameObject;
            }

            // Snapshot taken before any override, so OnEnd can return the Enemy to these values.
            oldSpeed = enemyScript.Speed;
            oldRotationSpeed = enemyScript.RotationSpeed;
        }

        public override TaskStatus OnUpdate()
        {
            // Written on every tick, so other code changing these values while the task runs is
            // overwritten on the next update.
            enemyScript.Speed = newSpeed;
            enemyScript.RotationSpeed = newRotationSpeed;

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            enemyScript.Speed = oldSpeed;
            enemyScript.RotationSpeed = oldRotationSpeed;
        }
    }
}
