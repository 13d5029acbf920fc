/*
 * Shows one of two panels depending on whether the active localization language is English. For
 * English users, a checkbox enables a button that opens the mail client with a prefilled
 * subscription message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;

public class MultiplayerAnnouncement : MonoBehaviour
{
    public GameObject NonEnglish;
    public GameObject English;

    public Toggle Checkbox;
    public InputField Email;
    public UIButton SendButton;

    bool hideSubscribe;
    void Awake()
    {
        // Any language other than exactly "English" hides the subscribe form. The flag is set only
        // here in Awake.
        hideSubscribe = I2.Loc.LocalizationManager.CurrentLanguage != "English";

        NonEnglish.SetActive(hideSubscribe);
        English.SetActive(!hideSubscribe);
    }

    public void OnCheckbox(bool state)
    {
        // Non-English users never see the send button, so its state is left alone.
        if (hideSubscribe)
            return;
        SendButton.Interactable = state;
    }

    public void Send()
    {
        string content = "I would like to receive e-mail communication from Harbor Studio.";
        string title = "E-mail registration";
        string email = "contact@harborstudio.example";

        // The subject and body are URL-encoded as mailto query parameters.
        Application.OpenURL("mailto:" + email + "?subject=" + System.Uri.EscapeDataString(title) + "&body=" + System.Uri.EscapeDataString(content));
    }
}
