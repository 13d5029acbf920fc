/*
 * Fades the canvas group to transparent over one second after a four-second delay, on unscaled
 * time, then deactivates its game object.
 */
using UnityEngine;
using DG.Tweening;
using WelbeVel;
[RequireComponent(typeof(CanvasGroup))]
public class TutoriaJourneyEndsUI : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    protected Tween _tween;
    public void FadeOut()
    {
        CanvasGroup.DOFade(0f, 1f)
            .SetDelay(4f)
            .OnComplete(() => CanvasGroup.gameObject.SetActive(false))
            .SetUpdate(true);
    }

}
