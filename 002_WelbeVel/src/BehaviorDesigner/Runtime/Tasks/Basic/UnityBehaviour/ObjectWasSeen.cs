/*
 * Acts as a conditional that always returns Running while it tracks a target and raises
 * SightedInTime when that target disappears. OnStart finds the root of the Player-tagged object
 * and, unless customTarget is set, assigns Target and FollowTarget to a random ally, the first
 * ally, or the player. OnUpdate records the last non-null Target. When Target becomes null, it
 * sets SightedInTime and starts a Timer coroutine. After TargetCanBeGoneFor seconds, Timer clears
 * SightedInTime if Target equals the object that was lost, and then re-arms the check.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using System.Collections;

namespace BehaviorDesigner.Runtime.Tasks.Basic.UnityBehaviour
{
    [TaskCategory("Basic/Behaviour")]
    [TaskDescription("Checks if the object is not null if not it Returns Success.")]

    public class ObjectWasSeen : Conditional
    {
        public SharedGameObject Target;
        public SharedBool SightedInTime ;
        private GameObject lastTarget;
        public SharedFloat TargetCanBeGoneFor = 30;
        private bool allowedToRunTimer = true;

        public SharedGameObject FollowTarget;

        public SharedGameObjectList allyList;

        public bool useAllyList;

        public SharedBool customTarget;

        GameObject player;



        public override void OnStart()
        {
            base.OnStart();

            player = GameObject.FindGameObjectWithTag("Player").transform.root.gameObject;


            if (customTarget.Value)
            {
                return;
            }

            if (useAllyList)
            {
                int rand = 0;
                if(allyList.Value != null)

                {

                    // The integer Random.Range excludes its max, so this yields 0 to Count-1, or 0
                    // for an empty list.
                    rand = UnityEngine.Random.Range(0, allyList.Value.Count);
                }

                if (allyList.Value != null && allyList.Value.Count > 0 && allyList.Value[rand] != null)
                {
                    Target.Value = allyList.Value[rand];
                    FollowTarget.Value = allyList.Value[rand];
                }
                else if (allyList.Value != null && allyList.Value.Count > 0 && allyList.Value[0] != null)
                {
                    lastTarget = allyList.Value[0];
                    Target.Value = allyList.Value[0];
                    FollowTarget.Value = allyList.Value[0];
                }
                else
                {
                    lastTarget = player;
                    Target.Value = player;
                    FollowTarget.Value = player;
                }

            }
            else
            {

                lastTarget = player;
                Target.Value = player;
                FollowTarget.Value = player;
            }
            


        }

        // Update is called once per frame
        public override TaskStatus OnUpdate()
        {

           

            // The player is substituted only when no target has ever been recorded.
            if(Target.Value == null && lastTarget == null)
            {

                Target.Value = player;

            }


            if (Target.Value != lastTarget && Target.Value!= null)
            {

                lastTarget = Target.Value;

            }


            // allowedToRunTimer allows only one Timer at a time until the running one finishes.
            if (allowedToRunTimer && lastTarget != null && Target.Value == null)
            {

                                    
                StartCoroutine(Timer());
                SightedInTime.Value = true;
                allowedToRunTimer = false;
                 
            }

           
            return TaskStatus.Running;
        }

        IEnumerator Timer()
        {
            // Snapshots the lost object, so a later reassignment of lastTarget does not change
            // what the timer compares against.
            GameObject currentTarget = lastTarget;
            FollowTarget.Value = lastTarget;

            yield return new WaitForSeconds(TargetCanBeGoneFor.Value);
            

            // Target was null when the timer started, so SightedInTime is cleared only if that
            // same object is Target again.
            if (Target.Value == currentTarget)
            {

                SightedInTime.Value = false;
                
            }
            allowedToRunTimer = true;


        }

        /// <summary>
        /// Re-arms the timer check and clears the sighted flag without waiting for a Timer to
        /// finish.
        /// </summary>
        private void LightReset()
        {
            allowedToRunTimer = true;
            SightedInTime = false;


        }
        public override void OnReset()
        {
            base.OnReset();
        }
    }
}
