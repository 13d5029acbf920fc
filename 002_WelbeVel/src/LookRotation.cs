/*
 * Turns this object every frame to face the main camera, keeping world up as its up direction.
 */
using UnityEngine;

public class LookRotation : MonoBehaviour {

    void Update()
    {
        if (Camera.main)
        {
            transform.LookAt(Camera.main.transform.position, -Vector3.down);
        }
    }
}
