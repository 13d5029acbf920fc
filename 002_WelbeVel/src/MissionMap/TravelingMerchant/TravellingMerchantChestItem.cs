/*
 * Shop item for a treasure chest chosen by id. Its icon and name come from the database's global
 * treasury entry. After payment it opens the treasure scene with the chest name and amount,
 * passing complete to OpenTreasure instead of calling it here.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.SpinTheWheel;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "TravellingMerchantChestItem", menuName = "Warships/TravellingMerchant/Treasure Chest", order = 1)]
    [System.Serializable]
    public class TravellingMerchantChestItem : TravellingMerchantItemData
    {
        [Header("Treasure Chest")]
        [TreasureChestId]
        public string Name;
        public int Amount = 1;

        public override Sprite GetIcon()
        {
            var item = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(Name);
            // A chest id that is not found gives no icon.
            return item != null ? item.Icon : null;
        }

        public override string GetName()
        {
            var item = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(Name);
            // A chest id that is not found gives an empty name.
            return item != null ? item.ItemName : string.Empty;
        }

        public override int GetAmount()
        {
            return Amount;
        }

        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            // Payment failure skips the treasure scene and goes straight to fail.
            payment.Buy(UIWorldPos, () =>
            {
                var info = new TreasureInfo();
                TreasureSceneLoaderUI.OpenTreasure(new TreasureInfo() { Name = Name, Amount = Amount }, complete);
            }, fail);
        }
    }
}
