using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Invisible panel behind the shop UI. Dragging on it gives DragForce, which the shop camera
/// adds to its yaw every frame; after release the force fades out.
/// </summary>
public class CameraTouchPanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float Sensitivity = 0.2f;

    /// <summary>
    /// Fraction of the force left after one second without dragging.
    /// </summary>
    [Range(0f, 1f)]
    public float Damping = 0.05f;

    public Vector2 DragForce { get; protected set; }

    protected bool _dragging;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragForce = eventData.delta * Sensitivity;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
    }

    protected virtual void LateUpdate()
    {
        if (_dragging)
        {
            // A held but still finger stops turning; the next OnDrag sets the force again.
            DragForce = Vector2.zero;
        }
        else
        {
            DragForce *= Mathf.Pow(Damping, Time.unscaledDeltaTime);
        }
    }
}
