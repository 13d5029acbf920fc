/*
 * Tracks the root objects of colliders inside a trigger. While any are present, it announces a
 * target through FireOnEnemy every half second. Enter and exit events keep the list and start or
 * stop the loop. The loop prefers the weakest living target and sends null when none remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EnemyDetection : MonoBehaviour {
    public class FireEvent : UnityEngine.Events.UnityEvent<Transform>
    {
    }   
    private class Target
    {
        public Transform Enemy;

        public Health Health;
        public Target(Transform t)
        {
            Enemy = t;
            Health = t.GetComponent<Health>();
        }
    }

    private Transform curTarget;
    private List<Target> targets = new List<Target>();

    public FireEvent FireOnEnemy = new FireEvent();

    public void OnTriggerEnter(Collider other)
    {

        Target target = new Target(other.transform.root);
        targets.Add(target);

        // Only the first entry starts the loop; an object entering with several colliders is
        // listed once per collider.
        if (targets.Count == 1)
        {
            StartCoroutine("LoopThroughTargets");
        }
       
    }
    public void OnTriggerExit(Collider other)
    {

       

        // Each exit removes one matching entry. If that object was the current target, the target
        // is cleared and a null event is sent.
        targets.Remove(targets.Find(x => x.Enemy == other.transform.root));

        if (targets.Count == 0)
        {
            StopCoroutine("LoopThroughTargets");
        }

        // Checks if target is being attacked
        if(curTarget == other.transform.root)
        {
            curTarget = null;

            if (FireOnEnemy != null)
            {
                FireOnEnemy.Invoke(null);
            }
        }
    }

    private IEnumerator LoopThroughTargets()
    {
        while (targets.Count > 0)
        {
            // with more than one target, pick the living one with the lowest health

            if (targets.Count > 1)
            {
                // Sorts by ascending CurrentHealth, e.g. 30, 80, 100, then drops dead entries from
                // the front until a living one leads.
                targets.Sort((x, y) => x.Health.CurrentHealth.CompareTo(y.Health.CurrentHealth));

                while (targets.Count > 0 && !targets[0].Health.IsAlive())
                {
                    targets.RemoveAt(0);
                }
            }
            curTarget = targets.Count > 0 && targets[0].Health.IsAlive() ? targets[0].Enemy : null;
            if (FireOnEnemy != null)
            {
                FireOnEnemy.Invoke(curTarget);
            }

            yield return new WaitForSeconds(0.5f);
        }

        yield return null;
    }
   
}
