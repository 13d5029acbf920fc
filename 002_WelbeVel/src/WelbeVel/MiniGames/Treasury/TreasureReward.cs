/*
 * Pairs a chest's save record with the items it grants. The parameterless constructor leaves both
 * fields null.
 */
using System.Collections.Generic;

namespace WelbeVel.MiniGames.Treasury
{
	[System.Serializable]
	public class TreasureReward
	{
		public TreasureInfoSaveData TreasureInfo;
		public List<TreasureItem> Rewards;
		public TreasureReward ()
		{
		}

		public TreasureReward (TreasureInfoSaveData treasureInfo, List<TreasureItem> rewards)
		{
			this.TreasureInfo = treasureInfo;
			Rewards = rewards;
		}
	}
}
