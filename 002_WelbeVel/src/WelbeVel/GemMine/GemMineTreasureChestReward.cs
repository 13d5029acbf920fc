/*
 * Describes a gem-mine reward that grants a treasure chest plus gold. GenerateRewards rolls the
 * chest count and gold into save data. ClaimReward later opens the chest scene with that count,
 * then pays the gold and signals completion after a delay.
 */
using DG.Tweening;
using System;
using UnityEngine;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Tools;
using WelbeVel.Utility;

namespace WelbeVel.GemMine
{
	public class GemMineTreasureChestReward : GemMineRewardBase
	{
		[Header("TreasureChest")]
		[TreasureChestId]
		public string TreasureName;

		[Header("Amount")]
		public MinMaxInt AmountMinMax;
	    public MinMaxInt GoldMinMax;

        public override Sprite Icon
		{
			get
			{
				// Icon and Name look the chest up by TreasureName on every read. They fall back to
				// null or an empty string when no chest matches.
				TreasureChest chest = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(TreasureName);
				if (chest != null)
				{
					return chest.Icon;
				}
				return null;
			}
		}

		public override string Name
		{
			get
			{
				TreasureChest chest = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(TreasureName);
				if (chest != null)
				{
					return chest.ItemName;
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
			// Displays the letter X followed by the stored count, e.g. X3.
			return "X" + data.ItemAmount.ToString();
		}

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            TreasureInfo[] treasureInfo = new TreasureInfo[1];
            treasureInfo[0] = new TreasureInfo();
            treasureInfo[0].Name = TreasureName;
            treasureInfo[0].Amount = data.ItemAmount;

            // Gold is paid only after the chest scene calls back. The 1.5 s delay ignores time
            // scale, so callBack still fires while time is paused.
            TreasureSceneLoaderUI.OpenTreasure(treasureInfo, () =>
            {
                ClaimGoldReward(data, UIWorldPos);
                DOVirtual.DelayedCall(1.5f, () => callBack(), true);
            });
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData data = new GeneratedRewardSaveData();
            data.id = id;
            // Unity's integer Random.Range excludes Max, so a 1..3 setting yields 1 or 2, and
            // equal bounds yield Min; priority is simply chest count plus gold.
            data.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            data.GoldAmount = UnityEngine.Random.Range(GoldMinMax.Min, GoldMinMax.Max);
            data.RewardPriority = data.ItemAmount + data.GoldAmount;
            return data;
        }
    }
}
