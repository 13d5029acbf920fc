/*
 * Drives the player's ship from EventManager events: camera yaw picks one of the ship's gun
 * directions, fire input fires that direction when its reload has run out, and the firing-cone
 * trigger keeps a list of enemies in range. OnEnable subscribes to the events and fetches the
 * MortarFireable. Start spawns the account's current ship and checks for the faster-reload
 * power-up. InitializeShip marks the available directions, hooks the cone and ends with
 * SetShipStats, which applies Account upgrades to crew, speed and health. Firing and CheckCooldown
 * share curFireDirection, isMortar, the per-direction cooldowns array and fireRate, which
 * GetGunValues caches.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Utility;
using BehaviorDesigner.Runtime;
using System.Linq;

public class Player : PlayerShip
{
    [Header("Sounds")]
    public AudioClip[] MainFire;
    public AudioClip[] FireYell;
    public AudioClip OpenSail;
    public AudioClip CloseSail;

    [Space]
    public AudioSource SailAudioSource;

    private GameObject flag;

    private float lastFade;
    private bool tweeningFade;
    protected SlotType curFireDirection = SlotType.Left;

    public PlayerShipData PlayerShipData { get; protected set; }
    /// <summary>
    /// Setting this kills any tween still held before storing the new one, so at most one fade
    /// tween is kept alive through it.
    /// </summary>
    private DG.Tweening.Tween fadeTween
    {
        get
        {
            return ft;
        }
        set
        {
            if (ft != null)
                ft.Kill();
            ft = value;
        }
    }


    // Keep track of last direction
    private float lastYaw = -1;

    private Transform curTarget;

    /// <summary>
    /// Zero means normal movement; any other value makes FixedUpdate pull the ship toward
    /// whirlPoolPos instead.
    /// </summary>
    private float pullForce = 0;
    private Vector3 whirlPoolPos;
    private bool fastReload;   
    private Tween ft;

    [HideInInspector]
    public float MaxCrew;


    float[] _stats;

    #region Properties
    public bool HasTarget
    {
        get { return enemiesInCone.Count > 0; }
    }

    float fireRate;

    #endregion
    /// <summary>
    /// mortarFireable is fetched here, and Unity runs OnEnable before Start, so it is set by the
    /// time Start spawns the ship and GetGunValues uses it.
    /// </summary>
    protected override void OnEnable () 
	{
        base.OnEnable();
		SubscribeToLocalInputEvents ();
        mortarFireable = GetComponent<MortarFireable>();
	}

	protected override void OnDisable () 
	{
        base.OnDisable();
        UnsubscribeFromLocalInputEvents ();
	}

	/// <summary>
	/// Every handler added here has a matching removal in UnsubscribeFromLocalInputEvents; keep the
	/// two lists in step when adding events.
	/// </summary>
	protected virtual void SubscribeToLocalInputEvents()
	{
        EventManager.OnRequestPlayer += EventManager_OnRequestPlayer;
        EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        // Killed enemies go through the same removal as enemies leaving the cone, so they are also
        // dropped from enemiesInCone.
        EventManager.OnEnemyKilled += OnEnemyExitedCone;
        EventManager.OnFireInput += EventManager_OnFireInput;
        EventManager.OnAmmoTypeChanged += EventManager_OnProjectileTypeChanged;
        EventManager.OnSailSpeed += SailSpeed;
        EventManager.OnPlayerHealthChanged += OnHit;
        EventManager.OnBrakeInputChanged += OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged += OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged += OnThrottleInputChanged;
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        EventManager.OnCooldownChanged += EventManager_OnCooldownChanged;
    }


  

    protected virtual void UnsubscribeFromLocalInputEvents()
	{
        EventManager.OnRequestPlayer -= EventManager_OnRequestPlayer;
        EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
        EventManager.OnEnemyKilled -= OnEnemyExitedCone;
        EventManager.OnFireInput -= EventManager_OnFireInput;
        EventManager.OnAmmoTypeChanged -= EventManager_OnProjectileTypeChanged;
        EventManager.OnSailSpeed -= SailSpeed;
        EventManager.OnPlayerHealthChanged -= OnHit;
        EventManager.OnBrakeInputChanged -= OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged -= OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged -= OnThrottleInputChanged;
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
        EventManager.OnCooldownChanged -= EventManager_OnCooldownChanged;
    }



 
	protected override void OnDestroy()
	{
        if (HealthsaveData != null)
        {
            HealthsaveData.OnHealthAdded -= ResetHealth;
        }
		if (firingConeFx != null)
		{
			firingConeFx.OnObjectEnteredTriggerEvent.RemoveListener (OnEnemyEnteredCone);
			firingConeFx.OnObjectExitedTriggerEvent.RemoveListener(OnEnemyExitedCone);
		}
		base.OnDestroy();
	}
    #region Move Ship
    protected override void Start()
    {
        base.Start();

        SetupPlayerForAI();

        SpawnShip(Singleton<Database>.Instance.GetShip(Singleton<Account>.Instance.CurrentShipId.Property).ID);
        EventManager.RegisterPlayer(transform);

        // Read once here, so a power-up that starts later in the session does not change
        // CheckCooldown's halved reload.
        fastReload = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.FasterReload);
    }

    private void EventManager_OnSpecialUsed(SpecialType type)
    {
        // Only SpeedBoost has an effect here; other special types are ignored.
        switch (type)
        {
            case SpecialType.SpeedBoost:
                IncreaseSpeed(40, 2);
                IncreaseAcceleration(90, 3);
                break;
        }
    }

    private void EventManager_OnCooldownChanged(float time, float remaining)
    {
        // Snaps the cone fill back to full, then passes the remaining time to DoFill with a target
        // of 0.
        firingConeFx.SetFill(1);
        firingConeFx.DoFill(0, remaining);
    }

    public void SetPullForce(float force, Vector3 pos)
    {
        pullForce = force;
        whirlPoolPos = pos;
    }

    /// <summary>
    /// The camera transform is cached lazily, so the first hit only caches it and does not shake.
    /// The health fraction is then written to the save data so it carries over.
    /// </summary>
    private void OnHit(float health)
    {
        if (camTransform != null)
            camTransform.DOShakePosition(0.7f, .6f, 7);
        else
            GetCam();
        if (Health != null)
        {
            HealthsaveData.Health = Health.CurrentHealth01;
        }
    }

    #endregion
    Transform camTransform;
    MortarFireable mortarFireable;
    void GetCam()
    {
        camTransform = Camera.main.transform;
    }
    /// <summary>
    /// A non-zero pull force replaces the base movement entirely; ResetSpeed sets it back to zero.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (pullForce == 0)
        {
            base.FixedUpdate();
        }
        else
        {
            FixedPullForceUpdate(pullForce, whirlPoolPos, transform.position);
        }
    }

    #region Fire Projectiles

    protected override void InitializeShip(ShipObject obj)
    {
        var data = obj.ShipData;
        // Assigned before base.InitializeShip runs, and the null check below only logs, so
        // initialization goes on without it.
        PlayerShipData = (PlayerShipData)data;

        base.InitializeShip(obj);

        if (this.PlayerShipData == null)
        {
            Debug.LogError("Player " + ShipID + " ship does not have PlayerShipData:");
        }

        // Each gun slot's SlotType is used as an index, so a direction is selectable only if the
        // ship has a gun there.
        for (int i = 0; i < data.GunSlots.Count; i++)
        {
            availableDirections[(int)data.GunSlots[i].SlotType] = true;
        }

        EventManager.FireDirectionsSet(availableDirections);
        ShipInfo.ResetFlag();
        if (firingConeFx != null)
        {
            firingConeFx.OnObjectEnteredTriggerEvent.AddListener(OnEnemyEnteredCone);
            firingConeFx.OnObjectExitedTriggerEvent.AddListener(OnEnemyExitedCone);
        }

        if (ShipInfo != null)
        {
            foreach (var item in ShipInfo.SailAnim)
            {
                item.SetBool("CanPlayWind", true);
            }
            EventManager.SetZoom(ShipInfo.zoomDistance);
            // A skin is looked up only when one is set and it is not the literal "Default"; if the
            // lookup fails, the shared material is left as it is.
            if (ShipInfo.MeshRenderer != null && !string.IsNullOrEmpty(ShipSaveStats.SkinId) && ShipSaveStats.SkinId != "Default")
            {
                var skin = Singleton<Database>.Instance.GetSkin(ShipSaveStats.SkinId);
                if (skin != null)
                    ShipInfo.MeshRenderer.sharedMaterial = skin.Material;
            }
        }

        // Runs last, after the skin and zoom setup, so crew, speed and health come from the
        // Account upgrades.
        SetShipStats();
    }
    protected virtual void EventManager_OnFireInput()
    {
       
        int newDir = (int)curFireDirection;
        // When the mortar is active, it must report CanAttack, and its reload is tracked in slot 4
        // instead of the current direction's slot.
        if (mortarFireable.IsActive)
        {
            if (!mortarFireable.CanAttack())
                return;
            newDir = 4; //mortar always cooldown 4
        }
        // A zero timestamp means never fired. Otherwise the reload is fireRate divided by the crew
        // multiplier: with fireRate 4 and multiplier 2, a shot at 10 allows the next one after 12.
        if (cooldowns[newDir] == 0 || cooldowns[newDir] + fireRate / RewardManager.GetCurrentCrewReloadMultipier() < Time.unscaledTime)
        {
            cooldowns[newDir] = Time.unscaledTime;
            FireCommand(curFireDirection);
            EventManager.CooldownChanged(1, fireRate / RewardManager.GetCurrentCrewReloadMultipier());
            DoFireYell();
        }
    }
    protected void DoFireYell()
    {
        // After a yell the counter is 3 and counts down on silent shots, so at most three shots in
        // a row pass without a yell. Range(0, 3) also gives a one-in-three chance of yelling
        // earlier.
        if (fireCounter <= 0 || UnityEngine.Random.Range(0, 3) == 0)
        {
            fireCounter = 3;
            AudioManager.Instance.PlayOneShot(FireYell[UnityEngine.Random.Range(0, FireYell.Length)],
                1.5f, SoundType.FX, UnityEngine.Random.Range(0.95f, 1.05f));
        }
        else
        {
            fireCounter--;
        }
    }
    /// <summary>Issues the fire commands</summary>
    protected override void FireCommand(SlotType type)
    {
        if (type == SlotType.Mortar)
        {
            mortarFireable.FireCommand();
            DoFireYell();
        }
        else
        {
            base.FireCommand(type);
        }
    }

    int fireCounter = 0;

    bool isMortar;

    private void EventManager_OnProjectileTypeChanged(ProjectileType item)
    {
        for (int i = 0; i < fireables.Length; i++)
        {
            fireables[i].ProjectileType = item;
        }

        // Assigns isMortar and tests it in one step. CheckCooldown then reports slot 4 for mortar
        // balls, or the current direction for other projectiles.
        if(isMortar = item == ProjectileType.MortarBall)
        {
            CheckCooldown(4);
        }
        else
        {
            CheckCooldown((int)curFireDirection);
        }
    }

    protected void EventManager_OnCameraYawChanged(float yaw)
    {
        // to make the calculations in the firecone fx class easier we will always give the yaw based on the 'forward' of the player
        float newYaw = yaw - transform.localEulerAngles.y;
        if (newYaw < 0)
            newYaw += 360;
        // Changes of 5 degrees or less are ignored, so small camera jitter does not retest the
        // direction.
        if (lastYaw == -1 || Mathf.Abs(lastYaw - newYaw) > 5)
        {
            int newDir = (int)curFireDirection;
            // Yaw is relative to the ship's forward, in [0, 360). Example: camera 30 and ship 350
            // give -320, then 40, which is Front. Values in the gaps between sectors (e.g. 132)
            // leave the direction unchanged.
            if (newYaw > 315 && newYaw <= 360 || newYaw >= 0 && newYaw < 45)
                newDir = (int)SlotType.Front;
            else if (newYaw > 45 && newYaw < 130)
                newDir = (int)SlotType.Right;
            else if (newYaw > 135 && newYaw < 220)
                newDir = (int)SlotType.Back;
            else if (newYaw > 225 && newYaw < 310)
                newDir = (int)SlotType.Left;

            // Switches only to a direction that has guns. The enemy list is cleared because it
            // belonged to the old cone.
            if (newDir != (int)curFireDirection && availableDirections[(int)newDir])
            {
                curFireDirection = (SlotType)newDir;
                if (firingConeFx != null)
                    firingConeFx.SetCone((SlotType)newDir);

                ResetConeColor();

                CheckCooldown((int)curFireDirection);

                enemiesInCone.Clear();
            }

            lastYaw = newYaw;
        }

        if (firingConeFx != null)
        {
			firingConeFx.SetFadeValue (newYaw);
        }
    }

    /// <summary>
    /// While a mortar ball is loaded, only slot 4 is reported. Fast reload halves the wait, but the
    /// fraction still divides by the full fireRate. Example: a shot at 10, fireRate 4, now 11
    /// reports 3 seconds and 0.75; with fast reload it reports 1 second and 0.25.
    /// </summary>
    public void CheckCooldown(int fireDir)
    {
        if(isMortar && fireDir != 4)
            return;

        if (cooldowns[fireDir] > 0)
        {
            if (cooldowns[fireDir] + (fastReload ? fireRate / 2 : fireRate) > Time.unscaledTime)
            {
                float pct = (cooldowns[fireDir] + (fastReload ? fireRate / 2 : fireRate)) - Time.unscaledTime;
                EventManager.CooldownChanged(pct / (fireRate), pct);
            }
            else
            {
                EventManager.CooldownChanged(0, 0);
            }
        }
        else
        {
            EventManager.CooldownChanged(0, 0);
        }
    }

    /// <summary>
    /// The squared distance is sent, so listeners compare squared values.
    /// </summary>
    public void OnEnemyEnteredCone(Transform enemy)
    {
        if (enemy != null && !enemiesInCone.Contains(enemy))
            enemiesInCone.Add(enemy);

        Transform tran = enemy;
        float shipDist = (transform.position - tran.position).sqrMagnitude;
        EventManager.ShipInFiringRange(enemy, shipDist);

        if (firingConeFx != null)
        {
            firingConeFx.SetPulse(true);
            firingConeFx.SetFillActive(true);
        }
    }
    /// <summary>
    /// In single mode, a lone enemy in the cone wins. Otherwise lastTarget is used if it is not
    /// this ship and has EnemyHealth, else the result is null.
    /// </summary>
    public Transform SetSelectedEnemy(bool multipleEnemys)
    {
        selectedEnemy = null;
        if (!multipleEnemys)
        {
            if (enemiesInCone.Count == 1)
            {
                selectedEnemy = enemiesInCone[0];
            }
            else if (lastTarget != null && lastTarget != transform && lastTarget.GetComponent<EnemyHealth>())
                selectedEnemy = lastTarget;
        }
        else
        {
            // Multiple mode reads distances[1], so it needs at least two enemies in the cone. Each
            // entry stores the index, the squared distance and the absolute dot product with the
            // axis for lastDir; any other direction leaves the axis at zero and the dot at 0.
            IndexDistanceDot.Clear();

            var distances = new List<Vector2>();
            for (int i = 0; i < enemiesInCone.Count; i++)
            {
                float distance = Vector3.SqrMagnitude(transform.position - enemiesInCone[i].position);
                Vector3 vectorTarget = Vector3.zero;
                Vector3 playerToEnemy = (enemiesInCone[i].transform.position - transform.position).normalized;
                switch (lastDir)
                {
                    case SlotType.Left:
                        vectorTarget = -transform.right;
                        break;
                    case SlotType.Right:
                        vectorTarget = transform.right;
                        break;
                    case SlotType.Front:
                        vectorTarget = transform.forward;
                        break;
                    case SlotType.Back:
                        vectorTarget = -transform.forward;
                        break;
                }
                float dot = Mathf.Abs(Vector3.Dot(vectorTarget, playerToEnemy));
                IndexDistanceDot.Add(new Vector3(i, distance, dot));
                distances.Add(new Vector2(i, distance));
            }

            // Ascending |dot| puts first the enemy least aligned with the axis. Reversing the
            // distances sorts them farthest first.
            IndexDistanceDot.Sort((x, y) => x.z.CompareTo(y.z));
            distances.Sort((x, y) => x.y.CompareTo(y.y));
            distances.Reverse();
            // The second-farthest distance as a percentage of the farthest: 100 against 400 gives
            // 25, under 30, so the second-farthest is chosen. Otherwise the least-aligned enemy is
            // chosen.
            float distance01 = (100 / distances[0].y) * distances[1].y;

            if (distance01 != 0 && distance01 < 30)
                selectedEnemy = enemiesInCone[Mathf.FloorToInt(distances[1].x)];
            else
                selectedEnemy = enemiesInCone[Mathf.FloorToInt(IndexDistanceDot[0].x)];
        }

        return selectedEnemy;
    }

    /// <summary>
    /// An enemy whose health reads 0 on leaving is remembered as lastDestroyedTarget. Every copy is
    /// removed, and the cone is reset only once none remain.
    /// </summary>
    public void OnEnemyExitedCone(Transform enemy)
    {
        var health = enemy.GetComponent<Health>(); ;
        if (health != null && health.CurrentHealth == 0)
        {
            lastDestroyedTarget = enemy;
        }
        while (enemiesInCone.Contains(enemy))
        {
            enemiesInCone.Remove(enemy);
        }
        if (enemiesInCone.Count == 0)
        {
            EventManager.NoShipInFiringRange();
            ResetConeColor();
        }
    }
    #endregion
    protected virtual void TweenFloat(float value)
    {
		lastFade = value;
    }

    /// <summary>
    /// Pulse and fill follow HasTarget, so they stay on while any enemy is still in the cone.
    /// </summary>
    protected virtual void ResetConeColor()
    {
        if (firingConeFx != null)
        {
            firingConeFx.SetPulse(HasTarget);
            firingConeFx.SetFillActive(HasTarget);

        }
    }
    public virtual void ResetSpeed()
    {
        currentSpeed = 0;
        pullForce = 0;
    }

    // Keep a list of enemies that are within the cone of the player
    protected List<Transform> enemiesInCone = new List<Transform>();
    /// <summary>
    /// Indices 0 to 3 are the gun directions and 4 is the mortar. cooldowns holds the unscaled time
    /// of each slot's last shot, with 0 meaning never fired.
    /// </summary>
    private bool[] availableDirections = new bool[5]; // need extra array index for mortar
    private float[] cooldowns = new float[5];
    private List<Vector3> IndexDistanceDot = new List<Vector3>();

    /// <summary>
    /// A crew upgrade of 0 is raised to 1 and logged. SetHealth is called with the current save
    /// data so that health is rebuilt from the new upgrades.
    /// </summary>
    public virtual void SetShipStats()
    {
        if (ShipSaveStats != null)
        {
            MaxCrew = CalcUpgrade(UpgradeSlotType.Crew);
            if (MaxCrew == 0)
            {
                MaxCrew = 1;
                Debug.LogError("Max crew should never be 0");
            }
            Speed = CalcUpgrade(UpgradeSlotType.Speed);

            SetHealth(HealthsaveData);
        }
    }

    /// <summary>
    /// Removing the handler before adding it keeps ResetHealth subscribed only once, however often
    /// this runs.
    /// </summary>
    public override void SetHealth(HealthModifierSaveData healthData = null)
    {
        HealthsaveData = healthData;
        if (healthData != null)
        {
            healthData.OnHealthAdded -= ResetHealth;
            healthData.OnHealthAdded += ResetHealth;
            ResetHealth(healthData);
        }
        else
        {
            ResetHealth(HealthsaveData);
        }
    }
    /// <summary>
    /// Depends on MaxCrew being set by SetShipStats first. The saved fraction scales the hull
    /// upgrade, e.g. hull 200 at 0.5 restarts at 100. StartCrew truncates MaxCrew.
    /// </summary>
    protected void ResetHealth(HealthModifierSaveData healthData)
    {
        var targetHealth = GetComponent<Health>();
        targetHealth.StartHealth = CalcUpgrade(UpgradeSlotType.Hull);
        targetHealth.StartCrew = (int)MaxCrew;
        targetHealth.ResetHealth(targetHealth.StartHealth * healthData.Health);
        SpawnCompanions();
    }
    #region Overrided
    Transform selectedEnemy;
    Transform lastTarget;
    Transform lastDestroyedTarget;

    private bool FirstTargetHasBeenSet = false;
    bool ShowEnemyThatGotHit = false;
    private Transform EventManager_OnRequestPlayer() { return transform; }
    #endregion


    protected override float GetMaxHealthImpactValue() { return .7f; }


    /// <summary>
    /// Every slot gets a cannonball here; the slot argument is not used.
    /// </summary>
    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        ProjectileType newType = ProjectileType.Cannonball;
        return newType;
    }

    /// <summary>
    /// Damage is split across the guns, e.g. 60 over 3 guns is 20 each. fireRate is cached for the
    /// fire and cooldown checks, and the mortar receives the same damage and range.
    /// </summary>
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        damage = CalcUpgrade(UpgradeSlotType.Damage) / gunCount;
        fireRate = CalcUpgrade(UpgradeSlotType.Reload);
        this.fireRate = fireRate;
        range = 400;


      mortarFireable.SetGunValues(damage, 1, range);
    }
    int sound;

    /// <summary>
    /// Cycles through MainFire in order regardless of slot; with three clips it returns 0, 1, 2, 0
    /// and so on.
    /// </summary>
    protected override AudioClip SetSoundForSlot(SlotType slot)
    {
        AudioClip clip = MainFire[sound];
        sound++;
        if (sound == MainFire.Length)
            sound = 0;
        return clip;
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Player"));
    }

    public override float CalcUpgrade(UpgradeSlotType slotType)
    {
        return WelbeVel.Singleton<Account>.Instance.CalcUpgrade(slotType);
    }

    /// <summary>
    /// After the cones are built, the cone is pointed at curFireDirection, which starts as Left.
    /// </summary>
    protected override void CreateCones()
    {
        base.CreateCones();
        if(firingConeFx != null)
        {
            firingConeFx.SetCone(curFireDirection);
        }
    }

    protected override Fireable AddFireableComponent()
    {
        PlayerFireable pf = this.gameObject.AddComponent<PlayerFireable>();
        return pf;
    }

    /// <summary>
    /// Reports speed as a fraction of the upgraded Speed, e.g. 5 of 10 gives 0.5.
    /// </summary>
    protected override void OnSpeedChanged()
    {
        float speedPer = currentSpeed / Speed;
        EventManager.PlayerSpeedChanged(speedPer);
    }

    /// <summary>
    /// Publishes this ship as the Behavior Designer global variable "Player".
    /// </summary>
    private void SetupPlayerForAI()
    {
        GlobalVariables.Instance.SetVariable("Player", (SharedGameObject)this.gameObject);
    }

    /// <summary>
    /// sailType indexes ShipInfo.SailAnim. active lowers the sails and plays OpenSail; otherwise it
    /// plays CloseSail.
    /// </summary>
    protected virtual void SailSpeed(int sailType, bool active)
    {
        if (ShipInfo != null)
        {
            ShipInfo.SailAnim[sailType].SetBool("LowerSails", active);
        }

        if (SailAudioSource)
        {
            SailAudioSource.PlayOneShot(active ? OpenSail : CloseSail);
        }
    }
}
