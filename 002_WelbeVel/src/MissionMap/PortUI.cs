/*
 * Makes one port's ship and warehouse inventories reachable by other systems. Map requests are
 * answered from Awake until destruction, even while the component is disabled, whereas warehouse
 * registration follows the enabled state. The button only forwards to WarehouseEvents.
 */
namespace MissionMap
{
    /// <summary>
    /// Answers MissionMapEvents requests with this port's ship and warehouse inventories, registers
    /// them with WarehouseEvents while shown, and wires up the transfer-all button.
    /// </summary>
    public class PortUI : UnityEngine.MonoBehaviour
    {

        public WelbeVel.UI.UIButton ButtonEnterPort;

        public WelbeVel.UI.UIButton ButtonTransferAll;

        public Inventory ShipInventory;

        public Inventory WarehouseInventory;

        private void Awake()
        {
            // Clearing first leaves the click running only TransferAll, without whatever listeners
            // the button already carried.
            ButtonTransferAll.onClick.RemoveAllListeners();
            ButtonTransferAll.onClick.AddListener(TransferAll);
    
            // Subscribed here and removed in OnDestroy, so the handlers outlive disable and enable
            // cycles and are not added twice.
            MissionMapEvents.OnRequestShipInventory += OnRequestShipInventory;
            MissionMapEvents.OnRequestWarehouseInventory += OnRequestWarehouseInventory;
        }

        private void OnEnable()
        {
            // Matched by the unregister calls in OnDisable, so WarehouseEvents holds these
            // inventories only while this component is active.
            WarehouseEvents.RegisterShipInventory(ShipInventory);
            WarehouseEvents.RegisterWarehouseInventory(WarehouseInventory);
        }

        private void OnDisable()
        {
            WarehouseEvents.UnregisterShipInventory(ShipInventory);
            WarehouseEvents.UnregisterWarehouseInventory(WarehouseInventory);
        }

        private void OnDestroy()
        {
            ButtonTransferAll.onClick.RemoveAllListeners();
            
            MissionMapEvents.OnRequestShipInventory -= OnRequestShipInventory;
            MissionMapEvents.OnRequestWarehouseInventory -= OnRequestWarehouseInventory;
        }

        private Inventory OnRequestShipInventory()
        {
            return ShipInventory;
        }

        private Inventory OnRequestWarehouseInventory()
        {
            return WarehouseInventory;
        }

        void TransferAll()
        {
            WarehouseEvents.TransferAllToWarehouse();
        }
    }
}
