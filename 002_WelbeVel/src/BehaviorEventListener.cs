/*
 * Forwards a ship attack on a GameObject to any OnShipAttack subscribers, passing that object's
 * transform.
 */
using UnityEngine;
using static EventManager;

public class BehaviorEventListener : MonoBehaviour
{
    public GenericDelegate<Transform> OnShipAttack;

    public void ShipAttack(GameObject target)
    {
        if (OnShipAttack != null)
        {
            OnShipAttack(target.transform);
        }
    }
}
