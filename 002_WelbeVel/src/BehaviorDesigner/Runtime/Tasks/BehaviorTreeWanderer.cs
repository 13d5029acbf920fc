/*
 * Marks a behavior tree reference task for an enemy wanderer, exposing shared variables for
 * target, speeds, agents, distances and tag choice alongside a difficulty setting; the class adds
 * no logic of its own.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Behavior Tree Reference for enemy wanderer.")]
    [TaskIcon("BehaviorTreeReferenceIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=53")]
    public class BehaviorTreeWanderer : BehaviorReference
    {
        /// <summary>
        /// Difficulty is a plain int rather than a shared variable, so it is not bound to a
        /// behavior tree variable and nothing here checks its range.
        /// </summary>
        [Tooltip("set how fast the enemy reacts. 0 easy, 1 medium , 2 hard")]
        public int Difficulty; 
        public SharedGameObject Target;
        public SharedFloat Speed;
        public SharedFloat rotationSpeed;
        public SharedGameObjectList setAgents;
        public SharedFloat moveDistance;
        public SharedFloat stopDistance;
        public SharedString targetTag;
        public SharedBool useTag;
        public SharedBool useTagAndTarget;
    }
}
