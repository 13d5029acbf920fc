/*
 * Adjusts the Enemy component's speed and rotation speed once when the task starts, keeps the task
 * running, and restores the original values when it ends. For example, with speed 5 and addSpeed
 * -2, the enemy moves at 3 while the task runs and returns to 5 afterwards. The Enemy lookup is
 * cached across runs and redone only when the resolved GameObject changes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Changes movement and rotation speed while task is running")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    [TaskCategory("Movement")]
    public class SetSpeedAndRotation : NavMeshMovement
    {
        [Tooltip("The GameObject that the tasks operates on. if null task GameObject is used.")]
        public SharedGameObject targetGameObject;

        [Tooltip("The speed value added to the speed in Enemy script. Remains unchanged if value = 0")]
        public float addSpeed;

        [Tooltip("The rotation speed value added to the rotation speed in Enemy script. Remains unchanged if value = 0")]
        public float addRotationSpeed;
        
        [Tooltip("instead of substracting or adding a number, you change the speed to zero.")]
        public bool changeSpeedToZero;

        [Tooltip("instead of substracting or adding a number, you change the rotation to zero.")]
        public bool changeRotationToZero;
        
        private float oldSpeed;
        private float oldRotationSpeed;

        private Enemy enemyScript;
        private GameObject prevGameObject;

        public override void OnStart()
        {
            base.OnStart();
            var currentGameObject = GetDefaultGameObject(targetGameObject.Value);
            if (currentGameObject != prevGameObject)
            {
                enemyScript =  currentGameObject.GetComponentInParent<Enemy>();
                prevGameObject = currentGameObject;
            }

            // Stored before the adjustment is applied; OnEnd restores these exact values, so any
            // other change made to Speed or RotationSpeed while the task runs is lost.
            oldSpeed = enemyScript.Speed;
            oldRotationSpeed = enemyScript.RotationSpeed;
            // The zero flag takes precedence: when set, addSpeed is ignored and speed becomes 0.
            if (!changeSpeedToZero) enemyScript.Speed += addSpeed;
            else enemyScript.Speed = 0;
            // Same rule for rotation, decided independently of the speed flag.
            if (!changeRotationToZero) enemyScript.RotationSpeed += addRotationSpeed;
            else enemyScript.RotationSpeed = 0;
        }

        public override TaskStatus OnUpdate()
        {
            // The task never finishes by itself, so the adjustment holds until a parent task or
            // abort ends it and OnEnd runs.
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
