/*
 * Any collider entering the trigger deals infinite damage to a Health on its root object.
 */
using UnityEngine;

public class InstantKillTrigger : MonoBehaviour
{
	float damage = Mathf.Infinity;

	void Start ()
	{

	}

	void OnTriggerEnter (Collider col)
	{
		Health otherHealth = col.transform.root.GetComponent<Health> ();

		if (otherHealth != null)
		{
			otherHealth.Damage (damage);
		}
	}
}
