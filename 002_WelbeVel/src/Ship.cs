/*
 * Base movement for ships. Update turns throttle, brake and steering input into a smoothed
 * currentSpeed and currentRotation, and FixedUpdate drives the Rigidbody toward those values with
 * force and torque. Subclasses write the input fields, and each Navigation call clears them at its
 * end. Temporary boosts to speed, acceleration and rotation are added on top of the inspector
 * values and removed later by timed Invoke calls. After applying forces, both FixedUpdate and
 * FixedPullForceUpdate (which also pulls the ship toward a whirlpool point) force the ship upright
 * and set its height directly.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    [Header("Ship Movement")]
    // Handles movements of all ship
    public float Speed;               // How fast can ship travel
    public float Acceleration;        // How fast can ship accelerate
    public float RotationSpeed;       // How fast can ship rotate

    protected float speedModifier = 1;
    protected float steerInput;
    protected float throttleInput;
    protected float brakeInput;
    protected float currentSpeed;
    protected float currentRotation;
    protected float speedIncrease;
    protected float accelerationIncrease;
    protected float rotationIncrease;

    /// <summary>
    /// This large gain makes the force act like a velocity controller, proportional to the gap
    /// between desired and actual velocity.
    /// </summary>
    protected float velocityMultiplier = 12000f;
    protected float torqueMultiplier = 0.1f;
    protected float desiredRotation;

    protected Transform _transform;
    protected Vector3 _rotation;
    protected Vector3 _up;
    private float startHeight;
    protected float _fixedDelta, _deltaTime;

    public Rigidbody Rigidbody { get; protected set; }
    public float ShipSize { get; protected set; }
    public float CurrentSpeed { get { return currentSpeed; } }
    public float CurrentRotation { get { return currentRotation; } }

    /// <summary>
    /// Navigation runs only while this is true, which it is by default.
    /// </summary>
    protected bool disableInput = true;
    protected virtual void OnEnable()
    {
        Rigidbody = GetComponent<Rigidbody>();
        if (Rigidbody != null)
        {
            // Mass and constraints are reset on every enable, leaving only yaw and horizontal
            // movement free.
            Rigidbody.mass = 500;
            Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ;
        }

        _up = Vector3.up;
        _fixedDelta = Time.fixedDeltaTime;

    }
    protected virtual void OnDisable()
    {

    }
    protected virtual void Awake()
    {
        _transform = this.transform;

    }
    protected virtual void Start()
    {
        startHeight = _transform.position.y;
    }
    protected virtual void OnDestroy()
    {

    }
    protected virtual void Update()
    {
        _deltaTime = Time.deltaTime;
        if (disableInput)
        {
            Navigation();
        }
    }
    protected virtual void FixedUpdate()
    {
        if (Rigidbody != null)
        {
            // The force pushes the actual velocity toward forward times currentSpeed; when the two
            // match, no force is added.
            Vector3 _velocity = _transform.forward * currentSpeed - Rigidbody.velocity;
            Rigidbody.AddForce(_velocity * velocityMultiplier, ForceMode.Force);

            // The target yaw rate is mapped through the inertia tensor into world space, and the
            // current angular velocity is subtracted before the impulse is applied.
            Vector3 desiredAngularVelocity = new Vector3(0, desiredRotation * _fixedDelta * torqueMultiplier, 0);
            Quaternion rotation = _transform.rotation * Rigidbody.inertiaTensorRotation;
            Vector3 eulerRotation = rotation * Vector3.Scale(Rigidbody.inertiaTensor, (Quaternion.Inverse(rotation) * desiredAngularVelocity));
            Rigidbody.AddTorque(eulerRotation - Rigidbody.angularVelocity, ForceMode.Impulse);

            // Pitch, roll and height are overwritten after the forces each step, pinning the ship
            // at y = 0.
            _transform.localEulerAngles = new Vector3(0, _transform.localEulerAngles.y, 0);
            _transform.position = new Vector3(_transform.position.x, 0, _transform.position.z);
        }
    }
    /// <summary>
    /// Unlike FixedUpdate, this needs a non-null Rigidbody. It also adds a velocity of length force
    /// pointing from playerPos toward whirlPoolPos, and it pins the height to startHeight (recorded
    /// in Start) instead of 0.
    /// </summary>
    protected virtual void FixedPullForceUpdate(float force, Vector3 whirlPoolPos, Vector3 playerPos)
    {
        Vector3 direction = (playerPos - whirlPoolPos).normalized;
        Vector3 _velocity = -direction * force + _transform.forward * currentSpeed - Rigidbody.velocity;
        Rigidbody.AddForce(_velocity * velocityMultiplier, ForceMode.Force);

        Vector3 desiredAngularVelocity = new Vector3(0, desiredRotation * _fixedDelta * torqueMultiplier, 0);
        Quaternion rotation = _transform.rotation * Rigidbody.inertiaTensorRotation;
        Vector3 eulerRotation = rotation * Vector3.Scale(Rigidbody.inertiaTensor, (Quaternion.Inverse(rotation) * desiredAngularVelocity));
        Rigidbody.AddTorque(eulerRotation - Rigidbody.angularVelocity, ForceMode.Impulse);

        _transform.localEulerAngles = new Vector3(0, _transform.localEulerAngles.y, 0);
        _transform.position = new Vector3(_transform.position.x, startHeight, _transform.position.z);
    }
    protected void IncreaseSpeed(float amount, float time)
    {
        this.speedIncrease = amount;
        // Invoke looks the reset method up by name, so renaming it stops the reset. A second call
        // overwrites the amount, but the first pending reset still fires: for 5 s boosts at t=0
        // and t=3, the boost ends at t=5.
        Invoke("ResetSpeedIncrease", time);
    }
    void ResetSpeedIncrease()
    {
        this.speedIncrease = 0;
    }
    protected void IncreaseAcceleration(float amount, float time)
    {
        this.accelerationIncrease = amount;
        Invoke("ResetAcceleration", time);
    }
    void ResetAcceleration()
    {
        this.accelerationIncrease = 0;
    }
    protected virtual void IncreaseRotationSpeed(float amount, float time)
    {
        this.rotationIncrease = amount;

        Invoke("ResetRotationSpeed", time);
    }

    protected virtual void ResetRotationSpeed()
    {
        this.rotationIncrease = 0;
    }

    protected virtual void Navigation()
    {
        // The target speed goes negative when brake exceeds throttle, so braking past zero
        // reverses; e.g. Speed 20 with full brake targets -20.
        float max = (Speed + speedIncrease) * speedModifier * (throttleInput + -brakeInput);
        if (this.currentSpeed != max)
        {
            float acceleration = Acceleration + this.accelerationIncrease;
            // Slowing down without the brake decelerates at half rate; e.g. with Acceleration 10
            // the speed drops 5 units per second.
            if (this.currentSpeed > max && brakeInput == 0)
                acceleration = (Acceleration + this.accelerationIncrease) / 2;

            this.currentSpeed = Mathf.MoveTowards(this.currentSpeed, max, _deltaTime * acceleration);

            OnSpeedChanged();
        }

        float normalizedCurrentSpeed = this.currentSpeed / ((Speed + speedIncrease) * speedModifier);

        // A zero top speed with zero currentSpeed gives 0/0 = NaN, which is treated as stopped.
        if (float.IsNaN(normalizedCurrentSpeed))
            normalizedCurrentSpeed = 0;

        // Steering keeps 40% of its authority at rest and reaches full authority at 60% of top
        // speed; e.g. RotationSpeed 90, full steer and normalized speed 0.3 give desiredRotation
        // 63.
        float rotFactor = Mathf.Clamp01(0.4f + Mathf.Abs(normalizedCurrentSpeed));

        // Negative speed flips the steering direction, as when reversing.
        float sign = normalizedCurrentSpeed == 0 ? 1f : Mathf.Sign(normalizedCurrentSpeed);

        desiredRotation = RotationSpeed * steerInput * rotFactor * sign;

        if (desiredRotation != this.currentRotation)
        {
            this.currentRotation = Mathf.MoveTowards(this.currentRotation, desiredRotation, _deltaTime * RotationSpeed);
        }

        // The transform turns by currentRotation degrees per second about _up, in addition to the
        // torque applied in FixedUpdate.
        _rotation.x = _up.x * (_deltaTime * this.currentRotation);
        _rotation.y = _up.y * (_deltaTime * this.currentRotation);
        _rotation.z = _up.z * (_deltaTime * this.currentRotation);

        this.transform.Rotate(_rotation);

        // Inputs are cleared each frame, so they must be reapplied every frame; otherwise the
        // additive input handlers would keep growing them.
        steerInput = 0;
        throttleInput = 0;
        brakeInput = 0;
    }

    protected virtual void OnSpeedChanged() { }

    public void SetShipSize(float size)
    {
        this.ShipSize = size;
        // The size is also registered with EventManager together with this transform.
        EventManager.RegisterShipSize(this.transform, ShipSize);
    }
}
