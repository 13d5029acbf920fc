using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.Tools;

/// <summary>
/// A base notification for the notification system.
/// Notifications need an icon, title, and an action that is used when the notification window is activated
/// </summary>
[Serializable]
public class NotificationBase : CloneBaseObject
{
    /// <summary>
    /// Every argument is optional, so a default-constructed notification has empty title, foldout
    /// text and button text, not the "General/Find" field default.
    /// </summary>
    public NotificationBase(string title = "", string foldoutText = "", Sprite icon = null, Action onActivate = null, string buttonText = "",
        GameObject notificationWindowPrefab = null)
    {
        Icon = icon;
        Title = title;
        FoldOutText = foldoutText;
        OnActivate = onActivate;
        ButtonText = buttonText;
        // IconScale is not a parameter and always starts at 1.
        NotificationWindowPrefab = notificationWindowPrefab;
    }

    //this string will be displayed on the notification button
    [TermsPopup]
    public string ButtonText = "General/Find";
    //this is the object that will show up in the notification window of the notification system
    public GameObject NotificationWindowPrefab;
    //The action that is called when the notification window is opened.
    public Action OnActivate;
    //optional text that is displayed in the notification base button.
    [TermsPopup]
    public string FoldOutText;
    //the icon that should be rendered on the notification base button
    public Sprite Icon;
    //the scale of the icon to render.
    public float IconScale = 1.0f;
    //the title rendered in the notification window. optional.
    [TermsPopup]
    public string Title;
}
