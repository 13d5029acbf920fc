using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen steering wheel. Dragging turns it around its centre up to MaxAngle either way and
/// reports the turn as -1 (full left) to 1 (full right); letting go centres it, reports 0 and tells
/// EventManager the wheel was released.
/// </summary>
public class SteeringWheel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public static event Action<float> OnSteeringChanged;

    public float MaxAngle = 180f;

    private float angle;
    private Vector2 lastDirection;

    public void OnPointerDown(PointerEventData eventData)
    {
        lastDirection = eventData.position - Centre();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = eventData.position - Centre();
        if (direction.sqrMagnitude < Mathf.Epsilon || lastDirection.sqrMagnitude < Mathf.Epsilon)
        {
            lastDirection = direction;
            return;
        }

        // Screen angles grow anticlockwise; turning the wheel clockwise steers right.
        float delta = -(Mathf.Atan2(direction.y, direction.x) - Mathf.Atan2(lastDirection.y, lastDirection.x)) * Mathf.Rad2Deg;
        delta = (delta % 360f + 540f) % 360f - 180f;
        lastDirection = direction;
        SetAngle(angle + delta);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetAngle(0f);
        EventManager.SteeringWheelReleased();
    }

    private Vector2 Centre()
    {
        return new Vector2(transform.position.x, transform.position.y);
    }

    private void SetAngle(float value)
    {
        angle = Mathf.Clamp(value, -MaxAngle, MaxAngle);
        transform.localEulerAngles = new Vector3(0f, 0f, -angle);

        if (OnSteeringChanged != null)
            OnSteeringChanged(MaxAngle > 0f ? angle / MaxAngle : 0f);
    }
}
