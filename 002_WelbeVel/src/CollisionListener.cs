/*
 * Forwards physics collisions to OnCollisionEnterEvent, but only for contacts whose own collider
 * was registered through SetListenedColliders, passing the collision and the contact point.
 */
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
	public EventManager.GenericDoubleDelegate<Collision, Vector3> OnCollisionEnterEvent;
	Collider[] listenedColliders;

	public void SetListenedColliders (Collider[] colliders)
	{
		listenedColliders = colliders;
	}

	public void OnCollisionEnter (Collision col)
	{
		if (OnCollisionEnterEvent != null)
		{
			for (int i = 0; i < col.contacts.Length; i++)
			{
				for (int j = 0; j < listenedColliders.Length; j++)
				{
					// The event fires once per matching contact, so one collision touching two
					// listened colliders fires it twice.
					if (col.contacts[i].thisCollider == listenedColliders[j])
					{
						OnCollisionEnterEvent (col, col.contacts[i].point);
					}
				}
			}
		}
	}
}
