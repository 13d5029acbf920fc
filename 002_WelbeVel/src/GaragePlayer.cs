/*
 * Shows a ship in the garage menu. The model is built on the first OnSelect, then rocked and
 * bobbed each physics step, and its sails, guns and hull switch between default and highlight
 * materials when an upgrade slot is chosen. SpawnShip(string) looks up the database ship and
 * stores its prefab and data. SpawnShip() then instantiates that prefab, caches the default hull
 * and sail materials, applies the saved skin and sail flag, and spawns companions, so the string
 * overload must run first. Highlight materials are built on first use, and Update pulses their
 * _blend value from a timer that CreateNewSet resets. Sail, skin and sail-open changes are passed
 * on to every companion that is itself a GaragePlayer.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.Utility;

public class GaragePlayer : CharacterShip, IGarageItem
{
#pragma warning disable 0649
    public Shader selectedShader;
    public Shader SailSelectedShader;
    public Shader LockedShader;
#pragma warning restore 0649

    /// <summary>
    /// Set true only at the end of a successful SpawnShip(); until then OnGunUpgradeId ignores gun
    /// upgrade changes.
    /// </summary>
    protected bool _initialized = false;
    public bool ShouldSkipInMenu = false;
    /// <summary>
    /// One delayed call per sail animator from the last SetSails, kept so the next SetSails can
    /// kill any that have not fired yet.
    /// </summary>
    protected Tween[] _sailTweens;
  
    public Material ConsealMaterial;

    public float WaveTimeOffset = 0;

    /// <summary>
    /// Static, so one highlight gun material is shared by every GaragePlayer, and its texture comes
    /// from the DefaultGunMaterial of whichever instance reads it first.
    /// </summary>
    protected static Material _seletedGunMaterial;
    protected List<GameObject> _SelectedGuns = new List<GameObject>();
    protected List<GameObject> _DisabledGuns = new List<GameObject>();

    /// <summary>
    /// Highlight copies of the hull materials, one per slot of _defaultShipMaterial, pulsed by
    /// Update once they exist.
    /// </summary>
    protected Material[] _shiptMaterial;
    public Material DefaultSailMaterial;
    /// <summary>
    /// Per-instance copy of DefaultSailMaterial made in SpawnShip(); every sail renderer shares it,
    /// so decal and dissolve edits reach all sails at once without touching the asset.
    /// </summary>
    protected Material _defaultSailMaterial;
    protected Material _seletedSailMaterial;
    protected Material[] _defaultShipMaterial;
    protected Material[] _LockedShaderMaterial;
    public Material DefaultGunMaterial;

    protected List<Renderer> _sails = new List<Renderer>();
    private bool fetchGunMaterial = true;

    /// <summary>
    /// Seconds since the last CreateNewSet; Update turns it into the highlight pulse.
    /// </summary>
    protected float timer = 0;

    protected string gunId;
    protected int zoomDistance;


    public GaragePlayer(){}

    public override bool IsPlayerController
    {
        get { return true; }
    }

    public PlayerShipData PlayerShipData { get; protected set; }
    public bool IsSailOpen {get; protected set;}

    /// <summary>
    /// Fills every material slot of every child renderer with ConsealMaterial, keeping each
    /// renderer's slot count.
    /// </summary>
    [ContextMenu("Conseal")]
    public void ConsealShip()
    {
        Renderer[] r = GetComponentsInChildren<Renderer>();
        foreach(Renderer R in r)
        {
            Material[] ms = new Material[R.materials.Length];
            for(int i = 0; i < R.materials.Length; i++)
            {
                ms[i] = ConsealMaterial;
            }

            R.materials = ms;
        }
    }

    /// <summary>
    /// Built once from selectedShader with DefaultGunMaterial's main texture, then reused.
    /// </summary>
    protected Material SeletedGunMaterial
    {
        get
        {
            if(_seletedGunMaterial != null)
                return _seletedGunMaterial;

            _seletedGunMaterial = new Material(selectedShader);
            _seletedGunMaterial.SetTexture("_MainTex", DefaultGunMaterial.GetTexture("_MainTex"));

            return _seletedGunMaterial;
        }
    }

    /// <summary>
    /// Created once, but on every read it recopies the main texture and decal from
    /// _defaultSailMaterial, so the highlight follows the current sail look.
    /// </summary>
    protected Material SeletedSailMaterial
    {
        get
        {
            if(_seletedSailMaterial == null)
            {
                _seletedSailMaterial = new Material(SailSelectedShader);
            }

            if(_defaultSailMaterial != null)
            {
                _seletedSailMaterial.SetTexture("_MainTex", _defaultSailMaterial.GetTexture("_MainTex"));
                _seletedSailMaterial.SetTexture("_Decal", _defaultSailMaterial.GetTexture("_Decal"));
            }

            return _seletedSailMaterial;
        }
    }
    
    /// <summary>
    /// Stays null until SpawnShip() has cached _defaultShipMaterial; after that, one selectedShader
    /// material is built per hull slot, each with that slot's main texture.
    /// </summary>
    protected Material[] ShipSeletedMaterial
    {
        get
        {
            if(_shiptMaterial == null && _defaultShipMaterial != null)
            {
                _shiptMaterial = new Material[_defaultShipMaterial.Length];
                for(int i = 0; i < _shiptMaterial.Length; i++)
                {
                    _shiptMaterial[i] = new Material(selectedShader);
                    _shiptMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }

            return _shiptMaterial;
        }
    }
    
    /// <summary>
    /// One LockedShader material per default hull slot, each carrying that slot's main texture,
    /// built on first read.
    /// </summary>
    protected Material[] LockedShaderMaterial
    {
        get
        {
            if(_LockedShaderMaterial == null)
            {
                _LockedShaderMaterial = new Material[_defaultShipMaterial.Length];
                for(int i = 0; i < _LockedShaderMaterial.Length; i++)
                {
                    _LockedShaderMaterial[i] = new Material(LockedShader);
                    _LockedShaderMaterial[i].SetTexture("_MainTex", _defaultShipMaterial[i].GetTexture("_MainTex"));
                }
            }
            return _LockedShaderMaterial;
        }
    }
    
    private MeshRenderer sr;
    private Material defaultSkinMat;

    /// <summary>
    /// Falls back to ShipInfo.MeshRenderer when unset and records its shared material as the
    /// default skin, which UpdateSails restores when no skin is chosen.
    /// </summary>
    private MeshRenderer skinRenderer
    {
        get
        {
            if(sr == null)
            {
                if(ShipInfo != null)
                {
                    sr = ShipInfo.MeshRenderer;
                    defaultSkinMat = sr.sharedMaterial;
                }
            }

            return sr;
        }
        set
        {
            sr = value;
        }
    }

    /// <summary>
    /// Subscribes to gun upgrade and sail selection events, then calls OnGunUpgradeId once to sync
    /// with the current upgrade id; OnDisable removes both handlers.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
    
        Singleton<Account>.Instance.CurrentGunUpgradeId.OnChanged += OnGunUpgradeId;
        HubEvents.OnSailsSelected += HubEvents_OnSailsSelected;
        OnGunUpgradeId();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Singleton<Account>.Instance.CurrentGunUpgradeId.OnChanged -= OnGunUpgradeId;
        HubEvents.OnSailsSelected -= HubEvents_OnSailsSelected;
    }

    /// <summary>
    /// Does nothing before spawn; afterwards UpdateGunSet runs only when the account's id differs
    /// from the cached gunId, which is then updated.
    /// </summary>
    protected void OnGunUpgradeId()
    {
        if(_initialized == true)
        {
            if(gunId != Singleton<Account>.Instance.CurrentGunUpgradeId.Property)
            {
                UpdateGunSet();
            }
            gunId = Singleton<Account>.Instance.CurrentGunUpgradeId.Property;
        }
    }

    private bool spawned = false;

    /// <summary>
    /// Replaces the base physics step with an idle rocking motion. Tilt angles in degrees come from
    /// nested cosines of time plus WaveTimeOffset, so companions given different offsets rock out
    /// of step. At f = 0, x = cos(3) * 1.2 ≈ -1.19 and z = cos(-1) ≈ 0.54.
    /// </summary>
    protected override void FixedUpdate()
    {
        float f = Time.time + WaveTimeOffset;
        float x = (Mathf.Cos(Mathf.Cos(f * 0.2f) * 2 + Mathf.Cos(f * 0.2f)) * 1.2f);
        float z = Mathf.Cos(-Mathf.Cos(f * 0.2f) * 2 + Mathf.Cos(f * 0.1f));
        float y = Mathf.Cos(-Mathf.Cos(f * 0.2f) * 2 + Mathf.Cos(f * 0.1f));
        _transform.localRotation = Quaternion.Euler(new Vector3(x, z, 0));

        // Adds a small vertical step rather than setting a height. The steps follow a cosine, so
        // they sum to a slow rise and fall; at 50 steps per second that is about 0.003 * 50 / 0.4
        // ≈ 0.375 units either side.
        _transform.position += new Vector3(0, Mathf.Cos(f*0.4f) * 0.003f, 0);
    }

    /// <summary>
    /// Only records the ID, prefab and ship data; the model is built later by SpawnShip(). The cast
    /// means the prefab's ShipData must be a PlayerShipData.
    /// </summary>
    public override void SpawnShip(string ID)
    {
        Database.Ship ship = Singleton<Database>.Instance.GetShip(ID);

        if(ship != null)
        {
            ShipID = ID;
            prefab = ship.Prefab;
            var shipObj = prefab.GetComponent<ShipObject>();
            if(shipObj != null)
            {
                Data = shipObj.ShipData;
            }
            PlayerShipData = (PlayerShipData)shipObj.ShipData;

            Load(string.Empty);
        }
        else
        {
            Debug.LogError("No ship was found with ID: " + ID);
        }
    }

    private GameObject prefab;
    /// <summary>
    /// Builds the model from the prefab stored by SpawnShip(string), which therefore has to run
    /// first.
    /// </summary>
    public void SpawnShip()
    {
        fetchGunMaterial = true;
        // A fresh copy each spawn, so dissolve and decal changes stay on this instance.
        _defaultSailMaterial = new Material(DefaultSailMaterial);
        gunId = Singleton<Account>.Instance.CurrentGunUpgradeId.Property;

        InstantiateShip(prefab);
        InitializeShip(prefab.GetComponent<ShipObject>());

        if(ShipInfo != null)
        {
            // Cached before any skin is applied, so deselecting the Hull slot restores the
            // prefab's own materials.
            _defaultShipMaterial = ShipInfo.MeshRenderer.sharedMaterials;
      
            skinRenderer = ShipInfo.MeshRenderer;
            defaultSkinMat = skinRenderer.sharedMaterial;

            if(ShipInfo.MeshRenderer != null && !string.IsNullOrEmpty(ShipSaveStats.SkinId) && ShipSaveStats.SkinId != "Default")
            {
                Database.Skin skin = Singleton<Database>.Instance.GetSkin(ShipSaveStats.SkinId);
                if(skin != null)
                {
                    ShipInfo.MeshRenderer.sharedMaterial = skin.Material;
                }
            }

            if(ShipInfo.MeshRenderer != null)
            {
                int l = ShipInfo.MeshRenderer.transform.childCount;
                
                // Every sail ends up sharing _defaultSailMaterial, and each pass overwrites its
                // main texture, so the last sail's texture is the one kept.
                foreach(var renderer in ShipInfo.MeshSails)
                {
                    _defaultSailMaterial.SetTexture("_MainTex", renderer.material.GetTexture("_MainTex"));

                    renderer.sharedMaterial = _defaultSailMaterial;

                    _sails.Add(renderer);
                }                
                // Dissolve comes from the damage curve at 1, clamped to 0..1.
                _defaultSailMaterial.SetFloat("_Dissolve", Mathf.Clamp01(PlayerShipData.SailsDamageCurve.Evaluate(1)));

                // Set before UpdateSails so gun upgrade events are handled from now on.
                _initialized = true;
                UpdateSails();
            }
            else
            {
                Debug.LogError("ShipInfo MeshRenderer in " + Data.UIFriendlyName + " is NULL");
            }
        }
        else
        {
            Debug.LogError("ShipInfo in " + Data.UIFriendlyName + " is NULL");
        }

        // Companions already in the list are rebuilt before SpawnCompanions adds new ones.
        foreach(CharacterShip c in _companions)
        {
            GaragePlayer g = c as GaragePlayer;
            if(g != null)
                g.SpawnShip();
        }

        SpawnCompanions();
    }

    /// <summary>
    /// False only when the ship needs a treasure and its TreasureID is missing from the collected
    /// list. Without ShipInfo, for example before spawn, it returns true.
    /// </summary>
    public bool TreasureRequirementMet()
    {          
        if(ShipInfo != null && ShipInfo.TreasureRequirement)
        {
            if(Singleton<Account>.Instance.CollectedTreasures.Property.FindIndex(x => x == ShipInfo.TreasureID) == -1)
            {
                return false;
            }
        }

        return true;
    }

    protected void UpdateGunSet()
    {
    }

    protected override void SortGunPositions(List<Fireable> _fireables)
    {
    }
    
    protected override void SetRamming(Transform parent)
    {
    }

    /// <summary>
    /// Puts mat on every MeshRenderer under every gun of every fireable, skipping null guns.
    /// </summary>
    protected void SetGunShader(Material mat)
    {
        foreach(var fireable in fireables)
        {
            foreach(var item in fireable.Guns)
            {
                if(item != null)
                {
                    var renderers = item.GetComponentsInChildren<MeshRenderer>();
                    foreach(var renderer in renderers)
                        renderer.sharedMaterial = mat;
                }
            }
        }
    }

    /// <summary>
    /// Picks the highlight or default material for the Damage, Hull or Speed slot; other slot types
    /// only reset the timer. With timer at 0, Update's pulse restarts at its peak of 0.5.
    /// </summary>
    public void CreateNewSet(UpgradeSlotType slot, int level, bool selected)
    {
        if(slot == UpgradeSlotType.Damage)
        {
            SetGunShader(selected ? SeletedGunMaterial : DefaultGunMaterial);
        }
        else if(slot == UpgradeSlotType.Hull)
        {
            SetShipShader(selected ? ShipSeletedMaterial : _defaultShipMaterial);
        }
        else if(slot == UpgradeSlotType.Speed)
        {
            SetSailMaterial(selected ? SeletedSailMaterial : _defaultSailMaterial);
        }
        timer = 0;
    }

    /// <summary>
    /// Restores sails and guns only; the hull keeps whatever SetShipShader last applied.
    /// </summary>
    public void ResetAllMaterials()
    {
        SetSailMaterial(_defaultSailMaterial);
        SetGunShader(DefaultGunMaterial);
    }

    /// <summary>
    /// Skipped when ShipInfo or the array is null; the arrays are compared by reference before
    /// assigning.
    /// </summary>
    protected void SetShipShader(Material[] mat)
    {
        if(ShipInfo != null && mat != null)
        {
            if(ShipInfo.MeshRenderer.sharedMaterials != mat && ShipInfo.MeshRenderer.sharedMaterials != mat)
            {
                ShipInfo.MeshRenderer.sharedMaterials = mat;
            }
        }
    }

    /// <summary>
    /// A null material is ignored, leaving the sails as they are.
    /// </summary>
    protected void SetSailMaterial(Material mat)
    {
        if(mat != null)
        {
            foreach(Renderer renderer in _sails)
            {
                renderer.sharedMaterial = mat;
            }
        }
    }

    private void HubEvents_OnSailsSelected()
    {
    }

    public override void ShipStatsChanged()
    {
        base.ShipStatsChanged();
        UpdateSails();
    }

    /// <summary>
    /// Reapplies the saved skin, or the cached default skin when none or "Default" is saved. It
    /// then writes the sail's flag texture as the decal on both sail materials; when no sail is
    /// found, null is written. Companions that are GaragePlayers are updated too.
    /// </summary>
    public void UpdateSails()
    {
        Database.Flag sail = Singleton<Database>.Instance.GetSail(GetSailId());
        Texture flag = null;
        // Reading skinRenderer may cache the renderer and its default skin.
        if(skinRenderer != null)
        {
            if(!string.IsNullOrEmpty(ShipSaveStats.SkinId) && ShipSaveStats.SkinId != "Default")
            {
                Database.Skin skin = Singleton<Database>.Instance.GetSkin(ShipSaveStats.SkinId);
                if(skin != null)
                {
                    skinRenderer.sharedMaterial = skin.Material;
                }
            }
            else
            {
                skinRenderer.sharedMaterial = defaultSkinMat;
            }
        }

        if(sail != null)
        {
            flag = sail.Texture;
        }

        // Reading this property creates the highlight sail material if needed and recopies its
        // textures before the decal is set.
        if(SeletedSailMaterial != null)
        {
            SeletedSailMaterial.SetTexture("_Decal", flag);
        }

        if(_defaultSailMaterial != null)
        {
            _defaultSailMaterial.SetTexture("_Decal", flag);
        }

        foreach(CharacterShip c in _companions)
        {
            GaragePlayer g = c as GaragePlayer;
            if(g != null)
                g.UpdateSails();
        }
    }

    /// <summary>
    /// Replaces the base Update. t = (cos(2 * timer) + 1) / 4 runs from 0.5 at timer 0 down to 0 at
    /// about 1.57 s and back, with a period of π seconds. Only highlight materials that already
    /// exist are updated.
    /// </summary>
    protected override void Update()
    {
        timer += Time.deltaTime;
        float t = (Mathf.Cos(timer*2.0f) + 1) / 2.0f * 0.5f;
        if(_seletedGunMaterial != null)
        {
            _seletedGunMaterial.SetFloat("_blend", t);
        }
        if(_shiptMaterial != null)
        {
            foreach(Material mat in _shiptMaterial)
            {
                mat.SetFloat("_blend", t);
            }
        }
        if(_seletedSailMaterial != null)
        {
            _seletedSailMaterial.SetFloat("_blend", t);
        }
    }

    public void OnSelect(bool select, int index)
    {
        // The model is built on the first OnSelect call, whether or not select is true, and only
        // once, before its sails are set.
        if(spawned == false)
        {
            SpawnShip();
            spawned = true;
        }

        if(select == true)
        {
            SetSails(true);

            // Selecting a ship also sets the camera zoom stored in the account to this ship's
            // zoomDistance.
            Singleton<Account>.Instance.CameraZoomDistance.Property = zoomDistance;
        }
    }

    public void OnDeselect()
    {
        SetSails(false);
    }

    protected override void CreateCones()
    {
    }

    /// <summary>
    /// Kills pending sail calls first, so a quick select and deselect cannot leave a stale
    /// LowerSails call behind. Animator i is set after (i + 1) * 0.8 s: 0.8 s, 1.6 s, 2.4 s, and so
    /// on. IsSailOpen changes only when ShipInfo exists, but companions are always updated.
    /// </summary>
    public virtual void SetSails(bool value)
    {
        if(ShipInfo != null)
        {
            IsSailOpen = value;
            if(_sailTweens != null)
            {
                foreach(Tween t in _sailTweens)
                {
                    if(t != null)
                        t.Kill();
                }
            }

            _sailTweens = new Tween[ShipInfo.SailAnim.Length];
            for(int i = 0; i < ShipInfo.SailAnim.Length; i++)
            {
                Animator item = ShipInfo.SailAnim[i];
                if(item != null)
                {
                    // item is declared inside the loop, so each delayed call captures its own
                    // animator.
                    _sailTweens[i] = DOVirtual.DelayedCall((i + 1) * 0.8f, () => {item.SetBool("LowerSails", value); });
                }
            }
        }

        foreach(CharacterShip c in _companions)
        {
            GaragePlayer g = c as GaragePlayer;
            if(g != null)
                g.SetSails(value);
        }
    }

    /// <summary>
    /// For each non-empty id, instantiates CompanionPrefab at ShipInfo's spawn pose for that index
    /// and parents it while keeping its world pose. The companion shares this ship's save stats and
    /// is spawned by id. A GaragePlayer companion gets WaveTimeOffset i and is built at once. The
    /// rigidbody is made kinematic so physics does not move it. Empty ids leave gaps, since i is
    /// the array index.
    /// </summary>
    protected override void SpawnCompanions()
    {
        PlayerShipData data = Data as PlayerShipData;
        if(data == null || data.Companions == null) return;
        for(int i = 0; i < data.Companions.Length; i++)
        {
            string id = data.Companions[i];
            if(!string.IsNullOrEmpty(id))
            {
                GameObject go = Instantiate(CompanionPrefab.gameObject, ShipInfo.GetCompanionSpawnPosition(i), ShipInfo.GetCompanionSpawnRotation(i));
                go.transform.SetParent(transform, true);
                CharacterShip ship = go.GetComponent<CharacterShip>();
                ship.ShipSaveStats = ShipSaveStats;
                ship.SpawnShip(id);
                if(ship is GaragePlayer)
                {
                    GaragePlayer g = (GaragePlayer)ship;
                    g.WaveTimeOffset = (float)i;
                    g.SpawnShip();
                }

                Rigidbody rigidbody = go.GetComponent<Rigidbody>();
                if(rigidbody != null)
                {
                    rigidbody.isKinematic = true;
                }
                ship.gameObject.SetActive(true);
                _companions.Add(ship);
            }
        }
    }
}
