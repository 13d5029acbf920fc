using UnityEngine;

/// <summary>
/// Flies an aircraft for the AirCraft behaviour tasks. The tasks only set the inputs (throttle,
/// turn and climb); every frame the craft eases its speed toward the throttle's target, turns and
/// climbs at fixed rates and moves along its nose.
/// </summary>
public class AirCraftController : MonoBehaviour
{
    public float MaxSpeed = 60f;
    public float MinSpeed = 20f;
    public float Acceleration = 10f;
    public float TurnSpeed = 45f;
    public float ClimbSpeed = 30f;

    private float speed;
    private bool accelerating;
    private float turnInput;
    private float climbInput;

    void Start()
    {
        speed = MinSpeed;
    }

    public void Accelerate()
    {
        accelerating = true;
    }

    public void DeAccelerate()
    {
        accelerating = false;
    }

    public void TurnLeft()
    {
        turnInput = -1f;
    }

    public void TurnRight()
    {
        turnInput = 1f;
    }

    public void HeadUp()
    {
        climbInput = 1f;
    }

    /// <summary>
    /// Stops turning and climbing, so the craft flies straight on.
    /// </summary>
    public void HeadForward()
    {
        turnInput = 0f;
        climbInput = 0f;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        speed = Mathf.MoveTowards(speed, accelerating ? MaxSpeed : MinSpeed, Acceleration * dt);

        // A positive x rotation pitches the nose down in Unity, so climbing turns the other way.
        transform.Rotate(-climbInput * ClimbSpeed * dt, turnInput * TurnSpeed * dt, 0f);
        transform.position += transform.forward * speed * dt;
    }
}
