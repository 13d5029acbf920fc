using System;
using WelbeVel.Equipment;
/// <summary>
/// Pooled list of item parts shown with PartScrollItem. Tells its owner which item the player
/// selects or deselects, and when an entry dragged out of the list is dropped.
/// </summary>
public class PartScroll : PooledScrollRect<ItemData, MenuPart<ItemData>>
{
    public PartScrollItem Prefab;

    public Action<ItemData> OnItemSelected;
    public Action OnItemDeselected;
    public Action OnItemDragEnded;

    public override void Initialize()
    {
        if (initialized) return;
        base.Initialize();
        Template = Prefab;
    }

    protected override void OnSelected(MenuPart<ItemData> element)
    {
        base.OnSelected(element);
        if (OnItemSelected != null)
            OnItemSelected(element.CurPart);
    }

    protected override void OnDeselected(MenuPart<ItemData> element)
    {
        base.OnDeselected(element);
        if (OnItemDeselected != null)
            OnItemDeselected();
    }

    /// <summary>
    /// Dragging an entry selects it; dropping it reports the drop.
    /// </summary>
    protected override void OnNewElement(MenuPart<ItemData> element)
    {
        element.SetDragCallbacks((part, eventData) => part.Select(), eventData =>
        {
            if (OnItemDragEnded != null)
                OnItemDragEnded();
        }, eventData => { });
    }
}
