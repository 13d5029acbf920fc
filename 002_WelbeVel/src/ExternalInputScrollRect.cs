/*
 * A ScrollRect that ignores its own drag events. It scrolls only when another component calls
 * BeginDrag, Drag and EndDrag, which forward to the standard ScrollRect handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExternalInputScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Don't use base method
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // Don't use base method
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Don't use base method
    }

    public void BeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
    }

    public void EndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
    }

    public void Drag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
    }
}
