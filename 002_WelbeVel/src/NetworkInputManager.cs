/*
 * Turns presses on the in-match special-ability and directional fire buttons into network events,
 * and shows server-driven state back on those buttons. Awake binds each special button to its
 * ability. OnEnable and OnDisable attach and detach the cooldown, death and activation handlers.
 * Start reads the local player's id and subscribes to that player's status-effect messages, and
 * OnDestroy removes them with the same id. A loaded-mortar effect swaps the firing-button splitter
 * for the mortar fire button. Ability activations start the matching button's cooldown, and Surge
 * and Handbrake switch the first sail control.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.NetworkHub;
using DaldeRio.Networking;
using MessageType = MessageHandler.MessageType;

public class NetworkInputManager : InputManagerBase
{
    public CooldownButton[] SpecialButtons;
    public CooldownButton[] FiringButtons;

    [Header("Mortar")]
    public GameObject MortarFireButton;
    public GameObject FiringButtonsSplitter;

    private string localPlayerID;

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0, length = SpecialButtons.Length; i < length; i++)
        {
            if (SpecialButtons[i] == null)
                continue;

            // Button index i maps to ability value i + 1, which OnSpecialActivated inverts with
            // (int)type - 1. The value is copied to a local because a for-loop variable is shared
            // across iterations, so each lambda must capture its own copy.
            SpecialAbility tempType = (SpecialAbility)(i + 1);
            SpecialButtons[i].onClick.AddListener(() => { OnSpecialClicked(tempType); });
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Uses the id captured in Start, so each unsubscribe matches the earlier subscription.
        MessageHandler.UnsubscribeFromPlayerMessages(MessageType.PLAYER_STATUS_EFFECT_RECEIPT, localPlayerID, MessageHandler_InflictStatusEffect);
        MessageHandler.UnsubscribeFromPlayerMessages(MessageType.PLAYER_CLEAR_STATUS_EFFECT_RECEIPT, localPlayerID, MessageHandler_ClearStatusEffect);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        NetworkEventManager.OnDirectionalCooldownChanged += OnDirectionalCooldownChanged;
        EventManager.OnPlayerDied += EventManager_OnPlayerDied;
        NetworkEventManager.OnSpecialActivated += OnSpecialActivated;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        NetworkEventManager.OnDirectionalCooldownChanged -= OnDirectionalCooldownChanged;
        EventManager.OnPlayerDied -= EventManager_OnPlayerDied;
        NetworkEventManager.OnSpecialActivated -= OnSpecialActivated;
    }

    protected override void Start()
    {
        base.Start();

        // The id is cached because OnDestroy needs it again to unsubscribe.
        localPlayerID = NetworkGameHandler.Instance.GetSelf().GlobalUserId;
        MessageHandler.SubscribeToPlayerMessages(MessageType.PLAYER_STATUS_EFFECT_RECEIPT, localPlayerID, MessageHandler_InflictStatusEffect);
        MessageHandler.SubscribeToPlayerMessages(MessageType.PLAYER_CLEAR_STATUS_EFFECT_RECEIPT, localPlayerID, MessageHandler_ClearStatusEffect);
    }

    void MessageHandler_InflictStatusEffect(GameSparks.RT.RTData data)
    {
        // The effect type is read from field 2 of the packet, and only Mortar_Loaded is acted on.
        StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;

        if (type == StatusEffectType.Mortar_Loaded)
        {
            ToggleMortar(true);
        }
    }

    void MessageHandler_ClearStatusEffect(GameSparks.RT.RTData data)
    {
        // Clearing reads the same field 2 layout as inflicting, so the two handlers undo each
        // other for Mortar_Loaded.
        StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;

        if (type == StatusEffectType.Mortar_Loaded)
        {
            ToggleMortar(false);
        }
    }

    void ToggleMortar(bool state)
    {
        MortarFireButton.SetActive(state);
        // The mortar button and the splitter are always set opposite to each other, so only one
        // shows.
        FiringButtonsSplitter.SetActive(!state);
    }

    void OnDirectionalCooldownChanged(int dir, float time, float remaining)
    {
        // Direction 1 uses firing button 0 and every other direction uses button 1. For example,
        // dir 3 uses button 1.
        int i = dir == 1 ? 0 : 1;
        // A cooldown starts only while time remains, so a remaining value of zero or less leaves
        // the button as it is.
        if (remaining > 0)
        {
            FiringButtons[i].SetCooldown(remaining, 0.5f);
        }
    }

    void EventManager_OnPlayerDied()
    {
        // On death every non-null special button has its cooldown reset.
        for (int i = 0, length = SpecialButtons.Length; i < length; i++)
        {
            if (SpecialButtons[i] != null)
            {
                SpecialButtons[i].ResetCooldown();
            }
        }
    }

    void OnSpecialClicked(SpecialAbility type)
    {
        NetworkEventManager.SpecialClicked(type);
    }

    void OnSpecialActivated(SpecialAbility type, int cooldown)
    {
        // The cooldown in seconds goes to the button for this ability, using the inverse of the
        // Awake index mapping.
        SpecialButtons[(int)type - 1].SetCooldown(cooldown, 1.0f);

        switch (type)
        {
            case SpecialAbility.None:
                break;
            case SpecialAbility.Surge:
                // Surge turns on the first of the base class's SailControls, and Handbrake turns
                // it off.
                SailControls[0].isOn = true;
                break;
            case SpecialAbility.Handbrake:
                SailControls[0].isOn = false;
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
                break;
            case SpecialAbility.Firewall:
                break;
            case SpecialAbility.GrapplingHook:
                OnDirectionalCooldownChanged(1, 0.0f, 0.0f);
                OnDirectionalCooldownChanged(3, 0.0f, 0.0f);
                break;
            case SpecialAbility.NumberOfTypes:
                break;
            default:
                break;
        }
    }

    public void PressFire(int dir)
    {
        // A fire press and a fire-down are sent as separate network events, each carrying the
        // direction.
        NetworkEventManager.DirectionalFireInput(dir);
    }

    public void OnFireDown(int dir)
    {
        NetworkEventManager.FireDown(dir);
    }
}
