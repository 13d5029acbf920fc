/*
 * Opens a prefilled feedback email when the required UIButton is clicked, listing device model,
 * game version, OS and two identifiers above an empty Message line.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(WelbeVel.UI.UIButton))]
public class FeedbackButton : MonoBehaviour

{
    protected WelbeVel.UI.UIButton _button;
    protected const string Email = "feedback@studio.example";

    void Awake()
    {
        _button = GetComponent<WelbeVel.UI.UIButton>();
        // The listener is registered once in Awake, and OnClick is also public so it can be called
        // directly.
        _button.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        string message = "DeviceModel: " + SystemInfo.deviceModel + Environment.NewLine;
        message += "Game version: " + Application.version + Environment.NewLine;
        message += "OS: " + SystemInfo.operatingSystem + Environment.NewLine;
        message += "UniqueIdentifier: " + vg_interstitial.UniqueIdentifier + Environment.NewLine;
        message += "RegistrationId: " + FCMBridge.RegistrationId + Environment.NewLine;
        message += "Message: " + Environment.NewLine;

        string subject = "Feedback " + Application.productName;
        // Subject and body are URL-escaped so that spaces and the newlines between fields survive
        // inside the mailto query string.
        Application.OpenURL("mailto:" + Email + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(message));

    }
}
