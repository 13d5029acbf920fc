/*
 * Moves the object each physics step by a decaying Direction velocity plus a constant downward
 * Gravity set in Start.
 */
using UnityEngine;

public class MoveInDirection : MonoBehaviour, IDirectionMover
{
	#region Interface stuff

    public Vector3 Direction { get; set; }
    public Vector3 Gravity { get; set; }
    public float Speed { get; set; }

	#endregion

	void Start ()
	{
		Gravity = new Vector3 (0, -50, 0);
	}

    void FixedUpdate ()
    {
		// With a 0.02 step, Direction shrinks about 2% per step.
		Direction -= Direction * .98f * Time.deltaTime;
		transform.position += (Direction + Gravity) * Time.deltaTime;
    }
}
