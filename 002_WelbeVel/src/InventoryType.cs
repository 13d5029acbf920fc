/// <summary>
/// Where items are kept: the warehouse at the hub (one stack per item type) or the ship's cargo
/// hold (stacks limited by the cargo upgrade and the ship's slots).
/// </summary>
public enum InventoryType
{
    HubInventory,
    ShipInventory
}
