/*
 * Runs one player ship in a networked match. The master instance turns local input events into
 * sail, steering, fire and special-ability actions and sends them to the server. Every instance
 * listens for server messages filtered by this player's ID, and these apply health, status effects
 * and remote abilities. _playerState moves from Spectator (Start) to Alive (OnSpawn) to Dead
 * (OnDamage) and back to Alive on respawn; only Alive lets the ship update, steer or fire.
 * Subscriptions made in NetworkAwake, SetAsMaster and InitializeShip are removed in OnDestroy.
 */
using System;
using DG.Tweening;
using DaldeRio.Networking;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.UI;
using WelbeVel.Utility;
using Random = UnityEngine.Random;

public class NetworkPlayerShip : NetworkSyncTransform, INetworkShipController
{
    [Header("Network")]
    public Transform DestroyedEffect;
    public FiringConeFx NetworkFiringConePrefab;

    /// <summary>
    /// Set by InitHealth by casting the shared health component, so it stays null until
    /// InitializeShip has run.
    /// </summary>
    private NetworkHealth networkHealth;
    /// <summary>
    /// Filled by GetGunValues from the "Damage" stat, which defaults to 30.
    /// </summary>
    private float totalDamage;

    private Int2 shipSize;
    public Int2 ShipSize { get { return shipSize; } }

    private Int2 coneSize;
    public Int2 ConeSize { get { return coneSize; } }

    /// <summary>
    /// Scaled by damageModifier, so a base of 30 reads as 60 while the flaming-shots status effect
    /// is active.
    /// </summary>
    public float Damage { get { return totalDamage * damageModifier; } }

    /// <summary>
    /// Start sets Spectator, OnSpawn sets Alive, and OnDamage sets Dead on a kill.
    /// </summary>
    public enum PlayerState
    {
        None,
        Spectator,
        Dead,
        Dying,
        Alive
    }

    private const int FIRST_SAIL_TYPE = 0;
    private const int SECOND_SAIL_TYPE = 1;

    public System.Action<PlayerState> OnPlayerStateChanged;
    private PlayerState _ps;
    /// <summary>
    /// Every assignment raises OnPlayerStateChanged, even when the value is the same as before.
    /// </summary>
    private PlayerState _playerState
    {
        get { return _ps; }
        set
        {
            _ps = value;
            if (OnPlayerStateChanged != null)
                OnPlayerStateChanged(_ps);
        }
    }

    private bool _isMaster;
    private DaldeRio.Networking.NetworkGameObject _networkGameObject;
    private GameSparksNetworkPlayer _owner;

    public PlayerState GetPlayerState { get { return _playerState; } }
    public bool IsMaster { get { return _isMaster; } set { _isMaster = value; } }
    /// <summary>
    /// Both getters return an empty string when the network object or owner is missing; assignments
    /// are ignored.
    /// </summary>
    public string GetNetworkID { get { return _networkGameObject != null ? _networkGameObject.ID : string.Empty; } set { } }
    public string GetPlayerID { get { return _owner != null ? _owner.GlobalUserId : string.Empty; } set { } }
    public Vector3 GetLocalPosition { get { return _transform.localPosition; } }
    public Transform GetTransform { get { return _transform; } }

    // SECTION 1: LIFECYCLE FUNCTIONS

    private NetworkFiringCone networkFiringCone;
    private NetworkMortar mortarFireable;
    private Vector3 forward;

    public System.Action<int> OnVisibilityChanged;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Fetched here because status effects, remote mortar updates and OnFireInput all drive
        // this component directly.
        mortarFireable = GetComponent<NetworkMortar>();
    }

    /// <summary>
    /// _owner must be set before the subscriptions below, because GetPlayerID reads it to pick
    /// which player's messages arrive here; _stats read here is later used by SetShipStats,
    /// GetGunValues and CreateCones.
    /// </summary>
    private void NetworkAwake()
    {
        TryToInitNetworkGameObject();

        if (_networkGameObject != null)
        {
            // make sure its enabled
            _networkGameObject.enabled = true;

            _owner = (GameSparksNetworkPlayer)_networkGameObject.Owner;

            _stats = _owner.ScriptData.GetGSData("Stats");

            // Missing stats fall back to a width of 10 and a length of 43.
            float width = _stats.GetFloat("Width") ?? 10f;
            float length = _stats.GetFloat("Length") ?? 43f;
            shipSize = new Int2(width, length);
            // The cone uses the ship length as its first dimension; for example, length 43 and no
            // ConeLength stat give (43, 250).
            coneSize = new Int2(length, _stats.GetFloat("ConeLength") ?? 250f);

            // subscribe to player messages
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.FIRE_DIRECTIONAL, GetPlayerID, ReceiveFireCommand);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_TOOK_COMBINED_DAMAGE, GetPlayerID, ReceiveDamagedByFiringData);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_TOOK_DAMAGE, GetPlayerID, ReceiveHealthUpdate);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_ADD_STATUS_EFFECT, GetPlayerID, InflictStatusEffect);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_REMOVE_STATUS_EFFECT, GetPlayerID, ClearStatusEffect);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, GetPlayerID, UpdateSpecialAbility);
            MessageHandler.SubscribeToPlayerMessages(MessageConstants.RECEIVEDPAWNPOSITION, GetPlayerID, ReceiveSpawnPosition);
            NetworkEventManager.OnPlayerDamagedLocally.Subscribe(GetPlayerID, OnLocalDamage);

            Initialize(_networkGameObject.ID);
        }
    }

    /// <summary>
    /// Mirrors the subscriptions from NetworkAwake and InitializeShip. The ShipInfo handlers are
    /// removed separately because they are only added once a ship model exists.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        UnsubscribeFromEvents();

        NetworkEventManager.NetworkPlayerDestroyed(transform);

        // unsub from messages
        if (_networkGameObject != null)
        {
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.FIRE_DIRECTIONAL, GetPlayerID, ReceiveFireCommand);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_TOOK_COMBINED_DAMAGE, GetPlayerID, ReceiveDamagedByFiringData);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_TOOK_DAMAGE, GetPlayerID, ReceiveHealthUpdate);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_ADD_STATUS_EFFECT, GetPlayerID, InflictStatusEffect);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_REMOVE_STATUS_EFFECT, GetPlayerID, ClearStatusEffect);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, GetPlayerID, UpdateSpecialAbility);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageConstants.RECEIVEDPAWNPOSITION, GetPlayerID, ReceiveSpawnPosition);
            NetworkEventManager.OnPlayerDamagedLocally.Unsubscribe(GetPlayerID);
        }

        if (ShipInfo != null)
        {
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_ADD_STATUS_EFFECT, GetPlayerID, ShipInfo.ServerMessage_InflictStatusEffect);
            MessageHandler.UnsubscribeFromPlayerMessages(MessageHandler.MessageType.PLAYER_REMOVE_STATUS_EFFECT, GetPlayerID, ShipInfo.ServerMessage_ClearStatusEffect);
        }

        // Stopped by name, so it matches the string-based StartCoroutine calls used for the sniper
        // charge.
        StopCoroutine("ChargeSniperShot");
    }

    /// <summary>
    /// Marks this instance as locally controlled, so only it turns input events into commands.
    /// </summary>
    public override void SetAsMaster()
    {
        base.SetAsMaster();

        SubscribeToLocalInputEvents();

        // set up local vars
        IsMaster = true;

        UtilityFunctions.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("EnemyDetection"));
    }

    /// <summary>
    /// The ship stays a Spectator, which blocks Update, FixedUpdate and input, until OnSpawn places
    /// it.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // tell everyone waiting for a player to spawn that they spawned
        NetworkEventManager.NetworkPlayerSpawned(_transform);

        _playerState = PlayerState.Spectator;
    }

    /// <summary>
    /// Each handler added here has a matching removal in UnsubscribeFromEvents, which OnDestroy
    /// calls.
    /// </summary>
    public void SubscribeToLocalInputEvents()
    {
        EventManager.OnFireInput += OnFireInput;
        EventManager.OnCameraYawChanged += OnCameraYawChanged;
        EventManager.OnSteeringWheelReleased += OnSteeringWheelReleased;
        EventManager.OnSailSpeed += OnToggleSails;
        NetworkEventManager.OnDirectionalFireInput += OnDirectionalFireInput;
        NetworkEventManager.OnFireDown += OnFireDown;
        NetworkEventManager.OnSpecialActivated += OnSpecialActivated;
        EventManager.OnBrakeInputChanged += OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged += OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged += OnThrottleInputChanged;
    }

    private void UnsubscribeFromEvents()
    {
        EventManager.OnFireInput -= OnFireInput;
        EventManager.OnCameraYawChanged -= OnCameraYawChanged;
        EventManager.OnSteeringWheelReleased -= OnSteeringWheelReleased;
        EventManager.OnSailSpeed -= OnToggleSails;
        NetworkEventManager.OnDirectionalFireInput -= OnDirectionalFireInput;
        NetworkEventManager.OnFireDown -= OnFireDown;
        NetworkEventManager.OnSpecialActivated -= OnSpecialActivated;
        EventManager.OnBrakeInputChanged -= OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged -= OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged -= OnThrottleInputChanged;
    }

    /// <summary>
    /// Runs from OnSpawn on the first spawn. It builds the ship model for the owner's SelectedShip
    /// (default 0) and sets health from the "Health" stat (default 10).
    /// </summary>
    protected override void SetShipStats()
    {
        base.SetShipStats();

        Debug.Log("TURN THIS OFF");
        SpawnShip(WelbeVel.Singleton<Database>.Instance.GetShip(_owner.ScriptData.GetInt("SelectedShip") ?? 0).ID);
        Speed = baseSpeed;
        float hp = _stats.GetFloat("Health") ?? 10;
        health = GetComponent<Health>();
        health.StartHealth = hp;
        health.ResetHealth();

        Debug.Log("Speed is: " + Speed);
        Debug.Log("Health is: " + hp);
    }

    /// <summary>
    /// InitHealth runs before the base call so that networkHealth is already set while the ship is
    /// built.
    /// </summary>
    protected override void InitializeShip(ShipObject obj)
    {
        InitHealth(0f, 0f);

        base.InitializeShip(obj);

        if (ShipInfo != null)
        {
            ShipInfo.SetSails(Faction);

            ShipInfo.NetworkAwake(_isMaster);

            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_ADD_STATUS_EFFECT, GetPlayerID, ShipInfo.ServerMessage_InflictStatusEffect);
            MessageHandler.SubscribeToPlayerMessages(MessageHandler.MessageType.PLAYER_REMOVE_STATUS_EFFECT, GetPlayerID, ShipInfo.ServerMessage_ClearStatusEffect);

            ShipInfo.OnVisibilityChanged = OnVisibilityChanged;

            EventManager.SetZoom(ShipInfo.zoomDistance);
        }

        if (_isMaster)
        {
            // On the locally simulated ship, the rigidbody's centre of mass is set to the origin
            // and its inertia rotation to identity.
            Rigidbody.centerOfMass = Vector3.zero;
            Rigidbody.inertiaTensorRotation = Quaternion.identity;
            UtilityFunctions.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("EnemyDetection"));
        }
    }

    /// <summary>
    /// gunCount is not used. Damage and reload time come from the stats, and range is fixed at 400.
    /// The reload time is in milliseconds (default 5000) and is stored in this.fireRate for the
    /// cooldown arithmetic in OnDirectionalFireInput.
    /// </summary>
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        totalDamage = _stats.GetFloat("Damage") ?? 30f;
        damage = totalDamage;
        fireRate = _stats.GetFloat("ReloadSpeed") ?? 5000;
        this.fireRate = fireRate;
        range = 400f;
    }


    /// <summary>
    /// True for 5 seconds after Surge, and cleared by any collision, so a single surge reports at
    /// most one ram.
    /// </summary>
    protected bool surgeActive;

    /// <summary>
    /// Only movement-side abilities act here. Surge adds 40 speed and 90 acceleration for 5
    /// seconds. Handbrake adds the negative of the current Speed for 2 seconds. GrapplingHook
    /// zeroes cooldown slots 1 and 3, which OnDirectionalFireInput treats as ready to fire.
    /// </summary>
    private void OnSpecialActivated(SpecialAbility type, int cooldown)
    {
        switch (type)
        {
            case SpecialAbility.None:
                break;
            case SpecialAbility.Surge:
                IncreaseSpeed(40f, 5f);
                IncreaseAcceleration(90f, 5f);
                surgeActive = true;
                DOVirtual.DelayedCall(5f, () => { surgeActive = false; });
                break;
            case SpecialAbility.Handbrake:
                IncreaseSpeed(-Speed, 2f);
                IncreaseRotationSpeed(60f, 2f);
                IncreaseAcceleration(150f, 2f);
                break;
            case SpecialAbility.FlamingShots:
                break;
            case SpecialAbility.ChainShots:
                break;
            case SpecialAbility.FireBarrel:
                break;
            case SpecialAbility.Mortar:
                break;
            case SpecialAbility.SmokeScreen:
                break;
            case SpecialAbility.SniperShot:
                sniperShotActive = true;
                break;
            case SpecialAbility.Firewall:
                break;
            case SpecialAbility.GrapplingHook:
                cooldowns[1] = 0f;
                cooldowns[3] = 0f;
                break;
            case SpecialAbility.NumberOfTypes:
                break;
            default:
                break;
        }
    }

    private float damageModifier = 1f;
    private bool sniperShotActive;

    /// <summary>
    /// The effect type is read from index 2 with .Value, which throws if the field is absent.
    /// Chain-shot slowing halves speed for 6 seconds only on the master. The remote sniper cone
    /// receives the charge value from index 3.
    /// </summary>
    private void InflictStatusEffect(GameSparks.RT.RTData data)
    {
        switch ((StatusEffectType)data.GetInt(2).Value)
        {
            case StatusEffectType.FlamingShotsDamage:
                damageModifier = 2f;
                break;
            case StatusEffectType.ChainShot_Slowed:
                if (_isMaster)
                {
                    IncreaseSpeed(-Speed / 2, 6f);
                }
                break;
            case StatusEffectType.SniperShot_Updated:
                if (!_isMaster && networkFiringCone != null)
                {
                    networkFiringCone.ActivateSpecial(SpecialAbility.SniperShot, (int)(data.GetInt(3) ?? 0));
                    StartCoroutine("ChargeSniperShot");
                }
                break;
            case StatusEffectType.Mortar_Loaded:
                mortarFireable.Activate(_isMaster);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This is the reverse of InflictStatusEffect. A remote sniper cone ends with false, without
    /// firing, while the master fires its loaded mortar.
    /// </summary>
    private void ClearStatusEffect(GameSparks.RT.RTData data)
    {
        switch ((StatusEffectType)data.GetInt(2).Value)
        {
            case StatusEffectType.FlamingShotsDamage:
                damageModifier = 1f;
                break;
            case StatusEffectType.SniperShot_Loaded:
                if (!_isMaster && networkFiringCone != null)
                {
                    StopCoroutine("ChargeSniperShot");
                    networkFiringCone.EndSpecial(SpecialAbility.SniperShot, false);
                }
                break;
            case StatusEffectType.Mortar_Loaded:
                if (_isMaster)
                {
                    mortarFireable.Fire();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The master returns early, since it already acted on its own input. Remote copies read the
    /// mortar target x and z from indices 3 and 4, then play the shot.
    /// </summary>
    private void UpdateSpecialAbility(GameSparks.RT.RTData data)
    {
        if (_isMaster)
        {
            return;
        }

        SpecialAbility spec = (SpecialAbility)data.GetInt(2).Value;
        switch (spec)
        {
            case SpecialAbility.Mortar:
                mortarFireable.RemoteUpdate(data.GetFloat(3) ?? 0, data.GetFloat(4) ?? 0);
                mortarFireable.Fire();
                break;
        }
    }

    /// <summary>
    /// delta is the camera's angle relative to the bow, wrapped to [0, 360). For example, yaw 30
    /// with heading 300 gives -270 + 360 = 90, which selects Right, while yaw 300 with heading 30
    /// gives 270, which stays Left. Exactly 0 or 180 also stays Left.
    /// </summary>
    protected override void OnCameraYawChanged(float yaw)
    {
        float delta = yaw - transform.localEulerAngles.y;
        if (delta < 0)
            delta += 360;

        // A lastYaw of -1 forces the first evaluation. After that, the side is only rechecked once
        // delta has moved more than 5 degrees from the last checked value.
        if (lastYaw == -1f || Mathf.Abs(lastYaw - delta) > 5f)
        {
            // do comp
            SlotType dir = SlotType.Left;

            if (delta > 0f && delta < 180f)
            {
                dir = SlotType.Right;
            }

            // if were facing a new direction
            if (dir != curFireDirection)
            {
                curFireDirection = dir;
                // switch fire dir
                if (networkFiringCone != null)
                {
                    networkFiringCone.SetCone(dir);
                }

                ResetConeColor();
                OnFireDirectionChanged(dir);
            }

            lastYaw = delta;
        }

        // The cone fade follows every yaw change, even when the side is not rechecked.
        if (networkFiringCone != null)
        {
            networkFiringCone.SetFadeValue(delta);
        }
    }

    protected override void IncreaseRotationSpeed(float amount, float time)
    {
        base.IncreaseRotationSpeed(amount, time);
    }

    protected override void ResetRotationSpeed()
    {
        base.ResetRotationSpeed();
    }

    /// <summary>
    /// During a surge, hitting another player ship reports a Surge hit to the server with that
    /// ship's ID.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        if (surgeActive && collision.transform.GetComponent<NetworkPlayerShip>() != null)
        {

            var playerTransform = collision.transform;

            float angle = Vector3.Angle(playerTransform.forward, _transform.forward);

            WelbeVel.Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.SendMessageToServer(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, true, SpecialAbility.Surge, collision.transform.GetComponent<NetworkPlayerShip>().GetPlayerID);
        }

        surgeActive = false;
    }

    public void TryToInitNetworkGameObject()
    {
        _networkGameObject = GetComponent<DaldeRio.Networking.NetworkGameObject>();
    }

    /// <summary>
    /// The master treats incoming sync data as a correction. A remote copy that is still a
    /// Spectator spawns from it instead of interpolating.
    /// </summary>
    public override void OnSync(GameSparks.RT.RTData data)
    {
        if (IsMaster)
        {
            Debug.Log("Receive correction!");
            CorrectMasterShip(data);
        }
        else
        {
            if (_playerState == PlayerState.Spectator)
            {
                float? posX = data.GetFloat(5);
                float? posZ = data.GetFloat(6);
                float? rotY = data.GetFloat(7);
                Debug.Log("Received sync data from Master while state is Spectator, force spawning");
                // The packed vector carries rotation in y, which is what OnSpawn expects, so the
                // order is x, rotY, z.
                OnSpawn(new Vector3(posX.Value, rotY.Value, posZ.Value));
            }
            else
            {
                base.OnSync(data);
            }
        }
    }

    /// <summary>
    /// Position is flattened onto y = 0, and data.y is used as the heading. The first spawn loads
    /// stats and registers the owner's ship; a respawn from Dead only revives the ship, and its
    /// stats stay as they were.
    /// </summary>
    public void OnSpawn(Vector3 data)
    {
        _transform.position = new Vector3(data.x, 0f, data.z);
        _transform.localEulerAngles = new Vector3(0f, data.y, 0f);

        if (_playerState == PlayerState.Spectator)
        {
            // init my stats
            SetShipStats();
            _playerState = PlayerState.Alive;
            if (_networkGameObject.IsOwner())
            {
                EventManager.RegisterPlayer(_transform);
            }
        }
        else if (_playerState == PlayerState.Dead)
        {
            _playerState = PlayerState.Alive;
        }

        // This runs after the state becomes Alive; otherwise UpdateSailsAndSteering would ignore
        // it. It raises the sails and centres the steering.
        UpdateSailsAndSteering(0f, 0);
    }

    public void ReceiveSpawnPosition(GameSparks.RT.RTData data)
    {
        // The server's spawn pose for the player it names, read and packed as OnSync does.
        if (data.GetString(1) == GetPlayerID)
            OnSpawn(new Vector3(data.GetFloat(5).Value, data.GetFloat(7).Value, data.GetFloat(6).Value));
    }

    /// <summary>
    /// Only the master reacts, by ending the ChainShot_Loaded effect; the payload is not read.
    /// </summary>
    public void ReceiveFireCommand(GameSparks.RT.RTData data)
    {
        if (IsMaster)
        {
            NetworkEventManager.StatusEffectEnded(StatusEffectType.ChainShot_Loaded);
        }
    }

    /// <summary>
    /// Layout: index 1 is the killer, index 4 the entry count, then one triple per victim from
    /// index 5 (victim ID, died flag, health). For example, entry i = 1 sits at indices 8, 9 and
    /// 10. There is no early return, so every entry naming this player is applied.
    /// </summary>
    public void ReceiveDamagedByFiringData(GameSparks.RT.RTData data)
    {
        string killerID = data.GetString(1);

        int listSize = data.GetInt(4) ?? 0;
        for (uint i = 0; i < listSize; i++)
        {
            string victim = data.GetString(5 + (3 * i));

            if (victim == GetPlayerID)
            {
                bool hasDied = data.GetInt(6 + (3 * i)) == 1;
                int currentHealth = data.GetInt(7 + (3 * i)) ?? 0;

                if (hasDied)
                {
                    NetworkEventManager.PlayerKilled(victim, killerID);
                }

                OnDamage(hasDied, currentHealth);
            }
        }
    }

    /// <summary>
    /// Layout: index 1 is the victim count, index 2 the attacker, then triples from index 3. For
    /// example, entry i = 1 uses indices 6, 7 and 8. A match at full health is skipped, and the
    /// first applied match ends the loop.
    /// </summary>
    public void ReceiveHealthUpdate(GameSparks.RT.RTData data)
    {
        int victimCount = data.GetInt(1) ?? 0;
        string attacker = data.GetString(2);
        for (uint i = 0; i < victimCount; i++)
        {
            string victim = data.GetString((i * 3) + 3);

            if (victim == GetPlayerID)
            {
                bool hasDied = data.GetInt((i * 3) + 4) == 1;
                float currentHealth = data.GetInt((i * 3) + 5) ?? 0;

                if (hasDied)
                {
                    NetworkEventManager.PlayerKilled(victim, attacker);
                }

                if (hasDied || currentHealth < health.StartHealth)
                {
                    OnDamage(hasDied, currentHealth);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The server's health value and timestamp (-1 when none is given) go to networkHealth. On a
    /// kill, the Dead state stops movement and firing, a wreck effect is placed here, and one
    /// second later the owning client opens the score screen on selection 2.
    /// </summary>
    public void OnDamage(bool hasDied, float currentHealth, long timestamp = -1)
    {
        networkHealth.TakeServerDamage(currentHealth, timestamp);

        if (hasDied)
        {
            _playerState = PlayerState.Dead;

            var wreck = EventManager.RequestSpawnProjectile(DestroyedEffect);
            wreck.localPosition = _transform.localPosition;

            DOVirtual.DelayedCall(1f, () =>
            {
                if (_networkGameObject.IsOwner())
                {
                    EventManager.PlayerDied();
                    MenuInfo info = MenuManager.Instance.OpenMenu("ScoreScreen", true);
                    if (info != null && info.MenuRect != null)
                    {
                        UISwitchMenu menu = info.MenuRect.GetComponent<UISwitchMenu>();
                        if (menu != null)
                        {
                            menu.SetSelection(2);
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Locally predicted damage, keyed by timestamp so that networkHealth can match it against the
    /// server's later result.
    /// </summary>
    protected void OnLocalDamage(float amount, long timestamp)
    {
        networkHealth.TakeLocalDamage(amount, timestamp);
    }

    /// <summary>
    /// Sends a mortar activation with the mortar's current target x and z.
    /// </summary>
    protected override void OnFireInput()
    {
        WelbeVel.Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.SendMessageToServer(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, true, SpecialAbility.Mortar, mortarFireable.HitPos.x, mortarFireable.HitPos.z);
    }

    /// <summary>
    /// cooldowns[dir] holds the timestamp at which that side may fire again; 0 means never fired,
    /// or reset by GrapplingHook. For example, firing at 100000 with fireRate 5000 sets 105000, and
    /// the HUD receives 5 seconds.
    /// </summary>
    private void OnDirectionalFireInput(int dir)
    {
        if (_playerState != PlayerState.Alive)
        {
            return;
        }

        long timeStamp = WelbeVel.Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.GetUniversalTimeStamp();

        if (cooldowns[dir] == 0f || cooldowns[dir] < timeStamp)
        {
            // update HUD
            NetworkEventManager.DirectionalCooldownChanged(dir, 1f, fireRate / 1000f);

            cooldowns[dir] = (timeStamp + fireRate);

            WelbeVel.Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.SendMessageToServer(MessageHandler.MessageType.FIRE_DIRECTIONAL, true, _networkGameObject.ID, dir, timeStamp);

            NetworkEventManager.PlayerFiredLocally(dir, timeStamp);


            // Firing while the sniper shot is primed consumes it and ends the charge with true,
            // meaning it was fired.
            if (sniperShotActive)
            {
                sniperShotActive = false;
                StopCoroutine("ChargeSniperShot");
                networkFiringCone.EndSpecial(SpecialAbility.SniperShot, true);
            }

            FireCommand((SlotType)dir);

            WelbeVel.Singleton<AudioManager>.Instance.PlayOneShot(FireYell[Random.Range(0, FireYell.Length)], 1.5f, SoundType.Voice, Random.Range(.95f, 1.05f));
        }
    }

    /// <summary>
    /// Only does something while SniperShot is primed. It tells the server which side is charging
    /// and starts the local charge display.
    /// </summary>
    private void OnFireDown(int dir)
    {
        if (sniperShotActive)
        {
            WelbeVel.Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.SendMessageToServer(MessageHandler.MessageType.SPECIAL_ABILITY_ACTIVATED, true, SpecialAbility.SniperShot, dir);
            networkFiringCone.ActivateSpecial(SpecialAbility.SniperShot);
            StartCoroutine("ChargeSniperShot");
        }
    }

    /// <summary>
    /// Charge grows by frame time until it reaches 5 seconds. Because the check comes before the
    /// add, the reported ratio can pass 1 by one frame's share. The loop runs until it is stopped
    /// by name.
    /// </summary>
    private System.Collections.IEnumerator ChargeSniperShot()
    {
        float charge = 0f;
        float maxCharge = 5f;

        while (true)
        {
            if (charge < maxCharge)
            {
                charge += Time.deltaTime;

            }
            networkFiringCone.UpdateSpecial(SpecialAbility.SniperShot, charge / maxCharge);
            yield return null;
        }
    }

    /// <summary>
    /// The target speed is (Speed + speedIncrease) * speedModifier * (throttle - brake). For
    /// example, Speed 20, no increase, modifier 1 and full throttle give 20. Slowing down without
    /// braking uses half the acceleration.
    /// </summary>
    protected override void Navigation()
    {
        if (!Time.inFixedTimeStep)
        {
            Debug.LogError("Navigation(deltaTime) must be called only from FixedUpdate()");
            return;
        }

        // accelerate
        float toSpeed = (Speed + speedIncrease) * (speedModifier * (throttleInput + -brakeInput));

        if (Mathf.Abs(currentSpeed - toSpeed) > Mathf.Epsilon)
        {
            float acceleration = Acceleration + accelerationIncrease;
            if (currentSpeed > toSpeed && Mathf.Abs(brakeInput) < Mathf.Epsilon)
            {
                acceleration = (Acceleration + accelerationIncrease) / 2f;
            }
            currentSpeed = Mathf.MoveTowards(currentSpeed, toSpeed, Time.deltaTime * acceleration);
            OnSpeedChanged();
        }

        // The ratio of current to full speed sets the turn rate. 0/0 gives NaN, treated as 0, so a
        // ship at rest still turns at 0.75 of full. Any ratio of 0.25 or more clamps to 1, and a
        // negative ratio reverses steering when moving backwards.
        float rotationModifier = currentSpeed / (Speed * speedModifier);

        if (float.IsNaN(rotationModifier))
        {
            rotationModifier = 0f;
        }

        float rotationSpeedModifier = Mathf.Clamp01(0.75f + Mathf.Abs(rotationModifier));

        desiredRotation = (RotationSpeed + rotationIncrease) * steerInput * (rotationSpeedModifier * (rotationModifier < 0f ? -1 : 1));

        if (Mathf.Abs(desiredRotation - currentRotation) > Mathf.Epsilon)
        {
            currentRotation = Mathf.MoveTowards(currentRotation, desiredRotation, Time.deltaTime * (RotationSpeed + rotationIncrease));
        }
    }

    /// <summary>
    /// Physics only runs while Alive, so Spectator and Dead ships stay where they are.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (_playerState != PlayerState.Alive)
            return;

        base.FixedUpdate();
    }

    protected override void Update()
    {
        if (_playerState == PlayerState.Alive)
        {
            base.Update();

            Bank();
        }
    }

    /// <summary>
    /// Ignored unless Alive. Any nonzero sail state lowers the sails and sets full throttle.
    /// </summary>
    protected override void UpdateSailsAndSteering(float steeringInput, byte sailsState)
    {
        if (_playerState != PlayerState.Alive)
            return;

        UpdateSailState(sailsState);
        steerInput = steeringInput;
        _curSteeringInput = steeringInput;
    }

    /// <summary>
    /// Input is rounded up to steps of 0.1: 0.23 becomes 0.3, and -0.27 becomes -0.2. Only a change
    /// of step is applied, so jitter within one step does nothing.
    /// </summary>
    protected override void OnSteeringInputChanged(float input)
    {
        float snapped = Mathf.Ceil(input * 10f) / 10f;

        if (Mathf.Abs(snapped - _curSteeringInput) > .01f)
        {
            UpdateSailsAndSteering(snapped, _curSailState);
        }
    }

    private void OnSteeringWheelReleased()
    {
        UpdateSailsAndSteering(0f, _curSailState);
    }

    /// <summary>
    /// sailType is not used; both sails follow the single on/off flag.
    /// </summary>
    private void OnToggleSails(int sailType, bool active)
    {
        _curSailState = Convert.ToByte(active);

        UpdateSailsAndSteering(_curSteeringInput, _curSailState);
    }

    /// <summary>
    /// Both sail animators, at indices 0 and 1, receive the same flags.
    /// </summary>
    private void UpdateSailState(byte sailState)
    {
        bool val = sailState != 0;

        if (ShipInfo != null)
        {
            ShipInfo.SailAnim[0].SetBool("LowerSails", val);
            ShipInfo.SailAnim[1].SetBool("LowerSails", val);

            ShipInfo.SailAnim[0].SetBool("CanPlayWind", val);
            ShipInfo.SailAnim[1].SetBool("CanPlayWind", val);
        }

        throttleInput = val ? 1f : 0f;

        _curSailState = sailState;
    }

    protected override void OnBrakeInputChanged(float input)
    {

    }

    /// <summary>
    /// The fireable takes the master flag at creation, so it knows whether this instance is locally
    /// controlled.
    /// </summary>
    protected override Fireable AddFireableComponent()
    {
        var networkFireable = gameObject.AddComponent<NetworkFireable>();
        networkFireable.isMaster = IsMaster;

        return networkFireable;
    }

    /// <summary>
    /// Ship models start on the Enemy layer with a visibility tracker on the mesh; for the master,
    /// InitializeShip and SetAsMaster re-apply Player layering.
    /// </summary>
    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Enemy"));
        go.GetComponent<ShipInfo>().MeshRenderer.gameObject.AddComponent<IsShipVisible>();
    }

    /// <summary>
    /// Built only for the master's player-controlled ship. The parent's depth is Length * 2 / 10,
    /// so a length of 43 gives 8.6, and 1.4 applies only when Length is missing. A cone length of
    /// 250 gives each side cone a depth of 25, offset 125 to the right or left.
    /// </summary>
    protected override void CreateCones()
    {
        if (ShipInfo != null && IsPlayerController && _isMaster)
        {
            GameObject fx = Instantiate(NetworkFiringConePrefab.gameObject, _transform);
            networkFiringCone = fx.GetComponent<NetworkFiringCone>();
            Transform t;
            Vector3 scale;

            float width = (_stats.GetFloat("Length") * 2f / 10f) ?? 1.4f;
            float length = _stats.GetFloat("ConeLength") ?? 500f;

            scale = new Vector3(1.0f, 1.0f, width);
            networkFiringCone.transform.localScale = scale;

            // Set up L/R cone sizes
            t = networkFiringCone.RightCone.transform;

            scale.z = length / 10f;
            t.localScale = scale;
            scale.x = length / 2.0f;
            scale.z = 0.0f;               // Z pos
            t.localPosition = scale;

            t = networkFiringCone.LeftCone.transform;
            scale.z = length / 10f;
            // scale.x still holds the right cone's offset at this point, so it is reset to 1
            // before being used as the left cone's scale.
            scale.x = 1.0f;
            t.localScale = scale;
            scale.x = -length / 2.0f;
            scale.z = 0.0f;               // Z pos
            t.localPosition = scale;

            networkFiringCone.OnPlayerEntered = OnShipInFiringRange;
            networkFiringCone.OnPlayerExited = OnShipLeftFiringRange;
        }
    }

    protected void OnShipInFiringRange(NetworkPlayerShip enemy, int dir)
    {
        NetworkEventManager.ShipInLocalFiringRange(enemy, dir);
    }

    protected void OnShipLeftFiringRange(NetworkPlayerShip enemy, int dir)
    {
        NetworkEventManager.ShipLeftLocalFiringRange(enemy, dir);
    }

    /// <summary>
    /// Requires the health component to be a NetworkHealth; the cast fails otherwise.
    /// </summary>
    protected override void InitHealth(float amount, float crew)
    {
        base.InitHealth(amount, crew);
        networkHealth = (NetworkHealth)health;
    }
}
