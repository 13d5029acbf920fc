/*
 * Player mortar weapon driven mainly by EventManager events. Switching ammo to MortarBall
 * activates it and shows the Mortar marker. While it is active, battle-map touches raycast to pick
 * a target and move the marker, and Update marks the target reachable once the target or ship
 * position changes. OnFireSpecial then fires the guns, plays a triple shot sound, launches the
 * Mortar strike with boosted damage and reports one ammo use; OnAmmoUsed events for MortarBall
 * lower curAmmo.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.SocialPlatforms;
using WelbeVel.Utility;

public class MortarFireable : Fireable
{
    [Header("Targeting Objects")]
    public float Distance = 500f;

    public float DeadZone = 50f;

    private bool isActive;

    public bool CanSnapOnEnemy = true;

    public bool MovesWithShip = true;

    private int curAmmo;

    public LayerMask hittableMask;

    public GameObject _mortar;

    protected Mortar _mortarScript;

    private Transform _mortarTransform;

    [Header("Target Position")]
    public Vector3 target;

    private Vector3 lastPostion;

    private Vector3 lastShipPosition;

    private Transform targetedShip;

    private bool canReachLocation;

    private bool hasShipTarget;

    private bool isGround;

    public LayerMask layerMask;

    private int groundLayer;

    private bool firing;

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
    }

    protected override void Start()
    {
        this.groundLayer = LayerMask.NameToLayer("Ground");
        base.ProjectileType = ProjectileType.MortarBall;
        this.curAmmo = EventManager.RequestAmmoAmount(ProjectileType.MortarBall);
        base.Start();
        this.lastShipPosition = base.transform.position;
        if (this._mortarScript == null)
        {
            this._mortarScript = this._mortar.GetComponent<Mortar>();
        }
        this._mortarTransform = this._mortar.transform;
        this._mortar.SetActive(false);
        // The marker starts 30 units ahead at local height 0.5, and target takes its world
        // position; because lastPostion starts at zero, the first active Update usually sees a
        // change and calls DoPath.
        this._mortarTransform.localPosition = new Vector3(0f, 0.5f, 30f);
        this.target = this._mortarTransform.position;
        // canReachLocation is still false here, so the marker shows the unreachable end of the
        // gradient.
        this._mortarScript.SetReachableColor(this.canReachLocation);
    }

    private void OnEnable()
    {
        // These subscriptions are paired with OnDisable, so a disabled mortar ignores all these
        // events.
        EventManager.OnAmmoUsed += this.EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon += this.OnUseSpecialWeapon;
        EventManager.OnTouchPanelInput += this.OnTouchInputBattleMap;
        EventManager.OnFireSpecial += this.OnFireSpecial;
        EventManager.OnAmmoTypeChanged += this.OnAmmoTypeChanged;
    }

    private void OnDisable()
    {
        EventManager.OnAmmoUsed -= this.EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon -= this.OnUseSpecialWeapon;
        EventManager.OnTouchPanelInput -= this.OnTouchInputBattleMap;
        EventManager.OnFireSpecial -= this.OnFireSpecial;
        EventManager.OnAmmoTypeChanged -= this.OnAmmoTypeChanged;
    }

    public void Update()
    {
        if (!this.isActive)
        {
            return;
        }
        // Ship movement counts only when both x and z differ from the stored position; a change of
        // target alone is enough.
        if (this.lastPostion != this.target || (base.transform.position.x != this.lastShipPosition.x && base.transform.position.z != this.lastShipPosition.z))
        {
            // A marker that doesn't move with the ship is re-placed at the world target whenever
            // this check passes.
            if (!this.MovesWithShip)
            {
                this.AimSpecial();
            }
            this.DoPath();
            this.lastPostion = this.target;
            this.lastShipPosition = base.transform.position;
        }
    }

    public void DoPath()
    {
        // Nothing in this class sets reachability back to false, so once set it stays true.
        this.canReachLocation = true;
    }

    public override bool CanAttack()
    {
        // Both the reachability flag and the base class check must pass.
        return this.canReachLocation && base.CanAttack();
    }

    private void OnFireSpecial()
    {
        if (this.canReachLocation)
        {
            int count = this.Guns.Count;
            // Strike damage is eight times the total damage, e.g. damage 10 plus an increase of 2
            // gives 96.
            float num = 8f * (this.damage + this.damageIncrease);
            for (int i = 0; i < count; i++)
            {
                this.Guns[i].Fire();
            }
            this.PlaySound(4f, UnityEngine.Random.Range(0.9f, 1.1f));
            // A null target leaves the strike where AimSpecial placed it; a flight time of 0.6 and
            // a radius of 15 replace the Mortar defaults.
            this._mortarScript.Fire(this.hittableMask, num, null, 0.6f, 15f);
            // Touches are ignored for 0.65 s, just longer than the 0.6 s countdown, so the marker
            // stays put during the strike; the delay runs on unscaled time.
            this.firing = true;
            DOVirtual.DelayedCall(0.65f, delegate
            {
                this.firing = false;
            }, true);
            EventManager.AmmoUsed(ProjectileType.MortarBall, 1);
            PlayerStatsManager.Instance.IncrementStat(PlayerStatsUpdater.Mortar_Used, 1L);
        }
    }

    public void AimSpecial()
    {
        if (!this.isGround)
        {
            // Hits not on the Ground layer are pinned to height 0.5, the marker's starting local
            // height; ground hits keep their own height.
            this._mortarScript.UpdatePosition(new Vector3(this.target.x, 0.5f, this.target.z));
        }
        else
        {
            this._mortarScript.UpdatePosition(new Vector3(this.target.x, this.target.y, this.target.z));
        }
    }

    protected override Transform SpawnProjectile()
    {
        Transform transform = EventManager.RequestSpawnProjectile(this.shell);
        this.SetLayer(transform.gameObject);
        return transform;
    }

    protected override void SetLayer(GameObject go)
    {
        // Spawned shells and their children are moved to the PlayerFire layer.
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"), -1);
    }

    private void OnTouchInputBattleMap(Vector3 pos)
    {
        if (!this.isActive)
        {
            return;
        }
        if (this.firing)
        {
            return;
        }
        // The marker is shown even if the raycast below misses, and in that case the target is
        // unchanged.
        this._mortar.SetActive(true);
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.layerMask))
        {
            this.target = raycastHit.point;
            this.isGround = (this.groundLayer == raycastHit.transform.gameObject.layer);
            if (this.CanSnapOnEnemy)
            {
                // Touching an Enemy-tagged object records it as targetedShip; touching anything
                // else clears a previous one.
                if (raycastHit.transform.tag == "Enemy")
                {
                    this.targetedShip = raycastHit.transform;
                    this.hasShipTarget = true;
                }
                else if (this.hasShipTarget)
                {
                    this.targetedShip = null;
                    this.hasShipTarget = false;
                }
            }
            // With MovesWithShip set, the marker is placed only on touch, since Update re-places
            // it only when MovesWithShip is false.
            if (this.MovesWithShip)
            {
                this.AimSpecial();
            }
        }
    }

    protected override void PlaySound(float volume, float pitch)
    {
        if (this.FireClip != null)
        {
            AudioManager.Instance.PlayOneShot(this.FireClip, volume, SoundType.FX, pitch);
            // The clip plays three times, at 0, 0.15 and 0.3 s; only the first uses the given
            // volume and pitch, and the other two use volume 4 with pitch 0.9 to 1.1.
            DOVirtual.DelayedCall(0.15f, delegate
            {
                AudioManager.Instance.PlayOneShot(this.FireClip, 4f, SoundType.FX, UnityEngine.Random.Range(0.9f, 1.1f));
            }, true);
            DOVirtual.DelayedCall(0.3f, delegate
            {
                AudioManager.Instance.PlayOneShot(this.FireClip, 4f, SoundType.FX, UnityEngine.Random.Range(0.9f, 1.1f));
            }, true);
        }
    }

    private void EventManager_OnAmmoUsed(ProjectileType type, int amount)
    {
        if (base.ProjectileType == type)
        {
            // Only MortarBall uses lower the count, which floors at 0.
            this.curAmmo = Mathf.Max(this.curAmmo - amount, 0);
        }
    }

    private void OnAmmoTypeChanged(ProjectileType item)
    {
        this.isActive = (item == ProjectileType.MortarBall);
        // Switching to any other ammo deactivates the mortar and hides its marker.
        this._mortar.SetActive(this.isActive);
    }

    private void OnUseSpecialWeapon(ProjectileType item)
    {
        // Activates only for the mortar, without showing the marker, which appears on the next touch.
        if (item == ProjectileType.MortarBall)
            this.isActive = true;
    }
}
