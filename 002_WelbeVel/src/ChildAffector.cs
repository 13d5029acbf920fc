/*
 * Runs a staggered flash across the Images on this object's children. Awake caches every child's
 * Image and paints it StartingColor, then, when PlayOnAwake is set, Play resets the colours and
 * waits Delay before Animate starts per-child DOTween scale and colour tweens. A real-time
 * coroutine then fires OnComplete.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChildAffector : MonoBehaviour
{
    public bool PlayOnAwake;
    public float ChildDelay = 1;
    public float Delay;
    public float EndDelay = 1;

    public float ScaleFrom = 1;

    public Color StartingColor;
    public Color FlashToColor;
    public Color EndColor;

    public float FlashToDuration = 1;
    public float ToEndDuration = 1;

    public UnityEvent OnComplete;

    private Image[] images;

    private void Awake()
    {
        Init();

        if (PlayOnAwake)
        {
            Play();
        }
    }

    private void Init()
    {
        // Every child is expected to carry an Image; the array is sized to the child count at
        // Awake, so children added later are not animated.
        images = new Image[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            images[i] = transform.GetChild(i).GetComponent<Image>();
            images[i].color = StartingColor;
        }
    }

    private void SetInitColors()
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = StartingColor;
        }
    }

    private void Play()
    {
        SetInitColors();

        DOVirtual.DelayedCall(Delay, Animate);
    }

    private void Animate()
    {
        for (int i = 0; i < images.Length; i++)
        {
            RectTransform rect = images[i].transform as RectTransform;
            rect.localScale = new Vector3(ScaleFrom, ScaleFrom, 1);
            // Child i starts i * ChildDelay after Animate, so with ChildDelay 1 the third child (i
            // = 2) begins 2 seconds in, growing from ScaleFrom to 1.
            rect.DOScale(1, FlashToDuration).SetDelay(i * ChildDelay).SetEase(Ease.Linear);
            images[i].DOColor(FlashToColor, FlashToDuration).SetDelay(i * ChildDelay);

            // The fade to EndColor starts at FlashToDuration + EndDelay * i, e.g. FlashToDuration
            // 1, EndDelay 1, i = 2 gives 3 seconds after Animate.
            images[i].DOColor(EndColor, ToEndDuration).SetDelay(FlashToDuration + EndDelay * i);
        }

        // Waits EndDelay times the child count plus ToEndDuration, e.g. three children, EndDelay
        // 1, ToEndDuration 1 gives 4 seconds.
        StartCoroutine(AnimationComplete(EndDelay * images.Length + ToEndDuration));
    }

    private IEnumerator AnimationComplete(float duration)
    {
        // Realtime wait, so the delay is not stretched or frozen by Time.timeScale.
        yield return new WaitForSecondsRealtime(duration);

        if (OnComplete != null)
        {
            OnComplete.Invoke();
        }
    }

    private void Update()
    {
    }
}
