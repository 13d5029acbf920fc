/*
 * Shows one notification entry: title, icon, action button, optional fold-out text and a "new"
 * marker. Its data lives in a NotificationBase, and localization keys are resolved through I2 each
 * time UpdateGraphic runs. The new state comes from the shared
 * NotificationLogUI.CheckedNotifications set of ids. Every refresh also asks
 * NotificationLogUI.instance to rebuild the list layout and recount new items, so
 * NotificationLogUI must exist first. Clicks flow through OnButtonPress or the button listener to
 * the OnClick callback.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using Random = UnityEngine.Random;

public class NotificationItem : MonoBehaviour 
{
    public Text NotificationTitleText;
    public Image NotificationIconImage;
    public Text NotificationFoldOutText;
    public UIButton Button;
    public Transform Arrow;
    public GameObject foldOutGameObject;
    [HideInInspector]
    public bool FoldOut;
    public GameObject newIcon;
    public Action<NotificationItem> OnClick;
    public string Id;
    public bool IsNew = true;
    public NotificationBase NotificationInfo { get; protected set; }

    public bool Active 
    {
        get {
            return gameObject.activeSelf;
        }
        set{
            gameObject.SetActive(value);
        }
            
    }

    public void Awake()
    {
        // The button only forwards to OnClick; it does not mark the item as checked.
        Button.onClick.AddListener(()=> {
            if(OnClick != null)
                OnClick(this);
        });
    }

    public void SetNotification(string id, NotificationBase notify)
    {
        Id = id;
        NotificationInfo = notify;
        Active = true;
        // The item counts as new until its id appears in the checked set.
        IsNew = !NotificationLogUI.CheckedNotifications.Contains(Id);
        UpdateGraphic();
    }
    public void SetNotification(string id, string Title = "", string FoldOutText = "", Sprite Icon = null, Action actions = null, string buttonText = "", GameObject notificationWindowPrefab = null, bool active = true, bool isNew = true)
    {
        // A reused item keeps its existing NotificationBase. Every field is then overwritten,
        // including with empty defaults.
        if(NotificationInfo == null)
            NotificationInfo = new NotificationBase(string.Empty, string.Empty, null, null, string.Empty, null);
        Id = id;
        NotificationInfo.Title = Title;
        NotificationInfo.FoldOutText = FoldOutText;
        NotificationInfo.Icon = Icon;
        NotificationInfo.IconScale = 1;
        NotificationInfo.NotificationWindowPrefab = notificationWindowPrefab;
        NotificationInfo.OnActivate = actions;
        NotificationInfo.ButtonText = buttonText;
        Button.gameObject.SetActive(actions != null);
        Active = active;
        IsNew = !NotificationLogUI.CheckedNotifications.Contains(Id);
        UpdateGraphic();
    }

    /// <summary>
    /// Only non-empty strings and non-null objects overwrite stored fields, so existing values
    /// survive partial updates. Returns false when no data was ever set.
    /// </summary>
    public bool UpdateNotification(bool isNew, string Title = "", string FoldOutText = "", Sprite Icon = null, Action actions = null, string buttonText = "", GameObject notificationWindowPrefab = null)
    {
        if (NotificationInfo == null)
            return false;

        if(Title != string.Empty)
            NotificationInfo.Title = Title;
        if (FoldOutText != string.Empty)
            NotificationInfo.FoldOutText = FoldOutText;
        if (Icon != null)
            NotificationInfo.Icon = Icon;
        if (actions != null)
            NotificationInfo.OnActivate = actions;
        if (buttonText != string.Empty)
            NotificationInfo.ButtonText = buttonText;
        if (notificationWindowPrefab != null)
            NotificationInfo.NotificationWindowPrefab = notificationWindowPrefab;
        Button.gameObject.SetActive(NotificationInfo.OnActivate != null);
        IsNew = !NotificationLogUI.CheckedNotifications.Contains(Id);
        UpdateGraphic();
        return true;
    }

    public void SetArrowAngle(float angle)
    {
        Arrow.DOKill();
        // Speed-based at 360 degrees per second, so a 90-degree turn takes about 0.25s. DOKill
        // stops any rotation still running.
        Arrow.DORotate(new Vector3(0, 0, angle),360,RotateMode.Fast).SetSpeedBased(true).SetUpdate(true);
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so text is re-localized on a language change.
        LocalizationManager.OnLocalizeEvent += UpdateGraphic;
    }

    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= UpdateGraphic;
    }

    public void UpdateGraphic()
    {
        if(NotificationInfo != null)
        {
            newIcon.SetActive(IsNew);
            foldOutGameObject.SetActive(FoldOut);
            NotificationTitleText.text = ScriptLocalization.Get(NotificationInfo.Title);
            NotificationIconImage.sprite = NotificationInfo.Icon;
            // An IconScale of 0 is treated as 1. For example, scale 0.5 gives (0.5, 0.5, 0.5),
            // while 0 gives Vector3.one.
            NotificationIconImage.transform.localScale = NotificationInfo.IconScale != 0 ? new Vector3(NotificationInfo.IconScale, NotificationInfo.IconScale, NotificationInfo.IconScale) : Vector3.one;
            Button.Text.text = ScriptLocalization.Get(NotificationInfo.ButtonText);
            Button.gameObject.SetActive(NotificationInfo.OnActivate != null);

            if(NotificationInfo.FoldOutText != string.Empty)
                NotificationFoldOutText.text = ScriptLocalization.Get(NotificationInfo.FoldOutText);

            // The arrow points at 0 degrees when folded out and -90 when closed. Items without
            // fold-out text leave the arrow untouched.
            if (NotificationInfo.FoldOutText != string.Empty)
                SetArrowAngle(FoldOut ? 0 : -90);

            // Forces the fold-out's size to be current before the parent list recomputes its
            // layout.
            LayoutRebuilder.ForceRebuildLayoutImmediate(foldOutGameObject.transform as RectTransform);

            NotificationLogUI.instance.UpdateListLayout();
            NotificationLogUI.instance.UpdateNewCount();
        }
    }

    public void SetFold(bool foldout)
    {
        // Does nothing if the state already matches, avoiding a redundant refresh and arrow tween.
        if(FoldOut != foldout)
            ToggleFold();
    }

    public void ToggleFold()
    {
        FoldOut = !FoldOut;
        UpdateGraphic();
    }

    public void OnButtonPress()
    {
        IsNew = false;
        newIcon.SetActive(IsNew);
        // Records the id once in the shared set, so later Set/UpdateNotification calls keep the
        // item marked as seen.
        if (!NotificationLogUI.CheckedNotifications.Contains(Id))
            NotificationLogUI.CheckedNotifications.Add(Id);
        
        // Entries with fold-out text expand or collapse instead of running their action.
        if(NotificationInfo.FoldOutText == string.Empty)
            ActivateNotification();
        else 
            ToggleFold();
        
        if(OnClick != null)
            OnClick(this);
        UpdateGraphic();
    }

    public void ActivateNotification()
    {
        if(NotificationInfo.OnActivate != null)
            NotificationInfo.OnActivate();
        // Clears the new flag only locally. The id is not added to CheckedNotifications, so a
        // later SetNotification or UpdateNotification recomputes IsNew from that set.
        IsNew = false;
        newIcon.SetActive(IsNew);
    }

    public void ResetNotification()
    {
        Debug.Log("resettings this notification");

        // With NotificationInfo null, UpdateGraphic skips all work until SetNotification assigns
        // new data.
        NotificationInfo = null;
        NotificationTitleText.text = String.Empty;
        NotificationIconImage.sprite = null;
        FoldOut = false;
        Active = false;
        IsNew = false;

        newIcon.SetActive(IsNew);

    }

}
