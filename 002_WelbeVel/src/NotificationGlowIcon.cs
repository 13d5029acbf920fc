/*
 * Drives a notification icon's glow pulse and count badge from NotificationLogUI's static events,
 * which it subscribes to only while enabled. Awake hides the glow and the indicator. DoGlow
 * restarts a pulse and fades the glow in, then out once the pulse ends. All tweens use
 * SetUpdate(true), so they ignore Time.timeScale and keep running while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NotificationGlowIcon : MonoBehaviour
{
    public Transform Glow;
    private Image GlowImage;
    public GameObject NotificationIndicator;
    public Text NotificationCountText;

    public void Awake()
    {
        if (Glow != null)
        {
            GlowImage = Glow.GetComponent<Image>();
            // Zero duration hides the glow instantly.
            GlowImage.DOFade(0, 0).SetUpdate(true);
        }
        NotificationIndicator.SetActive(false);
    }

    private void OnEnable()
    {
        NotificationLogUI.OnNotification += DoGlow;
        NotificationLogUI.SetNotificationCount += DoNotificationCount;
    }
    private void OnDisable()
    {
        NotificationLogUI.OnNotification -= DoGlow;
        NotificationLogUI.SetNotificationCount -= DoNotificationCount;
    }
    private void OnDestroy()
    {
        NotificationLogUI.OnNotification -= DoGlow;
        NotificationLogUI.SetNotificationCount -= DoNotificationCount;
    }

    public void DoNotificationCount(int count)
    {
        if (NotificationIndicator != null)
        {
            NotificationIndicator.SetActive(count > 0);
        }
        if (NotificationCountText != null)
        {
            NotificationCountText.text = count.ToString();
        }
    }

    public void DoGlow(float displayTime)
    {
        if (Glow != null)
        {
            // Completes any running pulse first, so repeated notifications restart it rather than
            // stacking tweens.
            Glow.DOKill(true);
            Glow.localScale = Vector3.one * 0.5f;
            // Each half-second loop either grows or shrinks the glow, so displayTime 1.2 gives
            // CeilToInt(2.4) = 3 loops, about 1.5 s.
            Glow.DOScale(1f, 0.5f).SetLoops(Mathf.CeilToInt(displayTime * 2f), LoopType.Yoyo).OnComplete(() =>
            {
                GlowImage.DOFade(0, 0.5f).SetUpdate(true);
            }).SetUpdate(true);
        }
        if (GlowImage != null)
        {
            GlowImage.DOKill(true);
        }
        GlowImage.DOFade(1, 0.5f).SetUpdate(true);
    }
}
