using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Waits for a time lerped between lowestWaitTime and highestWaitTime by the level's position
    /// between minimumLevelToUse and maxLevel.
    /// </summary>
    [TaskDescription("Wait a specified amount of time. The task will return running until the task is done waiting. It will return success after the wait time has elapsed. changes wait time based on level")]
    [TaskIcon("{SkinColor}WaitIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
    public class LevelBasedWait : Action
    {
        [Tooltip("The lowest amount of time to wait.")]
        public float lowestWaitTime = 4;
        [Tooltip("The highest amount of time to wait.")]
        public float highestWaitTime = 15;
        [Tooltip("The minimum level the gameobject needs to be to use the child task.")]
        public int minimumLevelToUse = 10;
        [Tooltip("Toggle on to increase wait time from low to high. toggle of to decrease wait time from high to low.")]
        public bool waitTimeIncrease;
        [Tooltip("The max level possible in game")]
        public SharedInt maxLevel;

        // The amount of time to wait
        private float waitDuration;
        // The time that the task was started
        private float startTime;
        // The time that the task was paused
        private float pauseTime;
        private int level;
        private int levelDiff;

        // Wait the specified duration of time
        public override void OnStart()
        {
            level = gameObject.GetComponentInParent<Enemy>().Level;
            startTime = Time.time;

            // Example: minimum 10, max 20, level 15 gives 0.5, so the default times wait 9.5 s.
            // InverseLerp already clamps to the 0–1 range.
            float timeLerp = Mathf.InverseLerp(minimumLevelToUse, maxLevel.Value, level);
            if (timeLerp > 1f)
            {
                timeLerp = 1f;
            }
            if (waitTimeIncrease)
            {
                waitDuration = Mathf.Lerp(lowestWaitTime, highestWaitTime, timeLerp);
            }
            else
            {
                waitDuration = Mathf.Lerp(highestWaitTime, lowestWaitTime, timeLerp);
            }
        }

        // Return success once the wait time has elapsed. Return running if the task is still waiting.
        public override TaskStatus OnUpdate()
        {
            // Below the minimum level, the task fails on its first update without waiting.
            if (level < minimumLevelToUse)
            {
                return TaskStatus.Failure;
            }
            return (startTime + waitDuration < Time.time) ? TaskStatus.Success : TaskStatus.Running;
        }

        // The task has been paused
        public override void OnPause(bool paused)
        {
            if (paused)
            {
                pauseTime = Time.time;
            }
            else
            {
                // Make sure the wait time doesn't include the amount of time when the task is paused
                startTime += (Time.time - pauseTime);
            }
        }
    }
}
