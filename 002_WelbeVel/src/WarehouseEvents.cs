/*
 * Static relay that lets code announce warehouse and ship inventory changes and boarding choices
 * without knowing who reacts. Each public method raises its matching static event, passing its
 * arguments unchanged to every subscriber. Raising with no subscribers does nothing, because the
 * event is null then and invoking it would throw. Because the events are static, subscriptions
 * last until they are removed, so listeners should unsubscribe when they go away.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehouseEvents
{
    /// <summary>
    /// Registering and unregistering are separate events for each inventory kind, so a listener
    /// that tracks inventories needs both events of a pair to stay in step.
    /// </summary>
    public static event EventManager.GenericDelegate<Inventory> OnRegisterWarehouseInventory;
    public static event EventManager.GenericDelegate<Inventory> OnRegisterShipInventory;
    public static event EventManager.GenericDelegate<Inventory> OnUnregisterWarehouseInventory;
    public static event EventManager.GenericDelegate<Inventory> OnUnregisterShipInventory;
    
    public static event EventManager.Event OnBoardingTakeAll;
    public static event EventManager.Event OnBoardingSendToDock;
    public static event EventManager.Event OnBoardingLeave;
    /// <summary>
    /// Handlers receive crew first and maxCrew second, e.g. (3, 10).
    /// </summary>
    public static event EventManager.GenericDoubleDelegate<int, int> 
        OnBoardingDefeatedCrewTransferAmount;
    public static event EventManager.GenericDelegate<int> OnBoardingPlayerCrewTransferAmount;
    
    public static event EventManager.Event OnTransferAllToWarehouse;

    /// <summary>
    /// Because of the null check, a call made before any listener subscribes is dropped, not
    /// queued.
    /// </summary>
    public static void RegisterWarehouseInventory(Inventory inventory)
    {
        if (OnRegisterWarehouseInventory != null)
        {
            OnRegisterWarehouseInventory(inventory);
        }
    }

    public static void RegisterShipInventory(Inventory inventory)
    {
        if (OnRegisterShipInventory != null)
        {
            OnRegisterShipInventory(inventory);
        }
    }

    public static void UnregisterWarehouseInventory(Inventory inventory)
    {
        if (OnUnregisterWarehouseInventory != null)
        {
            OnUnregisterWarehouseInventory(inventory);
        }
    }

    public static void UnregisterShipInventory(Inventory inventory)
    {
        if (OnUnregisterShipInventory != null)
        {
            OnUnregisterShipInventory(inventory);
        }
    }

    public static void BoardingDefeatedCrewTransferAmount(int crew, int maxCrew)
    {
        if (OnBoardingDefeatedCrewTransferAmount != null)
        {
            OnBoardingDefeatedCrewTransferAmount(crew, maxCrew);
        }
    }
    /// <summary>
    /// Only the player's crew count is sent here; unlike the defeated-crew event, no maximum goes
    /// with it.
    /// </summary>
    public static void BoardingPlayerCrewTransferAmount(int crew)
    {
        if (OnBoardingPlayerCrewTransferAmount != null)
        {
            OnBoardingPlayerCrewTransferAmount(crew);
        }
    }
    public static void BoardingTakeAll()
    {
        if (OnBoardingTakeAll != null)
        {
            OnBoardingTakeAll();
        }
    }
    public static void BoardingLeave()
    {
        if (OnBoardingLeave != null)
        {
            OnBoardingLeave();
        }
    }
    public static void BoardingSendToDock()
    {
        if (OnBoardingSendToDock != null)
        {
            OnBoardingSendToDock();
        }
    }
    
    public static void TransferAllToWarehouse()
    {
        if (OnTransferAllToWarehouse != null)
        {
            OnTransferAllToWarehouse();
        }
    }
}
