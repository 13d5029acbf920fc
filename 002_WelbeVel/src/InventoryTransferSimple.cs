using UnityEngine;

/// <summary>
/// Moves items from one on-screen inventory to another (loot into the ship hold) as far as the
/// ship hold has room, then tells listeners through OnTransferComplete. Only the two inventories
/// change; the account is updated by the screen that owns them.
/// </summary>
public partial class InventoryTransferSimple : MonoBehaviour
{
    public Inventory From;
    public Inventory To;

    public event System.Action OnTransferComplete;

    /// <summary>
    /// Called by the Transfer All button.
    /// </summary>
    public void TransferAll()
    {
        if (From == null || To == null)
            return;

        Account account = Account.Instance;
        int stackSize = Mathf.CeilToInt(account.CalcUpgrade(UpgradeSlotType.Cargo));
        int slots = account.GetShipInventorySpace();

        InventoryItem[] items = From.GetItems.ToArray();
        foreach (InventoryItem item in items)
        {
            int added = InventoryBehaviour.AddInventoryItem(To.GetItems, item.Type, Mathf.FloorToInt(item.Amount), stackSize, true, slots);
            if (added > 0)
                InventoryBehaviour.DeductInventoryItem(From.GetItems, item.Type, added, true);
        }

        From.Refresh();
        To.Refresh();

        if (OnTransferComplete != null)
            OnTransferComplete();
    }
}
