/*
 * Runs the post-battle loot window that moves the defeated enemy's cargo, plus any pending bonus
 * item, into the ship inventory. Showing the window pauses time. Close stores whatever is left in
 * the enemy inventory and resumes time. It may then open a treasure menu, and after a one-second
 * delay it plays the victory animation and opens the mission-complete menu. When the mission
 * completes, leftover items are dropped via the account. GetObtainedLoot works out what was gained
 * against the account's ship inventory.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;
using System.Collections.Generic;
using WelbeVel.Analytics;
using WelbeVel.UI;
using WelbeVel.Quests;

public class Looting : MonoBehaviour
{
    public Inventory ShipInventory;
    public Inventory EnemyInventory;

    public GameObject Window;

    [Header("TreasureMenu")]
    [MenuName]
    public string OpenTreasureMenu;

    public InventoryTransferSimple InventoryTransfer;
    public GameObject TransferAllButton;
    public GameObject DoneButton;

    /// <summary>
    /// Enemy cargo plus the bonus item. It is refreshed from the enemy inventory on Close and
    /// dropped on mission completion.
    /// </summary>
    InventoryItem[] remainingItems;
    InventoryItem bonusLoot;
    bool bonusClaimed = false;
    int enemyAmount;

    bool th = false;//TreasureHandled

    /// <summary>
    /// Reading it returns the previous value and then sets it to true, so the first read gives
    /// false and every later read gives true.
    /// </summary>
    bool treasureHandled { get { bool t = th; th = true; return t; } }

    private void OnEnable()
    {
        EventManager.OnShowLoot += EventManager_OnShowLoot;
        EventManager.OnHideTreasure += EventManager_OnHideTreasure;
        MissionEvents.OnMissionComplete += MissionEvents_OnMissionComplete;
        InventoryTransfer.OnTransferComplete += TransferComplete;
    }

    private void OnDisable()
    {
        EventManager.OnShowLoot -= EventManager_OnShowLoot;
        EventManager.OnHideTreasure -= EventManager_OnHideTreasure;
        MissionEvents.OnMissionComplete -= MissionEvents_OnMissionComplete;
        InventoryTransfer.OnTransferComplete -= TransferComplete;        
    }

    void Awake()
    {
        // The bonus is taken from PlayerData and cleared there, so no other loot window can claim
        // it. With no bonus it counts as already claimed.
        if (PlayerData.BonusLoot != null)
        {
            bonusLoot = PlayerData.BonusLoot;
        }
        PlayerData.BonusLoot = null;
        bonusClaimed = bonusLoot == null;

        EventManager.OnRequestObtainedLoot += GetObtainedLoot;
    }

    private void OnDestroy()
    {
        EventManager.OnRequestObtainedLoot -= GetObtainedLoot;
    }

    void SetLoot()
    {
        // One extra slot holds the bonus: 3 cargo items plus a bonus give 4 slots, with the bonus
        // at index 3.
        remainingItems = new InventoryItem[PlayerData.CurrentEnemy.Cargo.Length + (bonusLoot != null ? 1 : 0)];
        System.Array.Copy(PlayerData.CurrentEnemy.Cargo, remainingItems, PlayerData.CurrentEnemy.Cargo.Length);

        if (!bonusClaimed && bonusLoot != null)
        {
            remainingItems[remainingItems.Length - 1] = bonusLoot;
            bonusClaimed = true;
        }
    }

    bool inventoryInitialized;
    private void EventManager_OnShowLoot()
    {
        SetLoot();
        ShowLoot();
    }

    void ShowLoot()
    {
        // The inventories are filled only on the first show. Later shows reuse their contents, so
        // transfers persist across openings.
        if (!inventoryInitialized)
        {
            ShipInventory.Initialize(new List<InventoryItem>(Account.Instance.ShipInventory.Property).ToArray());
            EnemyInventory.Initialize(remainingItems);
            inventoryInitialized = true;
        }

        Window.SetActive(true);
        // Time is frozen while the window is open. Close sets it back to 1.
        Time.timeScale = 0f;
    }

    public void CloseLoot()
    {
        // Closes a menu on top of Loot first, then Loot itself if it is now current, so up to two
        // menus close.
        if (MenuManager.Instance.CurrentMenu != null)
        {
            if (MenuManager.Instance.CurrentMenu.Name != "Loot") MenuManager.Instance.CloseCurrentMenu(false);
            if (MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.Name == "Loot") MenuManager.Instance.CloseCurrentMenu(false);
        }

        Close();
    }

    private void EventManager_OnHideTreasure()
    {
        ShowLoot();
    }

    /// <summary>
    /// Starts from the displayed ship items and deducts each item the account already held. What
    /// remains is the gain: 5 wood held and 8 wood displayed leaves 3 wood.
    /// </summary>
    List<InventoryItem> GetObtainedLoot()
    {
        List<InventoryItem> obtainedLoot = new List<InventoryItem>(Account.Instance.ShipInventory.Property);

        List<InventoryItem> items = ShipInventory.GetItems ?? new List<InventoryItem>();

        for (int i = 0, count = obtainedLoot.Count; i < count; i++)
        {
            var iP = obtainedLoot[i];
            InventoryBehaviour.DeductInventoryItem(items, iP.Type, (int)iP.Amount, true);
        }

        return items;
    }

    public void TransferComplete() {
        if( EnemyInventory != null ) {
            // Done is offered only once the enemy inventory is empty; otherwise Transfer All is
            // shown.
            bool empty = (EnemyInventory.GetItems.Count == 0);
            DoneButton.SetActive(empty);
            TransferAllButton.SetActive(!empty);
        }
    }

    public void Close() {
        if (EnemyInventory != null && EnemyInventory.GetItems != null)
        {
            remainingItems = EnemyInventory.GetItems.ToArray();
        }

        if (Window != null)
        {
            Window.SetActive(false);
        }
        Time.timeScale = 1f;

        ShowTreasureWindow( () => {
            // The delay ignores time scale and runs on unscaled time, so it proceeds even if the
            // game is still paused.
            DOVirtual.DelayedCall(1, () => {
                EventManager.ShowVictoryAnimation(() => {
                    MenuManager.Instance.OpenMenu("MissionComplete", true, true);
                });
            }, true).SetUpdate( true );
        });
    }

    protected void ShowTreasureWindow( System.Action callBack ) {
        // A Neptune-class ship gets a treasure menu with chance 1/2, because Random.Range(0, 2) on
        // ints returns 0 or 1. Other ships get it with chance 1/3. A ChestCounter of 1 (Neptune)
        // or 2 (others) forces it. When shown, the counter resets and the callback waits until the
        // menu closes.
        if (!GameManager.Instance.TreasureHandled) {
            bool canShowTreasure = GameManager.Instance.Player.GetComponent<Player>().PlayerShipData.ShipClass == ShipClass.Neptune;
            bool showTreasure = canShowTreasure ? Random.Range(0, 2) == 0 || SecurePlayerPrefs.GetInt("ChestCounter", 0) == 1 : Random.Range(0, 3) == 0 || SecurePlayerPrefs.GetInt("ChestCounter", 0) == 2;

            if (showTreasure) {
                MenuInfo menuInfo = MenuManager.Instance.OpenMenu( OpenTreasureMenu, true, true );
                SecurePlayerPrefs.SetInt("ChestCounter", 0);
                menuInfo.MenuClosed.AddListener( callBack.Invoke );
                return;
            }
        }

        callBack.Invoke();
        GameManager.Instance.TreasureHandled = true;
    }

    void MissionEvents_OnMissionComplete()
    {
        Debug.Log("Drop pile");
        // Items are dropped only when something was left behind.
        if (remainingItems != null && remainingItems.Length > 0)
            Account.Instance.DropInventoryOnDeath( remainingItems.ToList(), false );
    }
}
