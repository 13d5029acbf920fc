/*
 * Defines a daily reward that grants treasure chests of the kind named by TreasureName. Generation
 * stores a chest count drawn from AmountMinMax and RewardType, and claiming opens the treasure
 * scene with that count. The icon and name are looked up in the global treasury database each time
 * they are read.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class TreasureChestReward : RewardBase
    {
        [Header("TreasureChest")]
        [TreasureChestId]
        public string TreasureName;
        [Header("Amount")]
        public RewardType RewardType;
        public MinMaxInt AmountMinMax;

        public override Sprite Icon
        {
            get
            {
                // Returns null when TreasureName matches no chest, and Name likewise returns an
                // empty string in that case.
                TreasureChest treasureChest = Database.Instance.GlobalTreasuryItems.GetTreasureChest(TreasureName);
                if (treasureChest != null)
                {
                    return treasureChest.Icon;
                }
                return null;
            }
        }

        public override string Name
        {
            get
            {
                TreasureChest treasureChest = Database.Instance.GlobalTreasuryItems.GetTreasureChest(TreasureName);
                if (treasureChest != null)
                {
                    return treasureChest.ItemName;
                }
                return string.Empty;
            }
        }

        public override bool CanGenerateRewards()
        {
            return true;
        }

        public override string GetItemAmount(GeneratedRewardSaveData data)
        {
            // Shows the stored count with an x prefix, for example x3.
            return "x" + data.ItemAmount;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // Builds a one-element request for the chest named by TreasureName with the stored
            // amount.
            TreasureInfo[] treasureInfos = new TreasureInfo[1];
            treasureInfos[0] = new TreasureInfo();
            treasureInfos[0].Name = TreasureName;
            treasureInfos[0].Amount = data.ItemAmount;
            TreasureSceneLoaderUI.OpenTreasure(treasureInfos, () =>
            {
                // callBack runs 1.2 seconds after OpenTreasure invokes its completion action, so
                // the daily window marks the entry Collected only then.
                DOVirtual.DelayedCall(1.2f, callBack.Invoke);
            });
        }

        public override GeneratedRewardSaveData GenerateRewards(RewardsDayTimeSaveData timeSaveData)
        {
            return new GeneratedRewardSaveData()
            {
                id = id,
                ItemAmount = GenerateRewardAmount(AmountMinMax, RewardType, timeSaveData),
            };
        }
    }
}
