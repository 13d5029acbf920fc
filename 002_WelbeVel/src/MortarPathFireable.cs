/*
 * Aims a mortar at a tapped point or a tapped enemy, draws the predicted ballistic arc with a
 * LineRenderer, and fires a shell that tweens along that arc. Touch input sets the target, and
 * Update then runs AimSpecial and DoPath. DoPath gets the launch angle from ElevationAngle and
 * fills ArcArray through GetArc. OnFireSpecial moves the projectile along ArcArray. The
 * useableAngle and canReachLocation flags set during path building gate both the green or red
 * colouring and firing. Everything runs only while IsActive, which is set by ammo-type events.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using WelbeVel.Utility;
using WelbeVel.SocialPlatforms;


public class MortarPathFireable : Fireable
{
    bool IsActive;
    int curAmmo;

    public float Angle;
    public float Gravity;
    public float RadianAngle;
    public float TimeOfFlight;
    public AnimationCurve Curve;

    [Header("Target Position")]
    public Vector3 target;
    public Vector3 targetLocal;

    [Header("Amount of Waypoints")]
    public int ArcWaypointsAmountMinimal = 10;

    [Header("Waypoints Position")]
    public Vector3[] ArcArray;

    [Header("Targeting Objects")]
    public GameObject MortarFireZone;

    public Renderer FireZoneRenderer;
    private LineRenderer lr;

    [Header("Mortar Values")]
    public float Velocity = 35f;
    public float VelocityModifier = 1.5f;
    private Vector3 startPos;
    private Vector3 lastPostion;
    private Vector3 lastShipPosition;
    private Transform targetedShip;
    private float maxDistance;
    private bool canReachLocation;
    private bool useableAngle;
    private bool hasShipTarget;
    public Gun SpecialCannonGun;
    private Tween tween;

    protected override void Start()
    {
        ProjectileType = ProjectileType.MortarBall;
        // ProjectileType is assigned before base.Start so the base class sees the mortar type.
        curAmmo = EventManager.RequestAmmoAmount(ProjectileType.MortarBall);

        base.Start();

        lastShipPosition = transform.position;

        // Kept positive because the trajectory formulas subtract gravity explicitly.
        Gravity = Mathf.Abs(Physics.gravity.y);
        lr = Guns[0].GetComponent<LineRenderer>();

        if (SlotType == SlotType.Mortar)
        {
            MortarFireZone.SetActive(false);
            // Default aim point 30 units ahead, used until the first touch sets a target.
            MortarFireZone.transform.position = new Vector3(0, .5f, 30);
            target = MortarFireZone.transform.position;
        }
    }

    void OnEnable()
    {
        EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon += OnUseSpecialWeapon;
        EventManager.OnTouchPanelInput += OnTouchInputBattleMap;
        EventManager.OnFireSpecial += OnFireSpecial;
        EventManager.OnAmmoTypeChanged += OnAmmoTypeChanged;
    }

    void OnDisable()
    {
        EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon -= OnUseSpecialWeapon;
        EventManager.OnTouchPanelInput -= OnTouchInputBattleMap;
        EventManager.OnFireSpecial -= OnFireSpecial;
        EventManager.OnAmmoTypeChanged -= OnAmmoTypeChanged;
    }

    public void Update()
    {
        if (lr == null || IsActive == false)
            return;

        // && binds tighter than ||, so the path is rebuilt when the target moved, or when the ship
        // moved on both x and z together.
        if (lastPostion != target ||
            transform.position.x != lastShipPosition.x &&
            transform.position.z != lastShipPosition.z)
        {
            AimSpecial();
            DoPath();
            lastPostion = target;
            lastShipPosition = transform.position;
        }

        // With an enemy locked, the target follows the ship every frame; DoPath picks up the
        // change on the next frame through the lastPostion check.
        if (hasShipTarget && targetedShip != null)
        {
            target = new Vector3(targetedShip.transform.position.x, .5f, targetedShip.transform.position.z);

            AimSpecial();
        }
    }

    public void DoPath()
    {
        startPos = SpecialCannonGun.FirePositions[0].transform.localPosition;
        // The angle is solved from the fire zone's local position, which AimSpecial refreshes just
        // before this call.
        RadianAngle = ElevationAngle(MortarFireZone.transform.localPosition);

        // Flat-ground range v²·sin(2θ)/g, and flight time 2v·sinθ/g below.
        maxDistance = ((Velocity * Velocity) * Mathf.Sin(2.0f * RadianAngle)) / Gravity;
        TimeOfFlight = Mathf.Abs((2.0f * Velocity * Mathf.Sin(RadianAngle)) / Gravity);

        // Waypoints grow with distance, e.g. 45 units gives 10 + ceil(4.5) = 15, so ArcArray holds
        // 17 points sampled at steps of TimeOfFlight/15.
        int _indexCount = ArcWaypointsAmountMinimal + Mathf.CeilToInt(Vector3.Distance(transform.position, target) / 10);
        ArcArray = new Vector3[_indexCount + 2];

        if (useableAngle)
        {
            for (int i = 0; i < _indexCount + 2; i++)
            {
                float t = (TimeOfFlight / (_indexCount)) * i;
                GetArc(t, i, _indexCount);
            }
        }
        else
        {
            // Without a real angle no points are generated, so the line is cleared and shown red.
            canReachLocation = false;
        }

        if (canReachLocation)
        {
            lr.positionCount = ArcArray.Length;
            lr.SetPositions(ArcArray);
        }
        else
        {
            lr.positionCount = 0;
        }

        if (useableAngle && canReachLocation)
        {
            lr.material.color = Color.green;
            FireZoneRenderer.material.color = Color.green;
        }
        else
        {
            lr.material.color = Color.red;
            FireZoneRenderer.material.color = Color.red;
        }
    }

    /// <summary>
    /// Uses the launch-angle formula θ = atan((v² + √(v⁴ − g(g·x² + 2y·v²))) / (g·x)), taking the
    /// plus root, which gives the higher arc. With v = 35, g ≈ 9.81 and x = 30, y = 0, the square
    /// root is about 1189 and θ ≈ atan(8.2) ≈ 1.45 rad. A discriminant of zero or less gives 0 and
    /// clears useableAngle. Afterwards the Angle field holds the square root, not the discriminant.
    /// </summary>
    public float ElevationAngle(Vector3 newTarget)
    {
        float magnitude = newTarget.magnitude;
        Debug.Log(magnitude);

        Angle = Velocity * Velocity * Velocity * Velocity - Gravity * (Gravity * (newTarget.x * newTarget.x) + 2f * newTarget.y * (Velocity * Velocity));
        float Angle2;
        float sqrtOfAngle1 = Mathf.Sqrt(Angle);

        if (Angle <= 0)
        {
            Angle2 = 0f;
            useableAngle = false;
        }
        else
        {
            Angle2 = Mathf.Atan((Velocity * Velocity + sqrtOfAngle1) / (Gravity * newTarget.x));
            useableAngle = true;
        }

        Angle = sqrtOfAngle1;
        return Angle2;
    }

    private void GetArc(float t, int index, int maxIndex)
    {
        // Set true on each call, then cleared below if this point fails the zero-coordinate test.
        canReachLocation = true;

        Vector3 handPos;

        float distance = Velocity * Mathf.Cos(RadianAngle) * t;
        // Standard projectile height for a given horizontal distance, lifted by the muzzle's world
        // height.
        float height = distance * Mathf.Tan(Mathf.Abs(RadianAngle)) - Gravity * distance * distance / (2 * Velocity * Velocity * Mathf.Cos(RadianAngle) * Mathf.Cos(RadianAngle)) + SpecialCannonGun.FirePositions[0].transform.position.y;

        float hVelocity = Velocity * Mathf.Cos(RadianAngle); // formula w/o drag (drag constant missing)
        float vVelocity = Velocity * Mathf.Sin(RadianAngle) + Gravity * t;// formula w/o drag (drag constant missing)
        float tvelocity = Mathf.Sqrt(hVelocity * hVelocity + vVelocity * vVelocity);

        float splashAngle = Mathf.Atan(vVelocity / hVelocity) * 180 / Mathf.PI;

        // Mirrors the arc when the target lies to the ship's local left.
        if (targetLocal.x < 0)
            distance = -distance;

        // The first point keeps z at zero. Later points step evenly along the target's local z,
        // and the result is converted from ship-local to world space.
        if (index == 0)
        {
            handPos = transform.TransformPoint(new Vector3(distance, height));
        }
        else
        {
            float x = targetLocal.z / maxIndex * index;
            handPos = transform.TransformPoint(new Vector3(distance, height, x));
        }

        if (index != 0 &&
            (handPos.x == 0 || handPos.y == 0 || handPos.z == 0))
        {
            canReachLocation = false;
        }
        else
        {
            ArcArray[index] = handPos;
        }
    }

    void OnFireSpecial()
    {
        // Fires only after DoPath produced a reachable arc with a valid angle.
        if (ArcArray.Length > 0 &&
            canReachLocation == true &&
            useableAngle == true)
        {
            if (tween != null)
            {
                // Stops any previous shell's path tween before starting a new one.
                tween.Kill();
            }

            float Damage = ((damage + damageIncrease) * 100);
            Transform pProjectileToFire = SpawnProjectile();
            PathShell tProjectile = pProjectileToFire.GetComponent<PathShell>();
            pProjectileToFire.localPosition = ArcArray[0];
            tProjectile.EndPostion = ArcArray[ArcArray.Length - 1];
            tProjectile.SetProjectile(SpecialCannonGun.FirePositions[0], target, Vector3.zero, Damage, ProjectileType.MortarBall, transform, OnHitEnemy);

            // Duration divides by the point count, e.g. 35 / 1.5 / 17 ≈ 1.37 s. SetLookAt(0.1f)
            // keeps the shell facing slightly ahead along the path.
            tween = tProjectile.transform.DOPath(ArcArray, Velocity / VelocityModifier / ArcArray.Length, PathType.CatmullRom, PathMode.Full3D, ArcWaypointsAmountMinimal + 2).SetLookAt(0.1f).SetEase(Curve);

            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Mortar_Used, 1);
        }
    }
    
    void AimSpecial()
    {
        MortarFireZone.transform.position = new Vector3(target.x, .5f, target.z);

        // The look point is held at the gun's own height, so the gun only turns horizontally.
        Vector3 TempTarget = new Vector3(target.x, SpecialCannonGun.transform.position.y, target.z);

        SpecialCannonGun.transform.LookAt(TempTarget);

        // Stored for GetArc, which uses its x sign and z spread.
        targetLocal = MortarFireZone.transform.localPosition;
    }

    protected override Transform SpawnProjectile()
    {
        var pClone = EventManager.RequestSpawnProjectile(shell);

        SetLayer(pClone.gameObject);

        return pClone;
    }

    protected override void SetLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"));
    }

    void OnTouchInputBattleMap(Vector3 pos)
    {
        if (IsActive == false)
            return;

        // Screen point is raycast from the main camera. A hit on an "Enemy"-tagged object locks
        // onto it, and any other hit releases an existing lock.
        var ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            target = hit.point;

            if (hit.transform.tag == "Enemy")
            {
                targetedShip = hit.transform;
                hasShipTarget = true;
            }
            else if (hasShipTarget)
            {
                targetedShip = null;
                hasShipTarget = false;
            }
        }
    }

    void EventManager_OnAmmoUsed(ProjectileType type, int amount)
    {
        if (ProjectileType == type)
        {
            // Clamped so ammo never goes below zero.
            curAmmo = Mathf.Max(curAmmo - amount, 0);
        }
    }

    void OnAmmoTypeChanged(ProjectileType item)
    {
        // Switching to any other ammo type hides the fire zone and arc line, which also halts
        // Update.
        IsActive = item == ProjectileType.MortarBall;

        MortarFireZone.SetActive(IsActive);
        lr.enabled = IsActive;
    }

    void OnUseSpecialWeapon(ProjectileType item)
    {
        // Activates aiming but, unlike OnAmmoTypeChanged, does not show the fire zone or line.
        if (item == ProjectileType.MortarBall)
            IsActive = true;
    }
}

/// <summary>
/// Pairs a time stamp with a damage amount.
/// </summary>
public class RemoteFireState
{
    public float timeStamp;
    public float damage;

    public RemoteFireState(float _timeStamp, float _damage)
    {
        timeStamp = _timeStamp;
        damage = _damage;
    }
}

public class EnemyInRange
{
    public string id;
    public Health health;
    public int percentageHit;
    public int gunsHit;
    public List<Transform> transformList = new List<Transform>();
    /// <summary>
    /// Starts at one, counting the trigger that created the entry.
    /// </summary>
    public int triggers = 1;

    public EnemyInRange(string _id, Health _health)
    {
        id = _id;
        health = _health;
    }
}
