/*
 * Builds a ship at runtime from a database entry and drives its guns, ramming, speed loss from
 * damage and companion ships. SpawnShip takes the ShipData from the prefab's ShipObject, loads
 * saved stats for a player-controlled ship, instantiates the hull under SpawnParent (or this
 * transform) and then calls InitializeShip. InitializeShip merges the data's gun slots into one
 * Fireable per slot type, places a gun object at every slot location, sets up ram collisions and
 * firing cones, and raises OnShipInitialize. FireCommand later fires all Fireables for a
 * direction. Subclasses change behaviour through virtual hooks such as GetGunValues,
 * GetGunForSlot, AddFireableComponent and SetShipLayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Utility;
using Random = UnityEngine.Random;
using WelbeVel.Pirates.Enums;

public class CharacterShip : Ship
{
    [Header("CharacterShip Initialization")]
    public Transform SpawnParent;
    /// <summary>
    /// Handed to every Fireable that InitializeShip creates.
    /// </summary>
    public LayerMask FireLayer;
    /// <summary>
    /// A rammed collider only takes damage when its layer's bit is set in this mask;
    /// OnRamCollisionEvent does the test.
    /// </summary>
    public LayerMask RamDamageLayer;

    public FiringConeFx firingConeFx;

    /// <summary>
    /// Raised by ShipStatsChanged, which runs after Save and after Load fills ShipSaveStats.
    /// </summary>
    public System.Action OnShipStatsChanged;
    /// <summary>
    /// Raised at the end of InitializeShip, after guns, ramming and cones exist.
    /// </summary>
    public System.Action OnShipInitialize;

    public Factions Faction;
    public CharacterShip CompanionPrefab;


    /// <summary>
    /// Indexed by position in PlayerShipData.Companions; entries can be null, and SpawnCompanions
    /// pads the list to the needed length.
    /// </summary>
    protected List<CharacterShip> _companions = new List<CharacterShip>();

    /// <summary>
    /// One entry per distinct slot type, filled by InitializeShip; null until the ship is
    /// initialized.
    /// </summary>
    protected Fireable[] fireables;
    /// <summary>
    /// Cache of the fireables that match lastDir; FireCommand rebuilds it only when the direction
    /// changes.
    /// </summary>
    Fireable[] curFireables;

    protected SlotType lastDir;

    protected CollisionListener ramCollisionListener;
    [SerializeField] protected Transform RamHitEffectPrefab;

    private bool paused;

    protected Health health;

    private HealthModifierSaveData _healthsaveData;

    protected bool canBeBoarded;
    protected float sideSize = -1;
    protected float frontSize = -1;

    protected float ramDamage;
    /// <summary>
    /// Time.time of the last ram hit; with the check in OnRamCollisionEvent, ram damage is dealt at
    /// most once per second.
    /// </summary>
    protected float lastRamTime;
    [SerializeField] private AudioClip ramAudioClip;

    public ShipInfo ShipInfo { get; protected set; }
    public ShipDataObject Data { get; protected set; }

   public ShipStats ShipSaveStats { get; set; }
    public string  ShipID { get; protected set; }

    #region Properties
    public virtual bool IsPlayerController
    {
        get { return false; }
    }

    /// <summary>
    /// The setter calls OnPaused on every assignment, even when the value does not change.
    /// </summary>
    public bool Pause
    {
        get { return paused; }
        set
        {
            paused = value;
            OnPaused(paused);
        }
    }

    /// <summary>
    /// Lazily fetched; InitHealth also assigns the same field.
    /// </summary>
    public Health Health
    {
        get
        {
            if (health == null)
                health = GetComponent<Health>();
            return health;
        }
    }

    /// <summary>
    /// Falls back to PlayerData.GetHealthSaveData whenever the field is null, so setting null makes
    /// the next read fetch it again.
    /// </summary>
    public HealthModifierSaveData HealthsaveData
    {
        get
        {
            if (_healthsaveData == null)
                _healthsaveData = PlayerData.GetHealthSaveData();

            return _healthsaveData;
        }
        set
        {
            _healthsaveData = value;
        }
    }

    public bool CanBeBoarded { get { return canBeBoarded; } }

    #endregion

    /// <summary>
    /// Data must be set before Load, which casts it, and the hull must be instantiated before
    /// InitializeShip, which finds ShipInfo among the children of the spawn parent.
    /// </summary>
    public virtual void SpawnShip(string ID)
    {
        Database.Ship data = Singleton<Database>.Instance.GetShip(ID);
        if (data != null)
        {
            ShipID = ID;
            var obj = data.Prefab.GetComponent<ShipObject>();
            if (obj != null)
                Data = obj.ShipData;
            // Load only fills ShipSaveStats while they are null and Data is set, so this call is
            // what fills them for a freshly spawned player ship.
            if (IsPlayerController)
                Load();

            InstantiateShip(data.Prefab);
            InitializeShip(obj);
        }
        else
        {
            Debug.LogError("No ship was found with ID: " + ID);
        }
    }

    /// <summary>
    /// Null stats, an empty sail id or "Default" all fall back to the data's DefaultSail.
    /// </summary>
    public virtual string GetSailId()
    {
        if (ShipSaveStats == null || string.IsNullOrEmpty(ShipSaveStats.SailId) || ShipSaveStats.SailId == "Default")
            return Data.DefaultSail;
        return ShipSaveStats.SailId;
    }

    protected override void OnDestroy()
    {
        if (ramCollisionListener != null)
            ramCollisionListener.OnCollisionEnterEvent -= OnRamCollisionEvent;

        base.OnDestroy();
    }

    /// <summary>
    /// HubEvents.OnUnlockShip re-runs Load, which does nothing once ShipSaveStats is set.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        HubEvents.OnUnlockShip += Load;
        Load();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        HubEvents.OnUnlockShip -= Load;
    }

    #region Spawning
    protected virtual void InitializeShip(ShipObject obj)
    {

        var shipData = obj.ShipData;
        if (shipData == null)
            return;

        var parent = object.Equals(SpawnParent, null) ? transform : SpawnParent;
        ShipInfo = parent.GetComponentInChildren<ShipInfo>(true);

        // Total gun count over all slots; for example, slots with 4 and 2 locations give 6, which
        // GetGunValues may use to split damage.
        var fireablesAux = new List<Fireable>();
        int guncount = 0;
        int s = shipData.GunSlots.Count;
        for (int i = 0; i < s; i++)
        {
            guncount += shipData.GunSlots[i].Locations.Count;
        }

        float damage, fireRate, range;
        GetGunValues(guncount, out damage, out fireRate, out range);

        var given = GetComponents<Fireable>();

        Data = shipData;

        for (int i = 0; i < s; i++)
        {
            var slot = shipData.GunSlots[i];

            // Slots sharing a SlotType reuse one Fireable, so their guns merge; only the first
            // such slot sets scale, projectile and damage multiplier.
            Fireable fireable = fireablesAux.Find(x => x.SlotType == slot.SlotType);
            if (fireable == null)
            {
                // A Fireable already on this GameObject is reused as it is, without the
                // configuration below.
                fireable = System.Array.Find(given, x => x.SlotType == slot.SlotType);
                if (fireable == null)
                {
                    fireable = AddFireableComponent();
                    fireable.scale = slot.ProjectileScale;
                    fireable.SlotType = slot.SlotType;
                    // A slot with no projectile of its own takes the one from
                    // GetProjectileForSlot.
                    fireable.ProjectileType = (slot.Projectile == ProjectileType.None) ? GetProjectileForSlot(fireable.SlotType) : slot.Projectile;
                    fireable.FireLayer = FireLayer;
                    fireable.FireClip = SetSoundForSlot(fireable.SlotType);
                    fireable.Controller = this;
                    // Per-slot damage: for example, a base of 1 with a multiplier of 1.5 gives
                    // 1.5.
                    fireable.SetGunValues(damage * slot.DamageMultiplier, fireRate, range);
                    fireable.MuzzleFlash = ShipInfo.MuzzleFlash;
                }
                fireablesAux.Add(fireable);
            }

            // With no gun prefab the slot's locations are skipped, but its Fireable stays in the
            // list.
            GameObject gun = GetGunForSlot(fireable.SlotType, slot.IsBelowDeck);
            if (gun == null)
                continue;

            for (int j = 0; j < slot.Locations.Count; j++)
            {
                GameObject go = Instantiate(gun, parent);
                go.transform.localPosition = slot.Locations[j];
                // Keeps the prefab's x and z rotation and replaces only the yaw, so YRotation
                // needs at least as many entries as Locations.
                go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, slot.YRotation[j], go.transform.localEulerAngles.z);

                var gunComp = go.GetComponent<Gun>();
                fireable.Guns.Add(gunComp);
            }
            fireable.OnMyGunUpdated();
        }

        // Sorting happens before the list becomes the fireables array.
        SortGunPositions(fireablesAux);
        fireables = fireablesAux.ToArray();

        SetRamming(parent);

        CreateCones();

        if (OnShipInitialize != null)
            OnShipInitialize();
    }

    /// <summary>
    /// Needs a one-second gap since the last hit and a layer bit in RamDamageLayer (layer 9 tests
    /// bit value 512); the target is looked up on the hit object's root, and hits without a
    /// CharacterShip there leave the cooldown untouched.
    /// </summary>
    protected virtual void OnRamCollisionEvent(Collision col, Vector3 point)
    {
        if (Time.time - lastRamTime > 1 && ((1 << col.gameObject.layer) & RamDamageLayer.value) != 0)
        {
            var target = col.transform.root.GetComponent<CharacterShip>();
            if (target != null)
            {
                Transform hitEffect = EventManager.RequestSpawnProjectile(RamHitEffectPrefab);
                hitEffect.transform.position = point;
                StartCoroutine(DespawnRamHitEffect(hitEffect));

                lastRamTime = Time.time;

                Singleton<AudioManager>.Instance.PlayOneShot(ramAudioClip, 0.75f, SoundType.FX, Random.Range(0.75f, 1.25f));
                target.Health.TakeDamage(ramDamage, ProjectileType.Cannonball, point, transform);
            }
        }
    }

    /// <summary>
    /// Returns the pooled hit effect after four seconds.
    /// </summary>
    protected IEnumerator DespawnRamHitEffect(Transform hitEffect)
    {
        yield return new WaitForSeconds(4);
        EventManager.DespawnProjectile(hitEffect);
    }

    protected virtual void OnPaused(bool state)
    {

    }

    #endregion

    #region Guns, targeting and projectiles
    /// <summary>
    /// Only Left and Right cannons are sorted; the comparer puts guns with larger local z first.
    /// </summary>
    protected virtual void SortGunPositions(List<Fireable> _fireables)
    {
        List<Fireable> cannons = _fireables.FindAll(x => x.SlotType == SlotType.Left | x.SlotType == SlotType.Right);
        int e = cannons.Count;
        for (int i = 0; i < e; i++)
        {
            cannons[i].Guns.Sort((x, y) =>
            {
                if (x.transform.localPosition.z < y.transform.localPosition.z)
                    return 1;
                if (x.transform.localPosition.z == y.transform.localPosition.z)
                    return 0;
                return -1;
            });
        }
    }

    /// <summary>
    /// Ramming is enabled only after the first story quest and when ShipInfo has ram colliders;
    /// damage is a quarter of the Damage upgrade, so 0.25 with the base CalcUpgrade of 1.
    /// </summary>
    protected virtual void SetRamming(Transform parent)
    {
        if (Singleton<Account>.Instance.CurrentStoryQuestIndex > 0 && ShipInfo != null && ShipInfo.RamColliders.Length > 0)
        {
            ramDamage = CalcUpgrade(UpgradeSlotType.Damage) / 4;
            ramCollisionListener = gameObject.AddComponent<CollisionListener>();

            ramCollisionListener.SetListenedColliders(ShipInfo.RamColliders);
            ramCollisionListener.OnCollisionEnterEvent += OnRamCollisionEvent;
        }
    }

    /// <summary>
    /// Only player ships get a cone; it is instantiated from ShipInfo's prefab under this transform
    /// with its local transform reset.
    /// </summary>
    protected virtual void CreateCones()
    {
        if (ShipInfo != null && IsPlayerController)
        {
            GameObject go = Instantiate(ShipInfo.FiringConeFx.gameObject, transform);
            firingConeFx = go.GetComponent<FiringConeFx>();
            UtilityFunctions.ResetLocalTransform(firingConeFx.transform);
        }
    }
    #endregion

    #region Health

    /// <summary>
    /// Returns without subscribing when there is no Health component.
    /// </summary>
    protected virtual void InitHealth(float amount, float crew)
    {
        health = GetComponent<Health>();
        if (health == null)
            return;

        health.ResetHealth();
        health.OnHit += OnTakenDamage;
    }
    #endregion


    #region Attack
    /// <summary>
    /// The cache is rebuilt when the type differs from lastDir or nothing is cached yet; repeated
    /// calls for the same side reuse it.
    /// </summary>
    protected virtual void FireCommand(SlotType type)
    {
        if (lastDir != type || curFireables == null)
        {
            curFireables = System.Array.FindAll(fireables, x => x.SlotType == type);
            lastDir = type;
        }
        if (curFireables != null)
        {
            int len = curFireables.Length;
            if (len > 0)
            {
                for (int i = 0; i < len; i++)
                {
                    curFireables[i].FireCommand();
                }
            }
        }
    }
    #endregion

    #region Responses
    /// <summary>
    /// Speed is the rigidbody state, capped by a health limit and a crew limit; for example,
    /// rigidbody 1, health 0.2, impact 0 and crew 0.4 give limits 0.5 and 0.85, so speedModifier is
    /// 0.5.
    /// </summary>
    protected virtual void OnTakenDamage(DamageInfo damageInfo)
    {
        float healthState, rigitbodyState, crewState;
        health.GetHealthStates(out healthState, out rigitbodyState, out crewState);

        float finalState = rigitbodyState;
        float healthMin = Mathf.Clamp01(GetMaxHealthImpactValue() + 0.3f + healthState);
        if (finalState > healthMin)
            finalState = healthMin;
        float crewMin = 0.75f + 0.25f * crewState;
        if (finalState > crewMin)
            finalState = crewMin;
        speedModifier = finalState;
        // The ship becomes boardable only when the resulting speed is exactly zero.
        canBeBoarded = speedModifier == 0;
    }

    /// <summary>
    /// Added to the health limit in OnTakenDamage; the base adds nothing.
    /// </summary>
    protected virtual float GetMaxHealthImpactValue()
    {
        return 0f;
    }
    #endregion

    #region Custom Functions
    /// <summary>
    /// Replaces the guns of the first Fireable component with this slot type, placing new ones at
    /// the first matching GunSlot's locations; unlike InitializeShip, x and z rotation are set to
    /// 0.
    /// </summary>
    protected virtual void SetGunForSlot(SlotType slot, GameObject gun)
    {
        Fireable fireable = System.Array.Find(GetComponents<Fireable>(), x => x.SlotType == slot);
        int index = Data.GunSlots.FindIndex(x => x.SlotType == slot);
        for (int i = 0; i < fireable.Guns.Count; i++)
        {
            Destroy(fireable.Guns[i].gameObject);
        }
        fireable.Guns.Clear();

        for (int i = 0; i < Data.GunSlots[index].Locations.Count; i++)
        {
            Transform spawnParent = SpawnParent != null ? SpawnParent : _transform;
            GameObject go = Instantiate(gun, spawnParent);
            go.transform.localPosition = Data.GunSlots[index].Locations[i];
            go.transform.localEulerAngles = new Vector3(0, Data.GunSlots[index].YRotation[i], 0);

            var gunComp = go.GetComponent<Gun>();
            fireable.Guns.Add(gunComp);
        }

    }

    protected virtual void ToggleTargetInCone(bool state, bool doFade)
    {
        Color color = state ? Color.red : Color.white;
    }

    protected virtual AudioClip SetSoundForSlot(SlotType slot)
    {
        return null;
    }

    /// <summary>
    /// Places the hull at zero local position and rotation, then lets SetShipLayer assign layers.
    /// </summary>
    protected virtual void InstantiateShip(GameObject ship)
    {
        Transform spawnParent = SpawnParent != null ? SpawnParent : _transform;
        GameObject shipObj = Instantiate(ship, spawnParent);
        Transform shipTransform = shipObj.transform;
        shipTransform.localPosition = Vector3.zero;
        shipTransform.localEulerAngles = Vector3.zero;
        SetShipLayer(shipObj);
    }

    /// <summary>
    /// Base values ignore the gun count: damage 1, fire rate 1, range 400.
    /// </summary>
    protected virtual void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        damage = 1;
        fireRate = 1;
        range = 400;
    }

    /// <summary>
    /// An account gun upgrade id takes precedence for every slot, mortar included; if the id is set
    /// but not found, the result is null and the slot gets no guns.
    /// </summary>
    protected virtual GameObject GetGunForSlot(SlotType slot, bool isBelowDeck)
    {
        GameObject gunPrefab = null;

        string guniId = Singleton<Account>.Instance.CurrentGunUpgradeId.Property;

        if (guniId != string.Empty)
        {
            GunModifiere curGun = Singleton<Database>.Instance.GetGunUpgrade(guniId);
            if (curGun != null)
                gunPrefab = isBelowDeck ? curGun.BelowDeckGunMesh.gameObject : curGun.GunMesh.gameObject;
        }
        else if (slot != SlotType.Mortar)
        {
            if (isBelowDeck)
                gunPrefab = Singleton<Database>.Instance.GetGun("HullCannon").Prefab;
            else
                gunPrefab = Singleton<Database>.Instance.GetGun("DeckCannon").Prefab;
        }
        else
            gunPrefab = Singleton<Database>.Instance.GetGun("Mortar").Prefab;

        return gunPrefab;
    }

    protected virtual ProjectileType GetProjectileForSlot(SlotType slot)
    {
        return ProjectileType.None;
    }

    protected virtual void SetShipLayer(GameObject go)
    {

    }

    #endregion

    #region Upgrades

    #endregion

    /// <summary>
    /// The base returns 1 for every slot type.
    /// </summary>
    public virtual float CalcUpgrade(UpgradeSlotType slotType)
    {
        float result = 1;

        return result;
    }

    protected virtual Fireable AddFireableComponent()
    {
        //To be overriden by Enemy Ship
        return gameObject.AddComponent<Fireable>();
    }

    /// <summary>
    /// Data must be a PlayerShipData, otherwise the cast throws.
    /// </summary>
    public virtual void Save()
    {
        ShipStats.SaveStats(((PlayerShipData)Data).name, ShipSaveStats);

        ShipStatsChanged();
    }

    /// <summary>
    /// Fills ShipSaveStats only once, when Data is set and no stats are loaded yet; the same
    /// PlayerShipData cast applies.
    /// </summary>
    public virtual void Load(string id = "")
    {
        if (Data != null && ShipSaveStats == null)
        {
            ShipSaveStats = ((PlayerShipData)Data).GetShipStats();

            ShipStatsChanged();
        }
    }

    public virtual void ShipStatsChanged()
    {
        if (OnShipStatsChanged != null)
            OnShipStatsChanged();
    }

    /// <summary>
    /// Scales StartHealth by the saved fraction (0.6 of 200 gives 120); null resets to full health
    /// and also clears HealthsaveData so it is fetched again.
    /// </summary>
    public virtual void SetHealth(HealthModifierSaveData healthData = null)
    {
        HealthsaveData = healthData;

        Health h = GetComponent<Health>();

        if (healthData != null)
        {
            h.ResetHealth(h.StartHealth * healthData.Health);
        }
        else
        {
            h.ResetHealth(h.StartHealth);
        }
    }

    /// <summary>
    /// For each non-empty companion id, reuses the living companion at that index or instantiates
    /// CompanionPrefab at ShipInfo's spawn pose for the index and spawns it by id.
    /// </summary>
    protected virtual void SpawnCompanions()
    {
        var pData = Data as PlayerShipData;

        if (CompanionPrefab == null || pData == null || pData.Companions == null)
            return;

        for (int i = 0; i < pData.Companions.Length; i++)
        {
            string compnID = pData.Companions[i];
            if (string.IsNullOrEmpty(compnID))
                continue;

            CharacterShip comp = null;
            // Saved health for this companion index.
            var cHealth = HealthsaveData.GetCompanionHealth(i);

            if (i < _companions.Count)
            {
                if (_companions[i] != null && _companions[i].Health.IsAlive())
                    comp = _companions[i];
            }
            else
                while (_companions.Count <= i)
                    _companions.Add(null);

            if (comp == null)
            {
                GameObject compnObj = Instantiate(CompanionPrefab.gameObject, ShipInfo.GetCompanionSpawnPosition(i), ShipInfo.GetCompanionSpawnRotation(i));
                comp = compnObj.GetComponent<CharacterShip>();
                comp.SpawnShip(compnID);
                _companions[i] = comp;
            }

            // Companions share this ship's stats, stay inactive when their saved health is not
            // above zero, and Enemy companions get the index as avoidance priority.
            if (comp != null)
            {
                comp.ShipSaveStats = ShipSaveStats;
                comp.gameObject.SetActive(cHealth.Health > 0);
                comp.SetHealth(cHealth);

                if (comp is Enemy)
                    ((Enemy)comp).SetNavAgentPriority(i);
            }
        }
    }
}
