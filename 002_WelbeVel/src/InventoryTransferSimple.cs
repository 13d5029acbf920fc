using UnityEngine;

/// <summary>
/// The transfer of loot into the ship hold; Looting listens to OnTransferComplete.
/// </summary>
public partial class InventoryTransferSimple : MonoBehaviour
{
    public event System.Action OnTransferComplete;
}
