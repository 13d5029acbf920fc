/*
 * Extension methods that set a ScrollRect's position on the axis it scrolls. The move happens
 * either at once, or eased over time by a coroutine the caller starts, which then runs an optional
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public delegate void SimpleMethod();

    /// <summary>
    /// A start of -1 means the current position. t grows by frame time over duration and SmoothStep
    /// clamps it, so the last pass, with t just past 1, lands exactly on the end. Stopping the
    /// coroutine early skips the callback.
    /// </summary>
    public static IEnumerator ScrollTo(this ScrollRect p_scrollRect, float p_endPosition, float p_duration, float p_startPosition = -1f, SimpleMethod p_method = null)
    {
        float t = 0f;
        float normalizedPosition = p_scrollRect.vertical ? p_scrollRect.verticalNormalizedPosition : p_scrollRect.horizontalNormalizedPosition;
        float start = (p_startPosition == -1) ? normalizedPosition : p_startPosition;

        if (p_scrollRect.vertical)
        {
            while (t <= 1f)
            {
                t += Time.deltaTime / p_duration;
                p_scrollRect.verticalNormalizedPosition = Mathf.Lerp(start, p_endPosition, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        } else
        {
            while (t <= 1f)
            {
                t += Time.deltaTime / p_duration;
                // Writes 1 minus the eased value, so an end of 1 leaves the horizontal position at
                // 0.
                p_scrollRect.horizontalNormalizedPosition = 1f - Mathf.Lerp(start, p_endPosition, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        }
        if (p_method != null)
            p_method();
    }

    /// <summary>
    /// Vertical lists go to (0, 1), the top; horizontal lists go to (1, 0), the right end.
    /// </summary>
    public static void ScrollToMax(this ScrollRect p_scrollRect)
    {
        float width = p_scrollRect.vertical ? 0 : 1;
        float height = p_scrollRect.vertical ? 1 : 0;
        p_scrollRect.normalizedPosition =  new Vector2(width, height);
    }

    public static void ScrollToMin(this ScrollRect p_scrollRect)
    {
        float width  = p_scrollRect.vertical ? 0 : 0;
        float height = p_scrollRect.vertical ? 0 : 0;
        p_scrollRect.normalizedPosition = new Vector2(width, height);
    }

    public static void ScrollTo(this ScrollRect p_scrollRect, float p_position)
    {
        float width  = p_scrollRect.vertical ? 0f : p_position;
        float height = p_scrollRect.vertical ? p_position : 0f;
        p_scrollRect.normalizedPosition = new Vector2(width, height);
    }
}
