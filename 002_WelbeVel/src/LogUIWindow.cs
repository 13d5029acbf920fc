/*
 * Shows one piece of content at a time in a log window and fades the window in or out. Each
 * content prefab is instantiated under LogWindowContent once, then cached in logItems by prefab
 * and reused on later calls. The string-based ShowLog is the core path: both public overloads lead
 * to it. It toggles the matching instance, hides the others, records CurrentContent, and then
 * calls LogActive. LogActive shows the window only while CurrentContent is not null.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;

public class LogUIWindow : MonoBehaviour {
    public enum LogUIQuests {
        None,
        Main,
        Story
    }

    public Transform LogWindowContent;
    public CanvasGroup LogWindow;
    public Text LogWindowTitle;

    [Header("QuestAcceptUI list")] public GameObject MainQuestFrame;
    public GameObject StoryQuestFrame;


    Tween _tweenLog;
    GameObject CurrentContent;
     
    /// <summary>
    /// Maps each source prefab to its single live instance, so repeated requests reuse the instance
    /// instead of spawning copies.
    /// </summary>
    Dictionary<GameObject, GameObject> logItems = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// CurrentContent is still null here, so the window starts by fading out and then deactivating
    /// itself.
    /// </summary>
    void Awake() {
        LogActive();
    }
    public void ShowLog(LogUIQuests quest, string title) {
        GameObject qObj = null;
        switch (quest) {
            // The quest frame is only offered while the PlayerPrefs flag is 0. Otherwise the
            // prefab is null, so the call just hides all items and sets the title.
            case LogUIQuests.Main: qObj = (PlayerPrefs.GetInt("AcceptedMainQuest", 0) == 0 ? MainQuestFrame : null);
                break;
            case LogUIQuests.Story:
                qObj = (PlayerPrefs.GetInt("AcceptedStoryQuest", 0) == 0 ? StoryQuestFrame : null);
                break;
            default: ;
                break;
        }
        ShowLog(title, qObj);
    }

    public GameObject ShowLog(NotificationItem item, GameObject prefab = null, bool show = false) {
        var title = item != null ? item.NotificationTitleText.text : string.Empty;
        return ShowLog(title, prefab, show);
    }
    /// <summary>
    /// If show is false, calling twice with the same prefab toggles it. The first call activates
    /// the instance and sets CurrentContent; the second deactivates it and clears CurrentContent,
    /// so the window fades out.
    /// </summary>
    GameObject ShowLog(string title, GameObject prefab = null, bool show = false) {
        GameObject go = null;

        var foundItem = false;
        foreach (KeyValuePair<GameObject, GameObject> logItem in logItems) {
            if (logItem.Key == prefab) {
                logItem.Value.SetActive(show ? true : !logItem.Value.activeSelf);
                go = logItem.Value;
                foundItem = true;
            } else {
                logItem.Value.SetActive(false);
            }
        }
        if (!foundItem && prefab != null) {
            go = Instantiate(prefab, LogWindowContent);
            go.SetActive(true);
            logItems.Add(prefab, go);
        }

        if (LogWindowTitle != null) {
            LogWindowTitle.text = title;
        }

        // A repeated non-forced request for the current content closes it. A null prefab with
        // nothing current also leaves CurrentContent null.
        if (CurrentContent == go && !show) {
            CurrentContent = null;
        } else {
            CurrentContent = go;
        }
        LogActive();
        return go;
    }
    public void EmptyContent() {
        CurrentContent = null;
        LogActive();
    }
    
    protected void LogActive() {
        LogActive(CurrentContent != null);
    }
    protected void LogActive(bool value) {
        // Kills any running fade so that opposite fades cannot overlap.
        if (_tweenLog != null) {
            _tweenLog.Kill();
        }
        if (value) {
            LogWindow.gameObject.SetActive(true);
            // The layout group is disabled during the fade-in and re-enabled when it completes.
            // SetUpdate(true) lets the fade run regardless of Time.timeScale.
            LogWindowContent.GetComponent<VerticalLayoutGroup>().enabled = false;
            _tweenLog = LogWindow.DOFade(1, 0.5f).SetUpdate(true).OnComplete(()=>{
                LogWindowContent.GetComponent<VerticalLayoutGroup>().enabled = true;
            });
        } else {
            _tweenLog = LogWindow.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() =>{
                LogWindow.gameObject.SetActive(false);
            });
        }
        // Input is blocked or enabled immediately, not after the fade finishes.
        LogWindow.interactable = value;
        LogWindow.blocksRaycasts = value;
    }
}
