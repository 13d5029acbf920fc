/*
 * Sets up a one-off reward chosen by Type and hands it out when any claim button is pressed. For
 * the level-up kind it builds a gold item and a gem item scaled by the account level. For the
 * equipment kind it picks one of three prepared reward variants from the unlocked ships. SetType
 * or SetSpecialReward must run before a claim, because GiveReward reads the saveID, rewards and
 * rewardType they fill in. A claim stores a flag under saveID, opens the treasure scene with the
 * reward and deactivates this object.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.MiniGames.Treasury;
using System;

public class SpecialRewards : MonoBehaviour
{
    public enum SpecialRewardType { None, LevelUpAndDailyRewards, Equipment }
    public SpecialRewardType Type;
    public TreasuryItemsData Data;

	[Header("UI")]
	public UIButton[] ClaimButtons;

	[Header("Level Up Reward")]
	public GameObject LevelUpContainer;
	[Header("Equipment Reward")]
	public GameObject EquipmentContainer;
	public GameObject[] EquipmentRewardTypes;
	public TreasureInfo[] EquipmentRewards;

	List<TreasureItem> rewards;
	TreasureInfoSaveData treasureSaveData;
	string saveID;
	int rewardType;

	void OnEnable()
	{
		for (int i = 0, count = ClaimButtons.Length; i < count; i++)
		{
			ClaimButtons[i].onClick.AddListener(GiveReward);
		}
	}

	void OnDisable()
	{
		for (int i = 0, count = ClaimButtons.Length; i < count; i++)
		{
			ClaimButtons[i].onClick.RemoveListener(GiveReward);
		}
	}

	/// <summary>
	/// The int is cast straight to SpecialRewardType: 0 is None, 1 is LevelUpAndDailyRewards, 2 is
	/// Equipment.
	/// </summary>
	public void SetType(int type)
	{
		Type = (SpecialRewardType)type;
		SetSpecialReward();
	}

	public void SetSpecialReward()
	{
		switch (Type)
		{
			case SpecialRewardType.None:
				break;
			case SpecialRewardType.LevelUpAndDailyRewards:
				saveID = "GemPerLevelRewards";
				rewards = new List<TreasureItem>();
				int goldValue = RewardManager.GetGoldForLevel(Account.Instance.Level);
				// The gem count grows by one every five levels. At level 9 it is (9+1)/5 = 2,
				// which becomes 1000 after the ×500 below. At level 3 it is 4/5 = 0.8, which
				// floors to 0.
				int gemValue = Mathf.FloorToInt((Account.Instance.Level + 1) / 5f);
				// Find matches the exact runtime type, so a subclass of GoldTreasure or
				// GemTreasure is not picked up. Data must hold one of each. AssignValue is then
				// applied to the Clone result, not to the entry stored in Data.
				GoldTreasure gold = ((GoldTreasure)Data.TreasuryItems.Find(x => x.GetType() == typeof(GoldTreasure))).Clone();
				GemTreasure gem = ((GemTreasure)Data.TreasuryItems.Find(x => x.GetType() == typeof(GemTreasure))).Clone();
				gold.AssignValue(goldValue);
				gem.AssignValue(gemValue*500);
				rewards.Add(gold);
				rewards.Add(gem);
				LevelUpContainer.SetActive(true);
				break;
			case SpecialRewardType.Equipment:
				saveID = "EquipmentStartupReward";
				EquipmentContainer.SetActive(true);
				Database database = Database.Instance;
				int shipDatasCount = database.Ships.Count;
				// rewardType indexes both EquipmentRewardTypes and EquipmentRewards: 0 is the
				// default, 1 means a level- or treasure-unlocked ship is owned, 2 means an
				// IAP-only ship is owned. For example, unlocked ships of LevelRequired then
				// IAPOnly give 1 and then 2, and the loop stops.
				rewardType = 0; //Default reward type.
				for (int i = 0; i < shipDatasCount; i++)
				{
					PlayerShipData shipData = database.GetShipData(i);
					ShipStats stats = shipData.GetShipStats();
					if (stats.Unlocked) //Ship must be unlocked in order to have a reward.
					{
						if (shipData.UnlockType == WelbeVel.Garage.UnlockType.IAPOnly)
						{
							//The player has already purchased an IAP ship so there will be no reward.
							rewardType = 2;
							break;
						}
						else
						{
							if (rewardType == 0) //We check for reward type equal 0 because we don't want to overite a "No Reward" case.
							{
								//This player has already unlocked some ships but not the IAP ships. 
								//Lets give him the default equipment startup reward.
								if (shipData.UnlockType == WelbeVel.Garage.UnlockType.LevelRequired || shipData.UnlockType == WelbeVel.Garage.UnlockType.TreasureRequired)
								{
									rewardType = 1;
								}
							}
						}
					}
				}
				EquipmentRewardTypes[rewardType].SetActive(true);
				break;
		}
	}

	void GiveReward()
	{
        // The flag is written before the switch, so it is set for every type.
        SecurePlayerPrefs.SetInt(saveID, 1);
		switch (Type)
		{
			case SpecialRewardType.None:
				break;
			case SpecialRewardType.LevelUpAndDailyRewards:
				treasureSaveData = new TreasureInfoSaveData();
				treasureSaveData.TreasureChestId = "Legendary";
				// GetTreasury runs on each reward before the treasure scene is opened with the
				// same list.
				for (int i = 0, count = rewards.Count; i < count; i++)
				{
					rewards[i].GetTreasury();
					rewards[i].DebugContent();
				}
				TreasureSceneLoaderUI.OpenTreasure(new TreasureReward(treasureSaveData, rewards));
				LevelUpContainer.SetActive(false);
				break;
			case SpecialRewardType.Equipment:
				EquipmentContainer.SetActive(false);
				EquipmentRewardTypes[rewardType].SetActive(false);
				// Uses the rewardType chosen in SetSpecialReward, so the opened reward matches the
				// variant that was shown.
				TreasureSceneLoaderUI.OpenTreasure(EquipmentRewards[rewardType]);
				break;
		}	
		gameObject.SetActive(false);
	}
}
