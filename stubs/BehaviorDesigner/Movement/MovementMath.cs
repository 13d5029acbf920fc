// Stand-in for Behavior Designer's MovementMath helper: where a moving target will be after some seconds.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public static partial class MovementMath
    {
        /// <summary>
        /// The target's position moved on by velocity for the given seconds; with keepHeight the
        /// result stays at the target's own height.
        /// </summary>
        public static Vector3 PredictedLocation(Transform target, Vector3 velocity, float seconds, bool keepHeight)
        {
            Vector3 predicted = target.position + velocity * seconds;
            if (keepHeight)
            {
                predicted.y = target.position.y;
            }
            return predicted;
        }
    }
}
