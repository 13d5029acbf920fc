/*
 * Draws an editor gizmo line toward the target, with the direction held near this object's forward
 * vector.
 */
using UnityEngine;

public class ClampAngle : MonoBehaviour
{

    public Transform target;

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + ( DoClampAngle(transform.forward, (target.position - transform.position).normalized, 10f) * 100f));    
    }

    Vector3 DoClampAngle(Vector3 forward, Vector3 v3, float snapAngle)
    {
        Debug.Log(forward);
        Debug.Log(v3);
        // x stays within 0.3 of forward.x, and z stays at least forward.z minus 0.3.
        v3.x = Mathf.Clamp(v3.x, forward.x - 0.3f, forward.x + 0.3f);
        v3.z = Mathf.Max(v3.z, forward.z - 0.3f);
        return v3;
    }
}
