/*
 * Opens the global settings menu when the application loses focus or is paused, routing both
 * events to one handler. Enabling the component resets the static switch to true.
 */
using UnityEngine;
using WelbeVel.Audio;
using WelbeVel.UI;

public class LostFocusHandler : MonoBehaviour
{

    public static bool PauseOnLostFocus = true;

    void OnEnable()
    {
        EventManager.OnApplicationLostFocus += EventManager_OnApplicationPaused;
        EventManager.OnApplicationPaused += EventManager_OnApplicationPaused;
        PauseOnLostFocus = true;
    }

    void OnDisable()
    {
        EventManager.OnApplicationLostFocus -= EventManager_OnApplicationPaused;
        EventManager.OnApplicationPaused -= EventManager_OnApplicationPaused;
    }

    void EventManager_OnApplicationPaused()
    {
        // With timeScale at zero, the menu is not opened.
        if(PauseOnLostFocus && Time.timeScale > 0f) {
            MenuManager.Instance.OpenMenu("Global/Settings", true, true);
        }
    }
}
