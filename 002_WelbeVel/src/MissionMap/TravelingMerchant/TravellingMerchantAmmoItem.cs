/*
 * Shop item that grants ammunition of one projectile type. The name and icon come from that
 * projectile's database entry. After a successful payment it adds Amount to the account and raises
 * the ammo-bought event before calling complete.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    [CreateAssetMenu(fileName = "TravellingMerchantAmmoItem", menuName = "Warships/TravellingMerchant/Ammo", order = 1)]
    [System.Serializable]
    public class TravellingMerchantAmmoItem : TravellingMerchantItemData
    {
        [Header("Ammo")]
        public ProjectileType Type;
        public int Amount = 1;

        public override Sprite GetIcon()
        {
            var projectile = Singleton<Database>.Instance.GetProjectile(Type);
            // An unknown projectile type gives no icon instead of throwing.
            return projectile != null ? projectile.AmmoIcon : null;
        }

        public override string GetName()
        {
            var projectile = Singleton<Database>.Instance.GetProjectile(Type);
            // An unknown projectile type gives an empty name.
            return projectile != null ? projectile.GetLocalizedName() : string.Empty;
        }

        public override int GetAmount()
        {
            return Amount;
        }

        public override void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            // The grant happens only in the success callback; fail goes straight to the payment.
            payment.Buy(UIWorldPos, () =>
            {
                var projectile = Singleton<Database>.Instance.GetProjectile(Type);
                Singleton<Account>.Instance.AddAddAmmo(Type, Amount);
                EventManager.AmmoBought(Type, Amount);
                complete();
            }, fail);
        }
    }
}
