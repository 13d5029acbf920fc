/*
 * Lets the player pick wheel or arrow movement controls with two optional buttons, and reports a
 * changed choice to analytics. Awake wires each present button to OnMovementControls. OnEnable
 * reads the account's current setting and highlights the matching button. OnDisable compares that
 * snapshot with the account setting again and sends an event only when they differ.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using WelbeVel.UI;
using WelbeVel;
using WelbeVel.Analytics;

public class ControlsUI : MonoBehaviour
{
    public UIButton WheelsButton;
    public UIButton ArrowsButton;

    /// <summary>
    /// Set only in OnEnable, not on clicks, so it keeps the setting as it was when the panel
    /// opened; OnDisable needs that value to detect a change.
    /// </summary>
    ThrottleType curType;

    protected virtual void Awake()
    {
        if (WheelsButton != null)
        {
            WheelsButton.onClick.AddListener(() => OnMovementControls(ThrottleType.Wheel));
        }

        if (ArrowsButton != null)
        {
            ArrowsButton.onClick.AddListener(() => OnMovementControls(ThrottleType.Arrows));
        }
    }

    protected virtual void OnEnable()
    {
        curType = Singleton<Account>.Instance.MovementControls;

        if (WheelsButton != null)
        {
            WheelsButton.Selected = (curType == ThrottleType.Wheel);
        }

        if (ArrowsButton != null)
        {
            ArrowsButton.Selected = (curType == ThrottleType.Arrows);
        }
    }

    void OnDisable()
    {
        // Any change made while enabled, such as Wheel to Arrows, sends "Controls_Arrows"; closing
        // with no change sends nothing.
        if (curType != Singleton<Account>.Instance.MovementControls)
        {
            AnalyticsManager.CreateEvent("Controls_" + Singleton<Account>.Instance.MovementControls, string.Empty);
        }
    }

    /// <summary>
    /// Selects only the clicked button and passes the choice to EventManager as its int enum value.
    /// </summary>
    protected virtual void OnMovementControls(ThrottleType throttleType)
    {
        if (WheelsButton != null)
        {
            WheelsButton.Selected = (throttleType == ThrottleType.Wheel);
        }

        if (ArrowsButton != null)
        {
            ArrowsButton.Selected = (throttleType== ThrottleType.Arrows);
        }

        EventManager.SetMovementControl((int)throttleType);
    }

    protected virtual void OnRotateControls(ControlType rotateControls)
    {
        EventManager.SetCameraControl((int)rotateControls);
    }
}
