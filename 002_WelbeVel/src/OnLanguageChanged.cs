/*
 * Marks the toggle-group button whose SetLanguage matches the current localization language each
 * time the object is enabled. It also forwards language changes to EventManager.
 */
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.UI;

[RequireComponent(typeof(UIToggleGroup))]
public class OnLanguageChanged : MonoBehaviour
{
    protected SetLanguage[] _setLanguages;
    protected UIToggleGroup _toggleGroup;

    protected void Awake()
    {
        _toggleGroup = GetComponent<UIToggleGroup>();
        // The array is as long as UIButtons, so each index matches its toggle. Null buttons leave
        // null entries, which the lambda below skips.
        _setLanguages = new SetLanguage[_toggleGroup.UIButtons.Length];

        for (int i = 0; i < _toggleGroup.UIButtons.Length; i++)
        {
            if (_toggleGroup.UIButtons[i] != null)
            {
                _setLanguages[i] = _toggleGroup.UIButtons[i].GetComponent<SetLanguage>();
            }
        }
    }

    protected void OnEnable()
    {
        // FindIndex passes -1 when no button's language matches.
        _toggleGroup.SetSelection(Array.FindIndex(_setLanguages, a => a != null && a._Language == LocalizationManager.CurrentLanguage));
    }

    public void LanguageChanged()
    {
        EventManager.LanguageChanged();
    }
}
