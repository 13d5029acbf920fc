/*
 * Wires the required UIButton's click to SettlementToggle.Toggle while enabled, and removes the
 * listener on disable so re-enabling does not register it twice.
 */
using UnityEngine;
using UnityEngine.Events;



[RequireComponent(typeof(WelbeVel.UI.UIButton))]
public class SettlementToggleButton : MonoBehaviour
{
    protected WelbeVel.UI.UIButton _button;


    protected virtual void OnEnable()
    {
        _button = GetComponent<WelbeVel.UI.UIButton>();
        _button.onClick.AddListener(SettlementToggle.Toggle);
    }

    protected virtual void OnDisable()
    {
        _button.onClick.RemoveListener(SettlementToggle.Toggle);
    }
}
