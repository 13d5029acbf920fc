using UnityEngine;

namespace WelbeVel.IAP
{
    /// <summary>
    /// Initialize is the hook run after a successful purchase, not at construction.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// The product ID as set in PurchasingManager.Awake()
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// The functionality of this product when purchased succesfuly
        /// </summary>
        void Initialize();
    }
}
