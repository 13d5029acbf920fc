/*
 * Finds a UISwitchMenu among its children on Awake and resets it to selection 0 whenever this
 * object is disabled.
 */
using UnityEngine;

using WelbeVel;
using WelbeVel.UI;

public class SettlementUI : MonoBehaviour
{
    public RectTransform ActiveQuestsContent;
    public RectTransform QuestsContent;

    private UISwitchMenu menu;

    private void Awake()
    {
        menu = GetComponentInChildren<UISwitchMenu>();
    }

    private void OnDisable()
    {
        if (menu != null)
            menu.SetSelection(0);
    }
}
