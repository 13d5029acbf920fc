using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 Direction;

	// Update is called once per frame
	void Update ()
	{
		// Direction is in degrees per second about local axes, scaled by frame time.
		transform.localRotation *= Quaternion.Euler (Direction * Time.deltaTime);
	}
}
