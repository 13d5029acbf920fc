/*
 * Acts as a Behavior Designer conditional that returns Success while the watched objects have a
 * living IDamageable on themselves or a parent, and Failure otherwise. OnAwake points Self at the
 * root object and, if that root has an Enemy component, copies its speed, acceleration and
 * rotation speed into shared variables. With TargetBoth off, it checks one object, either its own
 * GameObject or Target, and reuses the health lookup until that object changes. With TargetBoth
 * on, Target and the tree's root object must both be alive. OnReset clears the cached object so
 * the next single-target update looks up health again.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tactical;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic.UnityBehaviour
{
    [TaskCategory("Basic/Behaviour")]
    [TaskDescription("Checks if the object is not null if not it Returns Success.")]
    public class ObjectIsAlive : Conditional
    {
        /// <summary>
        /// When true, the two-object check runs and TargetSelf is ignored.
        /// </summary>
        public bool TargetBoth;
        
        public bool TargetSelf;
        
        public SharedGameObject Target;

        public SharedGameObject Self;
		
        
        /// <summary>
        /// Holds the object health was last fetched from, so GetComponent runs only when the
        /// checked object changes.
        /// </summary>
        protected GameObject _currentTarget;
        protected IDamageable health;
        SharedGameObject Target2;
        
        protected IDamageable health2;
        
        public SharedFloat BaseSpeed;
        public SharedFloat BaseAcceleration;
        public SharedFloat BaseRotationSpeed;

        SharedGameObject targetSelfObj = new SharedGameObject();

        /// <summary>
        /// These flags persist between updates, so an object with no IDamageable keeps its previous
        /// flag value.
        /// </summary>
        bool alive1 = true;
        bool alive2 = true;

        public override void OnAwake()
        {
            Self.Value = transform.root.gameObject;
            Enemy tempValue= Self.Value.GetComponent<Enemy>();
            // Without an Enemy component, the Base shared values keep whatever they already held.
            if(tempValue == null)
            {
                return;
            }
            BaseSpeed.Value= tempValue.Speed;
            BaseAcceleration.Value = tempValue.Acceleration;
            BaseRotationSpeed.Value = tempValue.RotationSpeed;
        }
        public override TaskStatus OnUpdate()
        {
            if (TargetBoth == false)
            {
                if (TargetSelf)
                {
                    targetSelfObj.Value = gameObject;
                }
                else
                {
                    targetSelfObj.Value = Target.Value;
                }
                if (targetSelfObj == null || targetSelfObj.Value == null)
                {
                    return TaskStatus.Failure;
                }
                if (_currentTarget != targetSelfObj.Value || _currentTarget == null)
                {


                    health = targetSelfObj.Value.GetComponent<IDamageable>();
                    if (health == null)
                    {
                       
                        // Falls back to parents, so a child object such as a hitbox resolves to
                        // its owner's health.
                        health = targetSelfObj.Value.GetComponentInParent<IDamageable>();
                    }
                    _currentTarget = targetSelfObj.Value;
                }


                if (health == null)
                    return TaskStatus.Failure;


                return health.IsAlive() ? TaskStatus.Success : TaskStatus.Failure;
            }
			
			if (Target.Value == null)
            {
                alive1 = false;
            }
            
            if (Target2 == null)
            {
                Target2 = new SharedGameObject();
            }
            
            if (Target2.Value == null)
            {
                Target2.Value = transform.root.gameObject;
            }

            

            // Lookup happens once, while both flags are true and neither component has been found
            // yet; a later change of Target.Value does not refresh health.
            if (alive1 && alive2 && health == null && health2 == null)
            {
                health = Target.Value.GetComponent<IDamageable>();
                health2 = Target2.Value.GetComponent<IDamageable>();

                if (health == null)
                {
                    health = Target.Value.GetComponentInParent<IDamageable>();
                }
                if (health2 == null)
                {
          
                    health2 = Target2.Value.GetComponentInParent<IDamageable>();
                }
    
            }

            if (health != null)
            {
                alive1 = health.IsAlive();
            }

            if (health2 != null)
            {
                alive2 = health2.IsAlive();
            }


            
            // Example: a dead Target with a living root gives alive1 false, so the result is
            // Failure.
            return alive1 && alive2 ? TaskStatus.Success : TaskStatus.Failure;
        }
        
        public override void OnReset()
        {
            _currentTarget = null;
        }

        

    }
}
