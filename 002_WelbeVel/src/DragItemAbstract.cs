using UnityEngine;

/// <summary>
/// Base of the item assets that are dragged between slots in the slot-and-key screens
/// (ShipEquipment): what is shown for the item while it is dragged.
/// </summary>
public abstract partial class DragItemAbstract : ScriptableObject
{
    public Sprite Icon;
}
