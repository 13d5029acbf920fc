using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// A pooled list entry showing one T. Select and DoDeselect report to the owning list through
/// the callbacks it set; Deselect only clears the look. Drag callbacks let the list take over
/// drags that start on an entry.
/// </summary>
public abstract class MenuPart<T> : PooledScrollRectElement<T>
{
    protected T curPart;
    protected int _placement = -1;

    protected Action<PooledScrollRectElement<T>> _onSelect;
    protected Action<PooledScrollRectElement<T>> _onDeselect;

    protected Action<MenuPart<T>, PointerEventData> onDragStarted;
    protected Action<PointerEventData> onDragEnded;
    protected Action<PointerEventData> onDragging;

    public override T CurPart
    {
        get
        {
            return curPart;
        }
        set
        {
            SetPart(value);
        }
    }

    public virtual void SetPart(T part)
    {
        curPart = part;
    }

    /// <summary>
    /// Remembers where the part sits in the list, then sets it.
    /// </summary>
    public virtual void SetPart(T part, List<T> allData, int placement)
    {
        _placement = placement;
        SetPart(part);
    }

    public virtual void RefreshLabels()
    {
    }

    public override void SetCallback(Action<PooledScrollRectElement<T>> onSelect, Action<PooledScrollRectElement<T>> onDeselect)
    {
        _onSelect = onSelect;
        _onDeselect = onDeselect;
    }

    public virtual void SetDragCallbacks(Action<MenuPart<T>, PointerEventData> dragStarted, Action<PointerEventData> dragEnded, Action<PointerEventData> dragging)
    {
        onDragStarted = dragStarted;
        onDragEnded = dragEnded;
        onDragging = dragging;
    }

    public override void Setup(int placement, List<T> allData)
    {
        SetPart(allData[placement], allData, placement);
    }

    public override int GetIndex()
    {
        return _placement;
    }

    /// <summary>
    /// Selects the entry and tells the list.
    /// </summary>
    public virtual void Select()
    {
        Selected = true;
        if (_onSelect != null)
            _onSelect(this);
    }

    public override void Deselect()
    {
        Selected = false;
    }

    /// <summary>
    /// Deselects the entry and tells the list (the user took the selection back).
    /// </summary>
    public virtual void DoDeselect()
    {
        Deselect();
        if (_onDeselect != null)
            _onDeselect(this);
    }

    protected virtual void OnDisable()
    {
    }
}
