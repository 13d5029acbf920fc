using System.Linq;
using UnityEngine;

/// <summary>
/// Listens to WarehouseEvents and moves goods between the account's inventories: Transfer All at
/// a port moves the ship hold into the warehouse, and Take All on a boarded ship moves its cargo
/// (PlayerData.CurrentEnemy) into the hold. Only what fits is moved (Account.InventoryHasSpace);
/// the rest stays where it was. The registered ship and warehouse panels show the account's hold
/// and warehouse when registered and after Transfer All.
/// </summary>
public class WarehouseManager : MonoBehaviour
{
    Inventory shipInventory;
    Inventory warehouseInventory;

    void OnEnable()
    {
        WarehouseEvents.OnTransferAllToWarehouse += TransferAllToWarehouse;
        WarehouseEvents.OnBoardingTakeAll += BoardingTakeAll;
        WarehouseEvents.OnRegisterShipInventory += RegisterShipInventory;
        WarehouseEvents.OnRegisterWarehouseInventory += RegisterWarehouseInventory;
        WarehouseEvents.OnUnregisterShipInventory += UnregisterShipInventory;
        WarehouseEvents.OnUnregisterWarehouseInventory += UnregisterWarehouseInventory;
    }

    void OnDisable()
    {
        WarehouseEvents.OnTransferAllToWarehouse -= TransferAllToWarehouse;
        WarehouseEvents.OnBoardingTakeAll -= BoardingTakeAll;
        WarehouseEvents.OnRegisterShipInventory -= RegisterShipInventory;
        WarehouseEvents.OnRegisterWarehouseInventory -= RegisterWarehouseInventory;
        WarehouseEvents.OnUnregisterShipInventory -= UnregisterShipInventory;
        WarehouseEvents.OnUnregisterWarehouseInventory -= UnregisterWarehouseInventory;
    }

    void RegisterShipInventory(Inventory inventory)
    {
        shipInventory = inventory;
        ShowInventories();
    }

    void RegisterWarehouseInventory(Inventory inventory)
    {
        warehouseInventory = inventory;
        ShowInventories();
    }

    void UnregisterShipInventory(Inventory inventory)
    {
        shipInventory = null;
    }

    void UnregisterWarehouseInventory(Inventory inventory)
    {
        warehouseInventory = null;
    }

    void ShowInventories()
    {
        if (shipInventory != null)
            shipInventory.Initialize(Account.Instance.ShipInventory.Property.ToArray());
        if (warehouseInventory != null)
            warehouseInventory.Initialize(Account.Instance.HubInventory.Property.ToArray());
    }

    void TransferAllToWarehouse()
    {
        Account account = Account.Instance;
        // Per type, since the hold keeps a type in several stacks.
        foreach (ItemType type in account.ShipInventory.Property.Select(x => x.Type).Distinct().ToList())
        {
            int moved = AddWhatFits(InventoryType.HubInventory, type, account.GetItemCount(InventoryType.ShipInventory, type));
            account.RemoveInventoryItem(InventoryType.ShipInventory, new InventoryItem(type, moved));
        }
        ShowInventories();
    }

    void BoardingTakeAll()
    {
        if (PlayerData.CurrentEnemy == null || PlayerData.CurrentEnemy.Cargo == null)
            return;

        foreach (InventoryItem item in PlayerData.CurrentEnemy.Cargo)
        {
            item.Amount -= AddWhatFits(InventoryType.ShipInventory, item.Type, (int)item.Amount);
        }
    }

    /// <summary>
    /// Adds as much of amount as the inventory has space for; returns the amount added. Gold
    /// (ItemType.None) is no item and is left alone.
    /// </summary>
    static int AddWhatFits(InventoryType inventoryType, ItemType type, int amount)
    {
        if (type == ItemType.None || amount <= 0)
            return 0;

        int space;
        Account.Instance.InventoryHasSpace(inventoryType, type, amount, out space);
        int added = Mathf.Min(amount, space);
        if (added > 0)
            Account.Instance.AddInventoryItem(inventoryType, new InventoryItem(type, added));

        return added;
    }
}
