/*
 * Abstract base asset for merchant shop entries. It holds a stable id, a Normal and a Premium
 * payment option and an optional card prefab. Its virtual hooks for icon, name, amount, visibility
 * and purchase return empty defaults that subclasses override.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Tools;

namespace MissionMap.TravelingMerchant
{

    public abstract class TravellingMerchantItemData : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        protected string _id;
        [Header("Payment")]
        public PaymentInfo Normal;
        public PaymentInfo Premium;
        [Header("Card")]
        public TravellingMerchantCardUI CustomCardPrefab;

        public virtual string id
        {
            get { return _id; }
        }

        /// <summary>
        /// Unity calls OnValidate in the editor when the asset loads or a value changes, so both
        /// payment options are reset at each of those points.
        /// </summary>
        protected virtual void OnValidate()
        {
            Normal.Reset();
            Premium.Reset();
        }

        public virtual Sprite GetIcon()
        {
            return null;
        }

        public virtual string GetName()
        {
            return string.Empty;
        }

        public virtual int GetAmount()
        {
            return 0;
        }

        /// <summary>
        /// Subclasses return false to hide an entry; this default always shows it.
        /// </summary>
        public virtual bool CanShowItem()
        {
            return true;
        }

        /// <summary>
        /// The default purchase grants nothing and only forwards payment success to complete and
        /// failure to fail.
        /// </summary>
        public virtual void GetItem(Vector3 UIWorldPos, PaymentInfo payment, System.Action complete, System.Action fail)
        {
            payment.Buy(UIWorldPos, () =>
            {
                complete();
            }, () =>
            {
                fail();
            });
        }

    }
}
