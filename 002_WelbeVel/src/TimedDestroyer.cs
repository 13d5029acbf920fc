/*
 * Destroys its GameObject on the first frame elapsed time exceeds Deadline seconds.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour
{
	float counter;
	public float Deadline = 5.0f;

	void Update ()
	{
        counter += Time.deltaTime;
        if (counter > Deadline)
        {
            Destroy(gameObject);
        }
	}
}
