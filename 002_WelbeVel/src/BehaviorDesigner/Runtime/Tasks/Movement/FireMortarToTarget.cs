/*
 * Fires a volley of mortars at a moving target. Each shot samples the target's position twice and
 * projects it forward by the time to impact. It then spawns or reuses a launch object at the agent
 * and a Mortar-driven hit marker at the predicted point. Coroutines stagger the shots one second
 * apart and share the sampled positions through fields, and the last shot sets a flag. RunOnce,
 * called on the first start, builds the pools and fixes the volley size and impact delay from the
 * agent's level. OnUpdate succeeds only after that flag is set and every pooled object is
 * inactive.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;


namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Action")]
    [TaskDescription("Fires mortars to the target.")]
    [TaskIcon("Assets/Behavior Designer Tactical/Editor/Icons/{SkinColor}FlankIcon.png")]
    public class FireMortarToTarget : NavMeshMovement
    {
        public GameObject fireMortar;

        public GameObject mortarHit;

        [Tooltip("Layer of Objects this mortar can deal damage to")]
        public LayerMask LayersAbleToHit;

        [Tooltip("The target of the mortar")]
        public SharedGameObject Target;

        [Tooltip("The GameObject that the tasks operates on. if null task GameObject is used.")]
        public SharedGameObject Self;

        [Tooltip("The max level possible in game")]
        public SharedInt maxLevel;

        [Tooltip("the amount of time before impact if based on level is NOT selected")]
        public float secondsBeforeImpact;

        [Tooltip("toggle on if you want the time before impact to be based on the enemy level")]
        public bool levelBasedImpact;

        [Tooltip("The lowest amount of time before impact if based on level is selected")]
        public int lowestTimeBeforeImpact;

        [Tooltip("The highest amount of time before impact if based on level is selected")]
        public int highestTimeBeforeImpact;

        [Tooltip("Amount of mortars fired each time")]
        public int mortarAmount;

        [Tooltip("makes amount of mortars fired each time dependent of the agent's level")]
        public bool levelBasedAmount;

        [Tooltip("max amount of mortars allowed to fire each time. This will be the amount shot on max level")]
        public int maxMortarAmount;

        [Tooltip("toggle to use offset on distance")]
        public bool distanceBasedOffset;

        [Tooltip("the max random x offset when target is far away.")]
        public float xOffset;

        [Tooltip("nearest distance to start shoot with random x offset.")]
        public float nearestOffsetDistance;

        /// <summary>
        /// Created once and yielded by every Extrapolate call; it sets the 0.9-second sampling
        /// window.
        /// </summary>
        private WaitForSeconds wfs;

        private List<GameObject> existingFireMortars;

        private List<GameObject> existingMortarHits;

        /// <summary>
        /// existingMortarScripts[i] is the Mortar component of existingMortarHits[i]; FireMortar
        /// appends to both lists together, so their indices match.
        /// </summary>
        private List<Mortar> existingMortarScripts;

        /// <summary>
        /// position and the two target locations are shared by all Extrapolate coroutines, and
        /// SetTargetLocationWithOffset reads whatever values were written last.
        /// </summary>
        private Vector3 position;

        private GameObject prevGameObject;

        private Vector3 oldTargetLocation;

        private Vector3 newTargetLocation;

        /// <summary>
        /// Cleared on every start and set when the shot with the last index fires, so OnUpdate
        /// cannot count a pool that is idle before any shot as a finished volley.
        /// </summary>
        private bool taskSucces;

        private bool runOnce;

        public float MortarExplosionSize = 20f;

        public override void OnStart()
        {
            base.OnStart();

            // Level-based values are computed only here on the first start, so later level changes
            // leave mortarAmount and secondsBeforeImpact as they were.
            if (!runOnce)
            {
                RunOnce();
            }

            taskSucces = false;
            var currentGameObject = GetDefaultGameObject(Self.Value);
            if (currentGameObject != prevGameObject)
            {

                prevGameObject = currentGameObject;
            }

            for (int i = 0; i < mortarAmount; i++)
            {
                StartCoroutine(PrepareMortar(i));
            }
        }

        public void RunOnce()
        {
            existingFireMortars = new List<GameObject>();

            existingMortarHits = new List<GameObject>();

            existingMortarScripts = new List<Mortar>();

            wfs = new WaitForSeconds(0.9f); // time the magic mortar is active.

            // The Enemy component must sit on the transform root, because the level is read there.
            int level = gameObject.transform.root.GetComponent<Enemy>().Level;
            if (levelBasedAmount)
            {
                mortarAmount = MortarAmountLevelBased(level);
            }
            if (levelBasedImpact)
            {
                secondsBeforeImpact = ImpactDelayLevelBased(level);
            }

            runOnce = true;
        }

        private IEnumerator PrepareMortar(int index)
        {
            // Shot i waits i seconds, longer than the 0.9-second window, so consecutive shots
            // sample at separate times into the shared fields.
            yield return new WaitForSeconds(index);
            StartCoroutine(Extrapolate(index));
        }

        /// <summary>
        /// This extrapolates the targets velocity and location to determine where to shoot the mortar to.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private IEnumerator Extrapolate(int index)
        {
            oldTargetLocation = Target.Value.transform.position;
            yield return wfs;
            position = gameObject.transform.position;
            newTargetLocation = Target.Value.transform.position;
            // This is the displacement over the 0.9-second window, multiplied directly by
            // secondsBeforeImpact: a target that moved (0, 0, 1.8) with 3 seconds to impact is
            // aimed at newTargetLocation + (0, 0, 5.4).
            Vector3 velocity = newTargetLocation - oldTargetLocation;
            Vector3 estimatedTargetLocation = newTargetLocation + (velocity * secondsBeforeImpact);
            estimatedTargetLocation = SetTargetLocationWithOffset(estimatedTargetLocation);
            FireMortar(index, estimatedTargetLocation);
        }

        private void FireMortar(int index, Vector3 location)
        {
            // mortar that gets fired
            if (existingFireMortars.Count < mortarAmount)
            {
                existingFireMortars.Add(GameObject.Instantiate(fireMortar, position, Quaternion.identity));
            }
            else
            {
                // A pooled launch object is reused only when no hit markers exist yet or the hit
                // marker at the same index has gone inactive.
                if ((existingMortarHits.Count == 0 || existingMortarHits[index].activeInHierarchy == false))
                {
                    existingFireMortars[index].transform.position = position;
                    existingFireMortars[index].SetActive(true);
                }
            }

            // prefab of mortar hit location
            if (existingMortarHits.Count < mortarAmount)
            {
                GameObject mH = GameObject.Instantiate(mortarHit, location, Quaternion.identity);
                Mortar script = mH.GetComponent<Mortar>();
                // Damage is read from the root Enemy only when a new marker is created; reused
                // markers receive no damage value here.
                float damage = gameObject.transform.root.GetComponent<Enemy>().MortarDamage;
                existingMortarHits.Add(mH);
                existingMortarScripts.Add(script);
                script.Fire(LayersAbleToHit, damage, null, secondsBeforeImpact, MortarExplosionSize);
            }
            else
            {
                existingMortarScripts[index].UpdatePosition(location);
                existingMortarHits[index].SetActive(true);
                existingMortarScripts[index].FireAgain();
            }

            // The stagger makes shots fire in index order, so the last index marks the end of the
            // volley.
            if (index == mortarAmount - 1)
            {
                taskSucces = true;
            }

        }

        /// <summary>
        /// Calculates the time before impact from min time to max time depeding on level.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private float ImpactDelayLevelBased(int level)
        {
            // Linear from highestTimeBeforeImpact at level 0 down to lowestTimeBeforeImpact at
            // maxLevel: highest 5, lowest 1, maxLevel 10 and level 5 give 5 - 0.4 * 5 = 3 seconds.
            float amount = highestTimeBeforeImpact - ((float)(highestTimeBeforeImpact - lowestTimeBeforeImpact) / maxLevel.Value) * level;
            return amount;
        }

        /// <summary>
        /// Calculates the amount of mortars that will fire depending on the level.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private int MortarAmountLevelBased(int level)
        {
            if (level > maxLevel.Value)
            {
                level = maxLevel.Value;
            }
            // The level is clamped, then scaled and rounded up: maxMortarAmount 4, maxLevel 10 and
            // level 3 give ceil(1.2) = 2 mortars.
            int amount = Mathf.CeilToInt(((float)maxMortarAmount / maxLevel.Value) * level);
            return amount;
        }

        private Vector3 SetTargetLocationWithOffset(Vector3 location)
        {
            // Reads the fields set in Extrapolate, so it must run after them. A random world-x
            // offset in [-xOffset, xOffset] is added only when the target is farther than
            // nearestOffsetDistance.
            float distance = Vector3.Distance(newTargetLocation, position);
            if (distanceBasedOffset)
            {
                if (distance > nearestOffsetDistance)
                {
                    float xRandomOffset = UnityEngine.Random.Range(-xOffset, xOffset);
                    location.x += xRandomOffset;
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
            int countExFire = 0;
            int countExHit = 0;
            for (int i = 0; i < existingFireMortars.Count; i++)
            {
                if (!existingFireMortars[i].activeInHierarchy)
                {
                    countExFire++;
                }
            }
            for (int i = 0; i < existingMortarHits.Count; i++)
            {
                if (!existingMortarHits[i].activeInHierarchy)
                {
                    countExHit++;
                }
            }
            // The counts reach mortarAmount only once every pooled object exists and is inactive,
            // so success waits for the whole volley and its effects to finish.
            if (countExFire == mortarAmount && countExHit == mortarAmount && taskSucces == true)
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
