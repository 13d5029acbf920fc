/*
 * Spins this object about its local X axis in proportion to its parent ship's speed.
 */
using UnityEngine;

public class VelocityRotate : MonoBehaviour
{
    private Ship _ship;
    private Transform _transform;
    private Vector3 dir;
    private bool initialized;

    void Start()
    {
        _ship = GetComponentInParent<Ship>();
        _transform = transform;
        dir = new Vector3(1, 0, 0);
        initialized = _ship != null;
      
    }

    void FixedUpdate()
    {
        if (!initialized)
            return;
        // For example, speed 2 with a 0.02 s step turns the object 0.12 degrees.
        dir.x = Time.deltaTime * _ship.CurrentSpeed * 3;
        _transform.Rotate(dir, Space.Self);
    }
}
