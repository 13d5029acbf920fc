using UnityEngine;
using DG.Tweening;

/// <summary>
/// This class attempts to hide Heyzap banners that were shown after the game finished loading.
/// The banner (which is a TemplateBox) won't be shown immediately after the OnEnable event and
/// it may be recreated afterwards, that's why we call serveral times to this method.
/// </summary>
public class HeyzapRemoveBanner : MonoBehaviour
{
    private void OnEnable()
    {
        DOVirtual.DelayedCall(1f, RemoveBanner);
        DOVirtual.DelayedCall(2f, RemoveBanner);
        DOVirtual.DelayedCall(5f, RemoveBanner);
        DOVirtual.DelayedCall(10f, RemoveBanner);
        // The immediate call handles a banner already shown. The delayed calls catch banners that
        // appear or get recreated later.
        RemoveBanner();
    }

    protected void RemoveBanner()
    {
        // Without a handler this does nothing, but a later delayed call may still find one.
        if (HeyzapHandler.Instance != null)
        {
            HeyzapHandler.Instance.HideBannerAd();
            HeyzapHandler.Instance.DestroyBannerAd();
        }
    }
}
