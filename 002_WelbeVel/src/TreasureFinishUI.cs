/*
 * Runs when the treasure-finish screen is enabled. It builds the requirement line for the current
 * treasure, pays out its gold, fills the reward slots and stores item rewards in the ship
 * inventory. Rewards come from the Database entry indexed by PlayerData.CurrentTreasureID, which
 * is then reset to None. ShowRewards reveals the slots one by one after a delay, with the gold
 * sound on the first. Items that do not fit are passed to DropInventoryOnDeath.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Audio;
using System;

public class TreasureFinishUI : MonoBehaviour
{
    public Text ItemRequirementText;
    public InventorySlot[] Items;

    public AudioClip GoldCardSound;
    public AudioClip ProduceCardSound;

    private int rewardCount;

    private void OnEnable()
    {
        string requirementText = I2.Loc.ScriptLocalization.Get("Treasure/Requirement");
        string shopName = string.Empty;

        // Each treasure maps to one localised shop or upgrade term that replaces [SHOPNAME]; any
        // other ID replaces the placeholder with an empty string.
        switch (PlayerData.CurrentTreasureID)
        {
            case TreasureID.Treasure_1:
                shopName = I2.Loc.ScriptLocalization.Get("General/Blacksmith");
                break;
            case TreasureID.Treasure_2:
                shopName = I2.Loc.ScriptLocalization.Get("General/Atelier");
                break;
            case TreasureID.Treasure_3:
                shopName = I2.Loc.ScriptLocalization.Get("General/Market");
                break;
            case TreasureID.Treasure_4:
                shopName = I2.Loc.ScriptLocalization.Get("General/Headquarters");
                break;
            case TreasureID.Treasure_5:
                shopName = I2.Loc.ScriptLocalization.Get("General/Warehouse");
                break;
            case TreasureID.Treasure_6:
                shopName = I2.Loc.ScriptLocalization.Get("General/Tavern");
                break;
            case TreasureID.Treasure_7:
                shopName = I2.Loc.ScriptLocalization.Get("General/Shipyard");
                break;
            case TreasureID.Treasure_8:
                shopName = I2.Loc.ScriptLocalization.Get("Treasure/SailUpgrade");
                break;
            case TreasureID.Treasure_9:
                shopName = I2.Loc.ScriptLocalization.Get("Treasure/CannonUpgrade");
                break;
            case TreasureID.Treasure_10:
                shopName = I2.Loc.ScriptLocalization.Get("Treasure/Hangman");
                break;
            default:
                break;
        }

        requirementText = requirementText.Replace("[SHOPNAME]", shopName);
        ItemRequirementText.text = requirementText;

        TreasureData treasureData = Database.Instance.TreasureQuests[(int)PlayerData.CurrentTreasureID].TreasureData;
        // The first reward of type None is the gold reward; without one, goldAmount is 0 and the
        // currency is unchanged.
        InventoryItem goldReward = Array.Find(treasureData.Rewards, x => x.Type == ItemType.None);
        int goldAmount = goldReward != null ? (int)goldReward.Amount : 0;
        Account.Instance.HardCurrency += goldAmount;

        Items[0].SetGoldReward(goldReward);

        int length = treasureData.Rewards.Length;
        // None-type entries are skipped because slot 0 already shows the gold. Other rewards use
        // the slot with their own array index, and the loop stops with an error once that index
        // passes the slot count.
        for (int i = 0; i < length; i++)
        {
            InventoryItem item = treasureData.Rewards[i];

            if (item.Type == ItemType.None)
            {
                continue;
            }

            if (i >= Items.Length)
            {
                Debug.LogError("Not enough slots to show all rewards!");
                break;
            }

            Items[i].Initialize(item, 0);
        }

        rewardCount = length;
        StartCoroutine("ShowRewards");
        // Reset only after the treasure data has been read above.
        PlayerData.CurrentTreasureID = TreasureID.None;

        //Add items to inventory and handle overflow if there are to much items
        List<InventoryItem> itemsTooMuch = new List<InventoryItem>();
        for (int i = 0; i < treasureData.Rewards.Length; i++)
        {
            InventoryItem item = treasureData.Rewards[i];

            if (item.Type == ItemType.None)
            {
                continue;
            }

            int amountLeftOver;
            Account.Instance.InventoryHasSpace(InventoryType.ShipInventory, item.Type, (int)item.Amount, out amountLeftOver);
            Account.Instance.AddInventoryItem(InventoryType.ShipInventory, item);

            // Example: a reward of 10 with amountLeftOver 4 yields an overflow copy of 6 to drop.
            if (amountLeftOver < item.Amount)
            {
                InventoryItem overflowItem = new InventoryItem(item);
                overflowItem.Amount -= amountLeftOver;
                itemsTooMuch.Add(overflowItem);
            }
        }
        Account.Instance.DropInventoryOnDeath(itemsTooMuch,false);
    }

    IEnumerator ShowRewards()
    {
        // With four rewards the slots appear 3.5, 3.8, 4.1 and 4.4 seconds after enabling.
        WaitForSeconds wfs = new WaitForSeconds(3.5f);
        yield return wfs;

        wfs = new WaitForSeconds(0.3f);
        for (int i = 0; i < rewardCount; i++)
        {
            Items[i].gameObject.SetActive(true);

            // The last argument is a random value between 0.8 and 1.2 for each card.
            AudioManager.Instance.PlayOneShot(i == 0 ? GoldCardSound : ProduceCardSound, 1.0f, SoundType.UI, Random.Range(0.8f,1.2f));
            yield return wfs;
        }
    }
}
