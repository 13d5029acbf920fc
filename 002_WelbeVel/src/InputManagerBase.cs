/*
 * Turns on-screen buttons, the steering wheel, device tilt and, in the editor, keyboard axes into
 * steering, throttle and brake values. Update broadcasts these through EventManager every frame.
 * It also shows the throttle control layout matching the account's movement setup. The
 * movement-setup handler is added in Awake and removed in OnDestroy, so it keeps working while the
 * object is disabled. The other handlers live between OnEnable and OnDisable, and disabling also
 * sends zero for all three outputs.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class InputManagerBase : MonoBehaviour {

    public GameObject TouchControlsScreen;
    public GameObject[] ThrottleControls;
    public Toggle[] SailControls;

    [Space]
    public float TiltSpeedX = 1f;
    public float TiltSpeedY = 1f;

    /// <summary>
    /// Last wheel value from SteeringWheel. Update uses it when no left/right button is held.
    /// </summary>
    private float steerInput;
    private float wheelInput;
    /// <summary>
    /// Carries the previous frame's throttle, including the sail level set by ToggleForwardInput.
    /// </summary>
    private float throttleInput;
    private float brakeInput;

    ControlType rotateControlInput = ControlType.Touch;

    protected bool _PressedThrottle;
    protected bool _PressedBrake;
    /// <summary>
    /// Static, so the left/right state is shared by every instance. UITouch reports whether either
    /// is held.
    /// </summary>
    protected static bool _PressedRight;
    protected static bool _PressedLeft;
    public static bool UITouch { get { return _PressedRight || _PressedLeft; } }

    [MenuName]
    public string PauseMenu;

	protected virtual void Awake() {
        EventManager.OnMovementSetupChanged += OnMovementSetupChanged;
    }

    protected virtual void OnDestroy() {
        EventManager.OnMovementSetupChanged -= OnMovementSetupChanged;
    }

    protected virtual void OnEnable() {
        // The stored setup is reapplied on each enable, so the visible layout matches the account.
        OnMovementSetupChanged( (int)Account.Instance._movementControls.Property );
        EventManager.OnRotateControlSetupChanged += SetControlType;
        SteeringWheel.OnSteeringChanged += OnSteeringInputChanged;
        EventManager.OnApplicationLostFocus += EventManager_OnApplicationLostFocus;
        EventManager.OnApplicationPaused += EventManager_OnApplicationLostFocus;

    }


    protected virtual void OnDisable() {
        EventManager.OnRotateControlSetupChanged -= SetControlType;
        SteeringWheel.OnSteeringChanged -= OnSteeringInputChanged;
        // Zeroing the outputs keeps listeners from holding the last input while this is disabled.
        EventManager.UpdateThrottleInputChanged( 0 );
        EventManager.UpdateBrakeInputChanged( 0 );
        EventManager.UpdateSteeringInputChanged( 0 );
        EventManager.OnApplicationLostFocus -= EventManager_OnApplicationLostFocus;
        EventManager.OnApplicationPaused -= EventManager_OnApplicationLostFocus;
    }

    protected virtual void Start() {
        // Asks for the current camera control mode and receives it through SetControlType.
        EventManager.GetCameraControl( SetControlType );
    }

    private void EventManager_OnApplicationLostFocus() {
        // Try to open pause menu when game is not paused
        if( Time.timeScale > 0 )
            MenuManager.Instance.OpenMenu( PauseMenu, true, true );
    }


    protected void OnMovementSetupChanged( int index ) {
        if( ThrottleControls == null ) { return; }
        // Out-of-range setups fall back to the nearest layout: index 5 with 3 layouts shows layout
        // 2.
        index = Mathf.Clamp( index, 0, ThrottleControls.Length - 1 );

        for( int i = 0; i < ThrottleControls.Length; i++ ) {
            ThrottleControls[i].SetActive( index == i );
        }

        // Left/right are cleared so a button held in the old layout does not keep steering.
        _PressedRight = false;
        _PressedLeft = false;
    }

    void Update() {
        // Tilt is sent only in Touch mode. A vector longer than 1 is normalized: (0.9, 0.9) has
        // squared length 1.62 and becomes about (0.707, 0.707) before scaling by TiltSpeedX/Y.
        if( rotateControlInput == ControlType.Touch ) {
            Vector3 movement = Vector3.zero;
            movement.x = Input.acceleration.x;
            movement.y = Input.acceleration.y;
            
            if( movement.sqrMagnitude > 1 ) {
                movement.Normalize();
            }

            EventManager.UpdateXAcceleration( movement.x * TiltSpeedX );
            EventManager.UpdateYAcceleration( movement.y * TiltSpeedY );
        }
        float throttle = 0;
        float brake = 0;
        float steer = 0;
        if( _PressedThrottle ) {
            // throttleInput holds the sail level (0, 0.5 or 1) written back at the end of each
            // frame; with no sail raised the held throttle button gives full throttle.
            throttle = throttleInput > 0 ? throttleInput : 1;
        } else if( Application.isEditor ) {
            // In the editor the vertical axis is split: positive values are throttle, and negative
            // values become brake (an axis of -0.6 gives brake 0.6).
            throttle = Mathf.Clamp( Input.GetAxis( "Vertical" ), 0, 1 );
        }

        if( _PressedBrake ) {
            brake = 1;
        } else if( Application.isEditor ) {
            brake = Mathf.Clamp( Input.GetAxis( "Vertical" ), -1, 0 ) * -1;
        }

        // Steering priority is buttons, then the wheel, then the editor axis. Holding both buttons
        // gives 1 + (-1) = 0.
        if( _PressedRight || _PressedLeft ) {
            steer += ( _PressedRight ? 1.0f : 0.0f ) + ( _PressedLeft ? -1.0f : 0.0f );
        } else if( !Mathf.Approximately( wheelInput, 0 ) ) {
            steer = wheelInput;
        } else if( Application.isEditor ) {
            steer = Input.GetAxis( "Horizontal" );
            if( steer == 0 ) {
                EventManager.SteeringWheelReleased();
            }
        }

        EventManager.UpdateSteeringInputChanged( steer );

        // The release event is raised on every frame that steering is near zero, regardless of its
        // source.
        if (Mathf.Approximately(steer, 0))
            EventManager.SteeringWheelReleased();

        EventManager.UpdateThrottleInputChanged( throttle );
        EventManager.UpdateBrakeInputChanged( brake );

        steerInput = steer;
        // Storing the throttle means a held throttle button with no sail gives 1 here, and later
        // frames reuse it.
        throttleInput = throttle;
        brakeInput = brake;
    }

    #region Control Input

    private void SetControlType( int control ) {
        rotateControlInput = ( ControlType ) control;
    }


    public void OnSteeringInputChanged( float input ) {
        wheelInput = input;
    }

    public void PressFire() {
        EventManager.FireInput();
    }

    public void ToggleThrottle( bool state ) {
        _PressedThrottle = state;
    }

    public void ToggleBrake( bool state ) {
        _PressedBrake = state;
    }

    public void ToggleRight( bool state ) {
        _PressedRight = state;
    }

    public void ToggleLeft( bool state ) {
        _PressedLeft = state;
    }

    public void Sail1Toggle(bool state)
    {
        EventManager.SailSpeed(0, state);
        ToggleForwardInput(state);
    }

    public void Sail2Toggle(bool state)
    {
        EventManager.SailSpeed(1, state);
        ToggleForwardInput(state);
    }

    /// <summary>
    /// Each raised sail adds 0.5 and each lowered one subtracts 0.5, clamped to 0..1. Two sails
    /// give 1; lowering one gives 0.5; lowering both gives 0, which also clears _PressedThrottle.
    /// </summary>
    public void ToggleForwardInput(bool state)
    {
        float throttle = state ? .5f : -.5f;
        throttleInput = Mathf.Clamp01(throttleInput + throttle);
        _PressedThrottle = (throttleInput != 0.0f);
    }

    public void ToggleFreezeGame( bool state ){
        EventManager.FreezeGame(state);
    }
    #endregion
}
