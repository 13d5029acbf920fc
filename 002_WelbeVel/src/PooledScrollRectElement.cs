/*
 * Abstract button contract for pooled scroll-list entries: selection callbacks, setup from an
 * index into shared data, and the current item.
 */
using System;
using System.Collections.Generic;
using WelbeVel.UI;

public abstract class PooledScrollRectElement<T> : UIButton
{
    public abstract void SetCallback(Action<PooledScrollRectElement<T>> onSelect, Action<PooledScrollRectElement<T>> onDeselect);

    public abstract void Setup(int placement, List<T> allData);

    public abstract int GetIndex();

    public abstract void Deselect();

    public abstract T CurPart { get; set; }
}
