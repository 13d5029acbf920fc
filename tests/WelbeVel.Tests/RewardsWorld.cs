using System.Collections.Generic;
using UnityEngine;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.Tests
{
    /// <summary>
    /// A chest type as the "Treasury Item" asset would hold it (its id, rarity and wait are serialized fields).
    /// </summary>
    public class TestChest : TreasureChest
    {
        public TestChest(string id, int rarity, float waitSeconds)
        {
            _id = id;
            _rarity = rarity;
            WaitTime = waitSeconds;
        }
    }

    /// <summary>Builds the reward data the rewards tests share, as the game's assets would hold it.</summary>
    public static class RewardsWorld
    {
        /// <summary>
        /// The global treasury asset (Database.GlobalTreasuryItems) with the given chests and a pool of gold only,
        /// so what a chest grants can be summed exactly.
        /// </summary>
        public static TreasuryItemsData GoldTreasury(params TreasureChest[] chests)
        {
            var data = ScriptableObject.CreateInstance<TreasuryItemsData>();
            data.TreasureChest = new List<TreasureChest>(chests);
            data.TreasuryItems = new List<TreasureItem> { ScriptableObject.CreateInstance<GoldTreasure>() };
            Database.Instance.GlobalTreasuryItems = data;
            return data;
        }

        public static int Gold
        {
            get { return Singleton<Account>.Instance.HardCurrencyProperty.Property; }
        }

        public static int Gems
        {
            get { return Singleton<Account>.Instance.IapCurrencyProperty.Property; }
        }
    }
}

namespace WelbeVel.Tests
{
    /// <summary>A hub building asset as saved in the project, with its save id set.</summary>
    public class TestBuilding : WelbeVel.Hub.MenuBaseData
    {
        public TestBuilding()
        {
            _SaveId = "TestBuilding";
        }
    }

    /// <summary>The push reward popup with its serialized references set as the scene would hold them.</summary>
    public class TestPushRewardUI : WelbeVel.PushNotificationRewards.PushRewardUI
    {
        public void Wire(WelbeVel.UI.UIButton claimButton, WelbeVel.PushNotificationRewards.PushRewardData data)
        {
            _claimButton = claimButton;
            PushRewardData = data;
        }
    }
}
