/*
 * Checks the ship hold and the warehouse through Account. The Port's Transfer All moves hold cargo
 * into the warehouse, and boarding's Take All moves enemy cargo into the hold; both move only what
 * fits. The hold's size comes from the test ship's inventorySpace, which sets the number of
 * 50-unit slots. The warehouse holds one capped entry per item type. Death piles keep a dropped
 * hold, and only three are kept, newest last.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J12 inventory, through Account, and the port's and boarding's Transfer/Take All buttons with
    /// the warehouse listening.
    /// </summary>
    public class J12_Inventory_Tests : ShipsGameTest
    {
        [Fact]
        public void PortTransferAllAndBoardingTakeAll_MoveWhatFitsAndLeaveTheRest_ThePortsPanelsShowTheHoldAndWarehouse()
        {
            // Hold: 2 slots of 50; warehouse: 100 per type.
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante", inventorySpace: 0f));
            var account = Account.Instance;
            // The WarehouseManager exists before the items are added and the port opens.
            new GameObject("Warehouse").AddComponent<WarehouseManager>();
            // The hold starts at 90 lumber and the warehouse at 40, both shown on the port's
            // panels once it is enabled.
            account.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, 90));
            account.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.Lumber, 40));

            var portGo = new GameObject("Port");
            portGo.SetActive(false);
            var port = portGo.AddComponent<MissionMap.PortUI>();
            port.ButtonTransferAll = new GameObject("TransferAll").AddComponent<UIButton>();
            port.ButtonTransferAll.onClick = new UnityEvent(); // serialized in the scene
            port.ShipInventory = new GameObject("Hold").AddComponent<Inventory>();
            port.WarehouseInventory = new GameObject("Stock").AddComponent<Inventory>();
            portGo.SetActive(true);
            Assert.Equal(90f, InventoryBehaviour.GetInventoryAmount(port.ShipInventory.GetItems, ItemType.Lumber));
            Assert.Equal(40f, InventoryBehaviour.GetInventoryAmount(port.WarehouseInventory.GetItems, ItemType.Lumber));
            // Trace: the warehouse caps lumber at 100, so 60 of the 90 move and 30 stay in the
            // hold.
            port.ButtonTransferAll.OnPointerClick(null);
            Assert.Equal(100, account.GetItemCount(InventoryType.HubInventory, ItemType.Lumber));
            Assert.Equal(30, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
            Assert.Equal(30f, InventoryBehaviour.GetInventoryAmount(port.ShipInventory.GetItems, ItemType.Lumber));
            Assert.Equal(100f, InventoryBehaviour.GetInventoryAmount(port.WarehouseInventory.GetItems, ItemType.Lumber));

            PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(10);
            PlayerData.CurrentEnemy.SetTutorial(); // 5 lumber
            // The tutorial's 5 lumber plus these 95 give the enemy 100 lumber; the hold has room
            // for 70 more.
            PlayerData.CurrentEnemy.AddCargo(new[] { new InventoryItem(ItemType.Lumber, 95) });
            new GameObject("Boarding").AddComponent<Boarding>().TakeAll();
            // Trace: 30 + 70 fills both 50-unit slots, leaving 30 on the enemy.
            Assert.Equal(100, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
            Assert.Equal(30f, PlayerData.CurrentEnemy.Cargo[0].Amount);
            // The static enemy is cleared so that no later test sees it.
            PlayerData.CurrentEnemy = null;
        }

        [Fact]
        public void ShipHold_TakesOnlyWhatItsSlotsAndStacksHold_WarehouseCapsEachType()
        {
            // Hold: round(lerp(2, 10, 0)) = 2 slots of the cargo upgrade, 50 each.
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante", inventorySpace: 0f));
            var account = Account.Instance;

            // Two slots of 50 make 100 the largest amount that fits.
            Assert.True(account.InventoryHasSpace(InventoryType.ShipInventory, ItemType.Lumber, 100));
            Assert.False(account.InventoryHasSpace(InventoryType.ShipInventory, ItemType.Lumber, 101));
            // Of the 130 added, only 100 fit, as two full stacks of 50; the other 30 are not
            // stored.
            account.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, 130));
            Assert.Equal(100, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
            Assert.Equal(2, account.ShipInventory.Property.Count);

            // Removing 70 of the 100 leaves 30, which fits in a single stack.
            account.RemoveInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, 70));
            Assert.Equal(30, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
            Assert.Single(account.ShipInventory.Property);

            // Warehouse: one entry per type, capped at the stack size (the global minimum, 100).
            account.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.GoldCoins, 80));
            // 80 + 80 would be 160, but the single GoldCoins entry is capped at 100.
            account.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType.GoldCoins, 80));
            Assert.Equal(100, account.GetItemCount(InventoryType.HubInventory, ItemType.GoldCoins));
        }

        [Fact]
        public void DroppingTheHoldOnDeathEmptiesItAndCollectingThePileRestoresIt()
        {
            // With inventorySpace 1 the hold has round(lerp(2, 10, 1)) = 10 slots, so the 70
            // lumber fits.
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante", inventorySpace: 1f));
            var account = Account.Instance;
            account.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, 70));

            account.DropInventoryOnDeath();

            Assert.Empty(account.ShipInventory.Property);
            Assert.Equal(1, account.DeathInventoryPileCount);
            var pile = account.DeathPilePosition(0);
            // The 70 lumber can be split across two pile entries, so their sum is checked.
            Assert.Equal(70f, pile.Inventory[0].Amount + pile.Inventory[1].Amount);

            // Collecting marks the pile collected, removes it from the count and returns the 70
            // lumber to the hold.
            pile.Collect();

            Assert.True(pile.Collected);
            Assert.Equal(0, account.DeathInventoryPileCount);
            Assert.Equal(70, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
        }

        [Fact]
        public void OnlyThreeDeathPilesAreKept_TheOldestGoes()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante", inventorySpace: 1f));
            var account = Account.Instance;

            // Four deaths drop piles of 1, 2, 3 and 4 lumber; the fourth removes the oldest pile,
            // so index 0 then holds 2.
            for (int amount = 1; amount <= 4; amount++)
            {
                account.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, amount));
                account.DropInventoryOnDeath();
            }

            Assert.Equal(3, account.DeathInventoryPileCount);
            Assert.Equal(2f, account.DeathPilePosition(0).Inventory[0].Amount);
            // Index 2 is the newest pile, holding 4; each death emptied the hold, so the hold then
            // holds exactly 4.
            account.DeathPilePosition(2).Collect();
            Assert.Equal(4, account.GetItemCount(InventoryType.ShipInventory, ItemType.Lumber));
        }
    }
}
