/*
 * Extends the base input handling with game UI. It adds a loot button that pops in and out as the
 * player enters or leaves loot range, a cooldown ring that drains over time, a movement-control
 * toggle and opening the pause menu on focus loss. Event handlers are added in OnEnable and
 * removed in OnDisable, so this UI reacts only while enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class InputManager : InputManagerBase {

    public UIButton ControlToggleBtn;

    [Space]
    public UIButton LootButton;

    public Transform LootScale;
    public Image Cooldown;

    /// <summary>
    /// Kept so a new cooldown update can kill the running drain before starting another.
    /// </summary>
    private Tween cdFill;

    private ControlType rotateControlInput = ControlType.Touch;

    protected override void Awake() {
        base.Awake();

        // The loot button starts hidden at zero scale until a loot-enter event.
        LootButton.gameObject.SetActive( false );
        LootButton.onClick.AddListener( ShowLoot );

        if( LootScale != null ) {
            LootScale.localScale = Vector3.zero;
        }

        if( ControlToggleBtn != null ) {
            ControlToggleBtn.onClick.AddListener( OnToggle );
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        Cooldown.fillAmount = 0;
        EventManager.OnCooldownChanged += EventManager_OnCooldownChanged;
        EventManager.OnPlayerLootEnter += EventManager_OnPlayerLootEnter;
        EventManager.OnPlayerLootExit += EventManager_OnPlayerLootExit;
        EventManager.OnPlayerDied += EventManager_OnPlayerDied;
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        EventManager.OnApplicationLostFocus += EventManager_OnApplicationLostFocus;
        EventManager.OnApplicationPaused += EventManager_OnApplicationLostFocus;
    }

    protected override void OnDisable() {
        base.OnDisable();
        EventManager.OnCooldownChanged -= EventManager_OnCooldownChanged;
        EventManager.OnPlayerLootEnter -= EventManager_OnPlayerLootEnter;
        EventManager.OnPlayerLootExit -= EventManager_OnPlayerLootExit;
        EventManager.OnPlayerDied -= EventManager_OnPlayerDied;
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
        EventManager.OnApplicationLostFocus -= EventManager_OnApplicationLostFocus;
        EventManager.OnApplicationPaused -= EventManager_OnApplicationLostFocus;
    }

    private void EventManager_OnApplicationLostFocus() {
        // Try to open pause menu when game is not paused
        if( Time.timeScale > 0 )
            MenuManager.Instance.OpenMenu( PauseMenu, true, true );
    }

    /// <summary>
    /// time is the starting fill fraction and remaining is the seconds it takes to drain linearly
    /// to zero. With time 1 and remaining 3, the full ring empties in 3 seconds. If remaining is
    /// zero or less, the fill stays at time.
    /// </summary>
    private void EventManager_OnCooldownChanged( float time, float remaining ) {
        if( cdFill != null )
            cdFill.Kill();
        Cooldown.fillAmount = time;
        if( remaining > 0 ) {
            cdFill = Cooldown.DOFillAmount( 0f, remaining ).SetEase( Ease.Linear );
        }
    }

    Tween _lootTween;
    /// <summary>
    /// The running tween is killed first so quick enter/exit events don't fight. The button is
    /// activated before it scales up.
    /// </summary>
    private void EventManager_OnPlayerLootEnter() {
        if( _lootTween != null )
            _lootTween.Kill();

        LootButton.gameObject.SetActive( true );
        _lootTween = LootScale.DOScale( 1f, 1f );
        _lootTween.SetEase( Ease.OutBounce );
    }

    private void EventManager_OnPlayerLootExit() {
        if( _lootTween != null )
            _lootTween.Kill();

        // The button is hidden only when the shrink completes. A loot-enter event during the 0.7
        // seconds kills this tween, so its completion callback never hides the button.
        _lootTween = LootScale.DOScale( 0f, 0.7f );
        _lootTween.SetEase( Ease.InQuad );
        _lootTween.OnComplete( () => {
            LootButton.gameObject.SetActive( false );
        } );
    }

    private void EventManager_OnPlayerDied() {
        Cooldown.fillAmount = 0;
    }

    /// <summary>
    /// Overdrive switches on the first two sail toggles. Cursebreaker changes no UI here.
    /// </summary>
    private void EventManager_OnSpecialUsed( SpecialType type ) {
        switch( type ) {
            case SpecialType.Overdrive:
                SailControls[0].isOn = true;
                SailControls[1].isOn = true;
                break;
            case SpecialType.Cursebreaker:
                break;
        }
    }

    /// <summary>
    /// The loot scale snaps to zero once any loot tween exists, but the button's active state is
    /// left as is.
    /// </summary>
    private void ShowLoot() {
        EventManager.ShowLoot();
        if( _lootTween != null )
            LootScale.localScale = Vector3.zero;
    }
    #region Control Input

    private void SetControlType( int control ) {
        rotateControlInput = ( ControlType ) control;
    }


    /// <summary>
    /// Switches Buttons to Arrows (setup 1) and Arrows to Buttons (setup 0); any other value is
    /// left unchanged.
    /// </summary>
    protected void OnToggle() {
        // The current setup is read from the account and the switch goes through EventManager
        // rather than being set directly.
        ThrottleType current = Account.Instance.MovementControls;

        if( current == ThrottleType.Buttons ) {
            EventManager.SetMovementControl( 1 );
        } else
        {
            if( current == ThrottleType.Arrows )
                EventManager.SetMovementControl( 0 );
        }
    }
    #endregion
}
