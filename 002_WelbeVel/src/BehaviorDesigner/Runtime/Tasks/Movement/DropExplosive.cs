/*
 * Drops a batch of explosives at the agent's position, one coroutine per explosive with staggered
 * delays. The task succeeds once the whole batch has dropped and every pooled explosive is
 * inactive again. The first start sizes the batch, optionally from the agent's level, and creates
 * the pool. Later runs reuse pooled explosives by index instead of instantiating new ones. The
 * counter droppedThisRound is shared by the coroutines and OnUpdate and ties finished drops to the
 * task status.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Action")]
    [TaskDescription("Drops an explosive behind the user")]
    [TaskIcon("Assets/Behavior Designer Tactical/Editor/Icons/{SkinColor}FlankIcon.png")]
    public class DropExplosive : NavMeshMovement
    {
        [Tooltip("literally the prefab of the explosive.")]
        public GameObject explosivePrefab;
        [Tooltip("time before automatic explosion")]
        public float activeTime;
        [Tooltip("how long to sprint before dropping mines.")]
        public float dropDelay;
        [Tooltip("amount of explosives being dropped in one go.")]
        public int amountDropped;

        [Tooltip("toggle on to make the amount of explosive drops in one go dependent on level.")]
        public bool levelDependent;
        [Tooltip("maximum amount of explosives allowed to drop if drop is dependent on level. max level is max amount.")]
        public int maxAmountToDrop;
        public SharedInt maxLevel;

        [Tooltip("toggle if you want to use offset.")]
        public bool useOffset;
        [Tooltip("offset that is possible for a mine to drop away from the agent. The higher the offset, the farther away mines can drop from the agent. only affects x axis (sides).")]
        public float xOffset;

        /// <summary>
        /// Pool indexed by drop index; it is created in RunOnce and grows until it holds
        /// amountDropped explosives.
        /// </summary>
        private List<GameObject> currentExplosives;

        private int level;

        private int droppedThisRound;

        private bool runOnce;
        
        public override void OnStart()
        {
            base.OnStart();
            droppedThisRound = 0;
            // RunOnce runs only on the first start, so a level-based amount stays fixed at the
            // value computed then.
            if (!runOnce)
            {
                RunOnce();
                runOnce = true;
            }

            for (int i = 0; i < amountDropped; i++)
            {
                // Drop i waits (i + 1) / 2 + dropDelay seconds; with dropDelay 2, drops 0, 1 and 2
                // land at 2.5, 3 and 3.5 seconds.
                StartCoroutine(DropMine(i, i + 1)); // i + 1 to avoid start with 0.
            }
        }

        /// <summary>
        /// Initializes the current explosive list.
        /// </summary>
        public void RunOnce()
        {
            currentExplosives = new List<GameObject>();

            if (levelDependent)
            {
                if (maxAmountToDrop > 0)
                {
                    level = gameObject.GetComponentInParent<Enemy>().Level;
                    // Scales linearly with level and rounds up: maxAmountToDrop 3, maxLevel 10 and
                    // level 4 give ceil(1.2) = 2.
                    amountDropped = Mathf.CeilToInt(((float)maxAmountToDrop / maxLevel.Value) * level);
                }
            }
        }

        /// <summary>
        /// Is the task that delays and drops the mine, and also makes it active.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public IEnumerator DropMine(int index, float seconds)
        {
            yield return new WaitForSeconds((seconds / 2) + dropDelay); // divided by two to shorten wait to half the seconds
            // The drop point is read after the delay, so each explosive lands where the agent's
            // root is at that moment, not where it stood at task start.
            Vector3 location = gameObject.transform.root.position;
            if (currentExplosives.Count < amountDropped)
            {
                GameObject gO = GameObject.Instantiate(explosivePrefab, SetLocationWithOffset(location, index), Quaternion.identity);
                ExplosiveCrate ex = gO.GetComponent<ExplosiveCrate>();
                ex.self = gameObject;
                ex.SetCurrentActiveTime(activeTime);
                currentExplosives.Add(gO);
            }
            else
            {
                // Once the pool is full, an explosive is repositioned and re-enabled only if it
                // has gone inactive; one that is still active stays where it is, yet the drop is
                // still counted.
                GameObject gO = currentExplosives[index];
                if (!gO.activeInHierarchy)
                {
                    gO.transform.position = SetLocationWithOffset(location, index);
                    gO.SetActive(true);
                }
            }
            droppedThisRound++;
        }

        /// <summary>
        /// Sets the location of the explosives onto a certain offset.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Vector3 SetLocationWithOffset(Vector3 location, int index)
        {
            if (useOffset)
            {

                // Odd indices shift toward world -x and even ones toward +x, so with xOffset 1 the
                // drops alternate one unit either side along the world x axis.
                if (index % 2 != 0)
                {
                    location.x -= xOffset;
                }
                else
                {
                    location.x += xOffset;
                }
            }
            return location;
        }

        /// <summary>
        /// Update is called on ever update. for updating run-time situations.
        /// </summary>
        /// <returns></returns>
        public override TaskStatus OnUpdate()
        {
            int count = 0;
            for (int i = 0; i < currentExplosives.Count; i++)
            {
                if (currentExplosives[i].activeInHierarchy == false)
                {
                    count++;
                }
            }

            // The counter shows that every coroutine has fired, and the inactive count shows that
            // every pooled explosive is spent. With amountDropped 0 both hold at once, so the task
            // succeeds on its first update.
            if (droppedThisRound >= amountDropped && count == amountDropped)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }
        }
    }
}
