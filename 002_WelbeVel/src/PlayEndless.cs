/*
 * When the required UIButton is clicked, logs an endless game-mode analytics event, then asks the
 * LoadInScenes singleton to load endless mode.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.UI;

[RequireComponent(typeof(UIButton))]
public class PlayEndless : MonoBehaviour
{
    protected UIButton UIButton;

    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick()
    {
        AnalyticsManager.CreateEvent("GameModes", "Endless");
        Singleton<LoadInScenes>.Instance.LoadEndless();
    }
}
