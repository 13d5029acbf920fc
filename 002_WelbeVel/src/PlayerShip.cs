/*
 * Player-controlled ship that adds a visual banking and bobbing layer on top of the physics
 * movement from Ship. Each frame, Update runs the base navigation first and then Bank. Bank reads
 * the currentRotation and currentSpeed that navigation just set, then tilts and lifts the child
 * ShipObject without touching the Rigidbody. The input handlers add into the base class's input
 * fields, which Ship.Navigation reads and then zeroes every frame, so input has to be fed again
 * each frame. Ram collisions with other ships are rate-limited and reported to EventManager, and
 * hits reported by Health start a damage effect.
 */
using UnityEngine;

public class PlayerShip : CharacterShip
{
    [Header("Bank")]
    public Transform ShipObject;
    public float MaxSideBank = 10f;
    public float MaxForwardBank = 3f;
    public float ForwardBankSpeed = 1f;
    public float SideBankSpeed = 10f;
    public AnimationCurve BankCurve;

    [SerializeField]
    private float _secondsBetweenCollisionNotify = 1f; // How many seconds between ship and object collisions notification

    /// <summary>
    /// Sign of the forward-bank target; it flips between 1 and -1 each time the target is reached,
    /// which rocks the bow back and forth.
    /// </summary>
    private float forwardBankDir = 1f;
    private float currentSideBank;
    private float currentForwardBank;
    private float currentBuoyancy;

    private float _lastUnknownObjectCollisionTime;
    private Vector3 _localPosition = Vector3.zero;

    public override bool IsPlayerController { get { return true; } }

    protected override void Update()
    {
        // The base Update runs Navigation first, so Bank sees this frame's rotation and speed.
        base.Update();

        Bank();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribed here and removed in OnDisable, so re-enabling the component does not add a
        // second handler.
        this.Health.OnHit += OnTakenDamage;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        this.Health.OnHit -= OnTakenDamage;
    }

    protected override void OnTakenDamage(DamageInfo damageInfo)
    {
        if (DamageUIFX.Instance != null)
            DamageUIFX.Instance.PlayDamageFx(this.transform.position, damageInfo.HitLocation, -90f, 0.3f);
    }

    protected void Bank()
    {
        // Side tilt is proportional to the turn rate, e.g. MaxSideBank 10 at half of RotationSpeed
        // gives a 5 degree target; leveling back out runs five times faster than leaning in.
        float targetSideBank = MaxSideBank * (currentRotation / RotationSpeed);
        if (targetSideBank != currentSideBank)
        {
            float speed = Mathf.Abs(targetSideBank) > Mathf.Abs(currentSideBank) ? SideBankSpeed : SideBankSpeed * 5;
            currentSideBank = Mathf.MoveTowards(currentSideBank, targetSideBank, _deltaTime * speed);
        }

        // pof runs from 0.3 at rest to 1.3 at or above Speed and scales both the size and the rate
        // of the rocking; e.g. at half speed pof is 0.8, so with MaxForwardBank 3 the target is
        // plus or minus 2.4.
        float pof = 0.3f + Mathf.Clamp01(Mathf.Abs(currentSpeed) / Speed);
        float fwdSpeed = ForwardBankSpeed * pof;
        float targetForwardBank = MaxForwardBank * forwardBankDir * pof;

        if (targetForwardBank != currentForwardBank)
        {
            currentForwardBank = Mathf.MoveTowards(currentForwardBank, targetForwardBank, _deltaTime * pof * fwdSpeed);
        }
        else
        {
            // The direction flips only on the frame after the target is reached, because the
            // comparison runs before the move.
            forwardBankDir *= -1;
        }


        float targetBuoyancy = 0.5f * forwardBankDir * pof;
        if (targetBuoyancy != currentBuoyancy)
        {
            currentBuoyancy = Mathf.MoveTowards(currentBuoyancy, targetBuoyancy, _deltaTime * fwdSpeed * pof * 0.5f);
        }

        // The curve is sampled by how far the pitch has moved toward its current target, rising to
        // 1 as it arrives.
        float yWaveValue = BankCurve.Evaluate(Mathf.Abs(currentForwardBank / targetForwardBank));

        ShipObject.localEulerAngles = new Vector3(yWaveValue * currentForwardBank, this.ShipObject.localEulerAngles.y, currentSideBank);


        // Only y is ever written, so ShipObject's local x and z are held at zero.
        _localPosition.y = yWaveValue * currentBuoyancy;
        ShipObject.localPosition = _localPosition;
    }

    protected override void OnRamCollisionEvent(Collision col, Vector3 point)
    {
        // Only collisions whose root carries a Ship pass through, at most once per interval, and
        // the rammed event receives the world z velocity scaled by 0.2.
        if (Time.time - lastRamTime > _secondsBetweenCollisionNotify)
        {
            Ship otherShip = col.transform.root.GetComponent<Ship>();
            if (otherShip != null)
            {
                base.OnRamCollisionEvent(col, point);
                EventManager.ShipRammed(this.Rigidbody.velocity.z * 0.2f);
            }
        }
    }
    // Called when throttle input changes
    protected virtual void OnThrottleInputChanged(float input)
    {
        // Inputs add up and are clamped to 0..1 (steering to -1..1), so several calls in one frame
        // sum until Navigation clears them.
        throttleInput = Mathf.Clamp01(throttleInput + input);
    }

    // Called when brake input changes
    protected virtual void OnBrakeInputChanged(float input)
    {
        brakeInput = Mathf.Clamp01(brakeInput + input);
    }

    // Called when joystick input changes
    protected virtual void OnSteeringInputChanged(float input)
    {
        steerInput = Mathf.Clamp(steerInput + input, -1f, 1f);
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        Projectile projectile = collision.gameObject.GetComponent<Projectile>();
        // Only non-projectile collisions update the timestamp, and at most once per
        // _secondsBetweenCollisionNotify seconds.
        bool notifyAboutObjectCollision = Time.time - _lastUnknownObjectCollisionTime > _secondsBetweenCollisionNotify;

        if (projectile == null && notifyAboutObjectCollision)
        {
            _lastUnknownObjectCollisionTime = Time.time;
        }
    }


}
