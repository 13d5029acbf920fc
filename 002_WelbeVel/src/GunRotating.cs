/*
 * Turret that turns requested world angles into a yaw and pitch clamped inside an arc set around
 * its starting local yaw, and tracks whether the aim lies strictly inside that arc.
 * SetRotationLimit must run first to build the arc; Rotate then updates desiredY, desiredX and
 * canAttackAngle, and CanAttack joins that flag with a fire-rate cooldown.
 */
using UnityEngine;

public class GunRotating : Gun
{
    /// <summary>
    /// Starting at negative infinity lets the first cooldown check pass.
    /// </summary>
    public float lastAttackTime = float.NegativeInfinity;
    private Vector2 RotationLimit;
    private float startY;
    private float desiredY;
    private float desiredX;
    private Transform parent;
    private Vector3 startForward;
    private Vector2 localLimits;
    private bool canAttackAngle = true;
    private bool inverted = true;

    void Start()
    {
        desiredY = transform.localEulerAngles.y;
        startForward = transform.forward;
        parent = transform.parent;
    }

    public bool CanAttack(float fireRate)
    {
        bool result = canAttackAngle && lastAttackTime + fireRate < Time.time;
        return result;
    }

    public void SetRotationLimit(Vector2 limit)
    {
        localLimits = limit;
        startY = transform.localEulerAngles.y;
        // A bound that falls outside 0..360 is wrapped back into that range, so the arc wraps past 0.
        // Example: startY 0, limit (-30, 30) gives (330, 30), and inverted becomes true.
        float x = startY + limit.x;
        if (x < 0f)
        {
            x += 360f;
        }
        float y = startY + limit.y;
        if (y > 360f)
        {
            y -= 360f;
        }
        RotationLimit = new Vector2(x, y);
        inverted = RotationLimit.x > RotationLimit.y;
    }

    public void Rotate(float angleY, float angleX)
    {
        if (parent == null)
        {
            parent = transform.parent;
        }
        // Yaw relative to the parent, shifted into (0, 360] when zero or below; e.g. angleY 10
        // with parent yaw 20 gives 350.
        float to = angleY - parent.eulerAngles.y;
        if (to <= 0f)
        {
            to += 360f;
        }
        if (inverted)
        {
            // With limits (330, 30), 340 stays as it is and can fire, while 100 clamps to 30 and
            // cannot, because an edge value fails the strict test.
            if (to > RotationLimit.x)
            {
                desiredY = Mathf.Clamp(to, RotationLimit.x, 360f);
                canAttackAngle = (desiredY > RotationLimit.x && desiredY < 360f);
            }
            else
            {
                desiredY = Mathf.Clamp(to, 0f, RotationLimit.y);
                canAttackAngle = (desiredY > 0f && desiredY < RotationLimit.y);
            }
        }
        else
        {
            desiredY = Mathf.Clamp(to, RotationLimit.x, RotationLimit.y);
            canAttackAngle = (desiredY > RotationLimit.x && desiredY < RotationLimit.y);
        }
        desiredX = Mathf.Clamp(angleX, localLimits.x, localLimits.y);
    }
}
