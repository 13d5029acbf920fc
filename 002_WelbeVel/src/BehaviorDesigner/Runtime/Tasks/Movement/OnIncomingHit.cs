/*
 * Behavior-tree condition that watches the root object's Health each tick and, when health drops
 * and agroOnHit is set, may point the shared followTarget at the last attacker. It never finishes
 * on its own and always reports Running.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription ("This task gives some behaviour options when getting hit.")]
    [TaskCategory ("Movement")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}CanSeeObjectIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=11")]
    public class OnIncomingHit : Conditional
    {

        [Tooltip ("toggle if you want to make hits agro the agent towards the attacker")]
        public bool agroOnHit = false;
        [Tooltip ("set this on FollowTarget (neccessary for Agro).")]
        public SharedGameObject followTarget;
        [Tooltip ("toggle if you don't want to agro with each hit, but rather have a chance to agro.")]
        public bool useRandomAgroChance = false;
        [Tooltip ("% amount of how much each cannonball has a chance to agro.")]
        public float agroChancePercentage;

        Health health;
        GameObject attacker;
        float lastHealth;
        float currentHealth;

        public override TaskStatus OnUpdate ()
        {
            // The first tick only caches Health and seeds both readings, so a drop can only be
            // noticed from the second tick on.
            if (health == null)
            {
                health = transform.root.GetComponent<Health> ();
                currentHealth = health.CurrentHealth;
                lastHealth = currentHealth;
            }
            else if (health.lastAttacker != null)
            {
                // The attacker is refreshed before the drop check, so a hit and its attacker are
                // picked up in the same tick.
                attacker = health.lastAttacker.gameObject;
            }

            if (health != null)
            {

                currentHealth = health.CurrentHealth;

                if (lastHealth > currentHealth)
                {
                    if (agroOnHit)
                    {
                        Agro ();
                    }
                    // lastHealth only moves down: after healing, a hit counts only once health
                    // falls below the earlier low.
                    lastHealth = currentHealth;
                }

            }
            return TaskStatus.Running;
        }

        private void Agro ()
        {
            // If the attacker is already the follow target, no new roll is made.
            if (followTarget.Value != attacker)
            {
                if (useRandomAgroChance)
                {
                    // The int overload gives 0 to 99, so a setting of 25 agros on 26 of the 100
                    // values.
                    float randomChance = Random.Range (0, 100);
                    if (randomChance <= agroChancePercentage)
                    {
                        followTarget.Value = attacker;
                    }
                }
                else
                {
                    followTarget.Value = attacker;
                }
            }
        }
    }
}
