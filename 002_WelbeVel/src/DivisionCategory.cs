/*
 * Collapses and expands a container by tweening its height between zero and the height it had at
 * Awake, keeping its width fixed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DivisionCategory : MonoBehaviour
{
    public RectTransform Container;
    public Toggle BarToggle;

    float startHeight;
    Vector2 size;

    Tween tween;

    bool state;

    float speed = 0.3f;

    public void Awake()
    {
        startHeight = Container.sizeDelta.y;
        size = new Vector2(Container.sizeDelta.x, 0);
    }

    public void Toggle()
    {
        // The bar toggle gets the state from before the flip, then the flipped state drives the
        // tween.
        BarToggle.isOn = state;
        state = !state;
        Toggle(state);
    }

    public void Toggle(bool state)
    {
        size.y = state ? startHeight : 0;

        // Killing the running tween stops two tweens from fighting over the same size.
        if (tween != null)
        {
            tween.Kill();
        }
        tween = Container.DOSizeDelta(size, speed, false);
    }

    public void Close()
    {
        size.y = 0;
        // Collapses instantly with no tween and leaves the stored state unchanged.
        Container.sizeDelta = size;
    }

}
