using UnityEngine;

/// <summary>
/// Base of the item assets that are dragged between slots in the slot-and-key screens
/// (ShipEquipment).
/// </summary>
public abstract partial class DragItemAbstract : ScriptableObject
{
}
